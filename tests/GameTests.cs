/*
 * Checks the intro, the player's attacks, the health bar, death, the pause menu, sending the score
 * and the time-scale keys in the Game level. Tests drive the level with Host command strings such
 * as "mouse", "down", "key", "click", "point", "gui" and "wait". Start loads the level either with
 * the intro or without it. Without the intro, the enemy manager's object is switched off so only
 * the player acts. Assertions find scene objects by name through Host.Find and Engine.Objects,
 * read GUI lines through Host.Shows, and read the log that Host.Load starts fresh for each load.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// Intro, player and menus of the example's "Game" level.
public class GameTests
{
	// Loads the level; without the intro, the enemy side is switched off: only the player acts.
	static Player Start(bool skipIntro = true)
	{
		if (skipIntro) Host.LoadGame();
		else Host.Load("Game");
		// SetActiveRecursively(false) deactivates the manager together with every child under it.
		// The truth check on the singleton covers a load where no manager is set.
		if (skipIntro && EnemyManager.singleton) EnemyManager.singleton.gameObject.SetActiveRecursively(false);
		return Player.singleton;
	}

	/// <summary>
	/// Takes the last match in Engine.Objects, which the tests treat as the newest clone of that
	/// name.
	/// </summary>
	static Fireball Last(string name) { return Engine.Objects.Last(go => go.name == name).GetComponent<Fireball>(); }
	static int Count(string name) { return Engine.Objects.Count(go => go.name == name); }

	[Fact]
	public void GameIntroPlays()
	{
		Player player = Start(false);
		GameIntro intro = Host.Get<GameIntro>("GameIntro");
		Transform introCam = intro.benTenCamera.transform, mainCam = intro.mainCamera.transform;
		// This starting distance between the two cameras is what the later check compares against.
		float d = Vector3.Distance(introCam.position, mainCam.position);
		Assert.Null(Camera.main);
		Assert.False(player.enabled);
		Assert.Null(Host.Find("HealthBar"));
		Host.Do("wait 0.5");
		Assert.True(intro.emitter.emit);
		Host.Do("wait 0.6");
		Assert.True(intro.screenFlashPlane.renderer.enabled);
		Host.Do("wait 0.3");
		Assert.False(Host.Find("BenTenMesh").renderer.enabled);
		Assert.False(intro.emitter.emit);
		Assert.True(intro.swampFireRenderer.enabled);
		Host.Do("wait 1");
		// Halfway through the move, 2.1 s in, the intro camera is at least 1 unit closer to the
		// main camera than at the start, but not yet within 1 unit of it.
		Assert.InRange(Vector3.Distance(introCam.position, mainCam.position), 1, d - 1);
		Host.Do("wait 0.5");
		foreach (string gone in new[] { "GameIntro", "BenTen", "BenTenCamera", "TransformParticles" })
			Assert.Null(Host.Find(gone));
		Assert.Same(intro.mainCamera, Camera.main);
		Assert.True(player.enabled);
		Assert.True(Host.Find("HealthBar").renderer.enabled);
		// The enemy manager is checked only if the intro has one set.
		if (intro.enemyManager) Assert.True(intro.enemyManager.enabled);

		Start();
		Assert.Null(Host.Find("BenTen"));
		Assert.NotNull(Camera.main);
	}

	[Fact]
	public void PlayerAttacks()
	{
		Player player = Start();
		// Holding the button down with the cursor at pixel (700, 250) keeps the basic attack
		// looping.
		Host.Do("mouse 700 250", "down", "wait 0.3");
		Assert.True(player.animation.IsPlaying("basicLoop"));
		Fireball ball = Last("Fireball(Clone)");
		RaycastHit hit;
		// The mask 1 << 10 lets the ray hit layer 10 only.
		Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << 10);
		Vector3 aim = (hit.point + Vector3.up * 2 - player.leftHand.position).normalized;
		// The fireball must lie along the line from the left hand to a point 2 units above where
		// the cursor's ray meets layer 10, within 0.001.
		Assert.InRange(Vector3.Distance(aim, (ball.transform.position - player.leftHand.position).normalized), 0, 0.001f);
		Assert.Equal(2, ball.Damage);
		Host.Do("up");
		Assert.False(player.animation.IsPlaying("basicLoop"));

		player.PickupObtained(Pickup.PickupType.charge);
		Host.Do("down", "wait 0.6");
		Assert.True(player.rightHandFlamingSphere.active);
		Assert.True(player.rightHandFlamingSphere.animation.IsPlaying("flamingSphereGrow"));
		Host.Do("up", "wait 1");
		Assert.Equal(8, Last("ChargedFireball(Clone)").Damage);
		Assert.False(player.rightHandFlamingSphere.active);
		// Releasing the held charge throws exactly one charged fireball. The later click adds no
		// second one.
		Assert.Equal(1, Count("ChargedFireball(Clone)"));	// one release, one throw
		Host.Do("click", "wait 0.5");
		Assert.False(player.rightHandFlamingSphere.active);
		Assert.Equal(1, Count("ChargedFireball(Clone)"));
		Host.Do("wait 5");
		Assert.Equal(Player.Attacks.basic, player.currentAttack);

		player.PickupObtained(Pickup.PickupType.biggerBasic);
		Host.Do("down", "wait 0.3", "up");
		ball = Last("Fireball(Clone)");
		Assert.Equal(4, ball.Damage);
		// A bigger-basic fireball does double the basic damage, 4 against 2, and is scaled to 1.4.
		Assert.Equal(1.4f, ball.transform.localScale.x, 4);
		Host.Do("wait 6");
		Assert.Equal(Player.Attacks.basic, player.currentAttack);
	}

	[Fact]
	public void PlayerHealthAndDeath()
	{
		Player player = Start();
		MeshFilter bar = Host.Get<MeshFilter>("HealthBar");
		player.ReceiveDamage(30);
		// 30 damage leaves 70 health. The bar's right vertices sit at percentage minus 0.5, as
		// HealthBarPercentage shows, so 0.7 - 0.5 gives 0.2.
		Assert.Equal(0.2f, bar.mesh.vertices.Max(v => v.x), 4);
		player.PickupObtained(Pickup.PickupType.health);
		// Each health pickup adds 25: 70 becomes 95, and the next one is capped at 100.
		Assert.Equal(95, player.Health);
		player.PickupObtained(Pickup.PickupType.health);
		Assert.Equal(100, player.Health);
		player.ReceiveDamage(150);
		// 150 damage from 100 health stops at 0, not -50.
		Assert.Equal(0, player.Health);
		Assert.False(bar.renderer.enabled);
		Host.Do("wait 0.1");
		Assert.False(player.enabled);
		Assert.True(player.animation.IsPlaying("death"));
		Assert.Null(Host.Find("restart"));
		Host.Do("wait 3");
		// The restart and quit buttons appear about 3 s after death, and the game is paused by
		// then.
		Assert.True(Host.Find("restart") && Host.Find("quittomenu"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void PauseMenu()
	{
		Start();
		Host.Do("key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.Find("quittomenu") && Host.Find("continue") && Host.Find("FadePlane"));
		Host.Do("key Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Host.Find("FadePlane"));
		// Choosing continue unpauses the game just as pressing Escape a second time does.
		Host.Do("key Escape", "point continue", "click");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Host.Find("continue"));
		Host.Do("key Escape", "point quittomenu", "click", "wait 0.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);

		Start().ReceiveDamage(100);
		Host.Do("wait 3.1", "point restart", "click", "wait 0.1");
		// Host.Load starts a new log before the first load, so the log holds the Start load and
		// the restart, two in all.
		Assert.Equal(2, Host.Log.Split("Loaded level Game").Length - 1);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SendScoreToPortal()
	{
		int port = ScoreServer.Server.FreePort();
		// The score server runs on a free local port. Levels.ScoreServer stays pointed there after
		// the server is disposed, so the second part sends to a port where nothing listens.
		Levels.ScoreServer = "http://127.0.0.1:" + port;
		using (ScoreServer.Server server = new ScoreServer.Server(port, Path.Combine(AppContext.BaseDirectory, "users.txt"))) {
			server.Start();
			Player player = Start();
			bool fullScreen = Screen.fullScreen;
			Host.Do("mouse 998 742", "click");
			// Clicking at pixel (998, 742) toggles full screen.
			Assert.Equal(!fullScreen, Screen.fullScreen);
			Host.Do("click");
			Score.AddToScore(300);
			player.ReceiveDamage(100);
			Host.Do("wait 3.1", "gui SKORU YOLLA", "wait 0.1");
			Assert.True(Host.Shows("label Puaniniz sisteme gonderildi.  300"));
			Assert.True(Host.Shows("button SKORU YOLLA (disabled)"));
			// The server has received exactly one score, the 300 added before death, and the
			// button is disabled after sending.
			Assert.Equal(new[] { 300 }, server.PortalScores);
		}
		Start().ReceiveDamage(100);
		Host.Do("wait 3.1", "gui SKORU YOLLA", "wait 0.1");
		// With the server gone, sending produces an error label and leaves the button enabled.
		Assert.Contains(GUI.Shown, s => s.StartsWith("label Error : "));
		Assert.True(Host.Shows("button SKORU YOLLA"));
	}

	[Fact]
	public void TimeScaleKeys()
	{
		Start();
		Host.Do("key LeftBracket");
		// Each LeftBracket lowers the time scale by 0.25: four presses take it from 1 to 0.75, 0.5
		// and 0.25.
		Assert.Equal(0.75f, Time.timeScale);
		Host.Do("key LeftBracket", "key LeftBracket", "key LeftBracket");
		Assert.Equal(0.25f, Time.timeScale);
		Host.Do("key RightBracket", "key Equals", "key RightBracket");
		Assert.Equal(3, Time.timeScale);
		Assert.True(Host.Shows("label 3"));
		// Backslash brings the time scale back to 1 from any value.
		Host.Do("key Backslash");
		Assert.Equal(1, Time.timeScale);
	}

	// HorizontalHealthBar: at 0 its renderer hides; at one half its right vertices and uvs move to the middle.
	[Fact]
	public void HealthBarPercentage()
	{
		HorizontalHealthBar bar = Start().healthBar;
		bar.SetPercentage(0);
		Assert.False(bar.renderer.enabled);
		bar.SetPercentage(0.5f);
		Mesh mesh = bar.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new[] { -0.5f, 0, -0.5f, 0 }, mesh.vertices.Select(v => v.x));
		// At 0.5 the right vertices move from 0.5 to 0, while the left stay at -0.5. The right uvs
		// move from 1 to 0.5, so the texture is cropped, not squeezed.
		Assert.Equal(new[] { 0, 0.5f, 0, 0.5f }, mesh.uv.Select(v => v.x));
	}
}
