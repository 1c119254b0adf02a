/*
 * Every test loads a level with Host.Load, drives it with scripted Host commands ("point",
 * "click", "mouse", "wait", "load"), and then checks scene objects, Host.Log messages and player
 * prefs. AssertPressed and Speeds read the live MenuGUI buttons and the how-to planes' animations
 * for HowToPanel and MenuButtons. LogoSplash and MenuCharacter step time in 0.0167 s waits inside
 * loops, so values that change frame by frame can be sampled.
 */
using UnityEngine;
using Xunit;

// The example's "Logos" and "MainMenu" levels.
public class MenuTests
{
	const string Nothing = "mouse 1020 760"; // the top right corner: no collider there

	/// <summary>
	/// Checks every MenuGUI button in one pass: the one whose action matches must show its pressed
	/// texture and all others their normal one, so a stale highlight on another button also fails.
	/// Assert.Same compares references, so the exact texture instance must be assigned.
	/// </summary>
	static void AssertPressed(string action)
	{
		foreach (Button b in Host.Get<MenuGUIController>("MenuGUI").buttons)
			Assert.Same(b.action == action ? b.pressedTexture : b.normalTexture, b.renderer.material.mainTexture);
	}

	// The speeds the fade and how-to planes' opening clips play at, 0 when they don't play.
	static float[] Speeds()
	{
		// Order is FadePlane then HowToPlane, matching the two-element arrays HowToPanel compares
		// against, e.g. {2, 2} while opening and {-2, -2} while closing in reverse.
		return System.Array.ConvertAll(new string[] { "FadePlane", "HowToPlane" }, name => {
			Animation a = Host.Find(name).animation;
			// Reads the state of each plane's default clip, so a clip played backwards reports a
			// negative speed.
			return a.isPlaying ? a[a.clip.name].speed : 0;
		});
	}

	[Fact]
	public void LogoSplash()
	{
		Host.Load("Logos");
		Material mat = Host.Get<ShowLogos>("Logo").logoRenderer.material;
		string trace = "";
		float last = 0, max = 0;
		// At most 300 steps of 0.0167 s, about 5 s, and the loop stops as soon as another level is
		// loaded, so the whole splash must finish within that time.
		for (int i = 0; i < 300 && Application.loadedLevelName == "Logos"; i++) {
			Host.Do("wait 0.0167");
			float a = mat.color.a;
			// Tags the current texture with + when alpha rose since the last frame and - when it
			// fell, e.g. alpha going from 0 to 0.1 on StudioLogo gives "StudioLogo+ "; unchanged
			// alpha gives an empty string.
			string s = a > last ? mat.mainTexture.name + "+ " : a < last ? mat.mainTexture.name + "- " : "";
			// Appending only when the trace doesn't already end with s collapses a run of rising
			// frames into one "StudioLogo+ "; an empty s always matches EndsWith, so still frames
			// add nothing.
			if (!trace.EndsWith(s)) trace += s;
			max = Mathf.Max(max, a);
			last = a;
		}
		Assert.Equal("StudioLogo+ StudioLogo- EngineLogo+ EngineLogo- ", trace);
		// At least one logo had to reach full opacity during the sampled frames.
		Assert.Equal(1f, max);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MenuButtons()
	{
		Host.Load("MainMenu");
		// The wait gives the hover state time to update before the textures are compared.
		Host.Do("point ekstralar", "wait 0.1");
		AssertPressed("ekstralar");
		Host.Do("point yapim", "click");
		Assert.Contains("OpenURL http://www.studio.example", Host.Log);
		Host.Do("point oyunabasla", "click");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void HowToPanel()
	{
		Host.Load("MainMenu");
		var gui = Host.Get<MenuGUIController>("MenuGUI");
		// Runs the open and close cycle twice, closing first with a click on FadePlane and then
		// with a click that hits nothing. The second pass also shows that the panel can be opened
		// again after both planes were removed.
		foreach (string closer in new string[] { "point FadePlane", Nothing }) {
			Host.Do("point nasiloynanir", "click", "wait 0.1");
			Assert.Equal(new float[] { 2, 2 }, Speeds());
			Assert.False(gui.buttonsEnabled);
			Host.Do("wait 0.3", closer, "click", "wait 0.1");
			// Closing replays both clips backwards at -2, and 0.3 s later both planes are gone and
			// the menu buttons work again.
			Assert.Equal(new float[] { -2, -2 }, Speeds());
			Host.Do("wait 0.3");
			Assert.Null(Host.Find("FadePlane"));
			Assert.Null(Host.Find("HowToPlane"));
			Assert.True(gui.buttonsEnabled);
		}
	}

	[Fact]
	public void QualitySetting()
	{
		Host.Load("MainMenu");
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Assert.Equal("orta", PlayerPrefs.GetString("quality", null));
		Host.Do("point ayarlar", "click", "wait 0.4", "point yuksek", "click");
		Assert.Equal(QualityLevel.Fantastic, QualitySettings.currentLevel);
		Host.Do("point dusuk", "click");
		Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		// Reloading prefs and forcing Fastest stands in for a restart: loading MainMenu must
		// restore Good from the saved preference rather than keep the current level.
		PlayerPrefs.Reload();	// the program starts again
		QualitySettings.currentLevel = QualityLevel.Fastest;
		Host.Do("load MainMenu");
		Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		// A stored value with no matching level has to be reported in the log.
		PlayerPrefs.SetString("quality", "cok");
		Host.Do("load MainMenu");
		Assert.Contains("Error: Wrong qualitySetting: cok", Host.Log);
	}

	[Fact]
	public void ExtrasPanel()
	{
		Host.Load("MainMenu");
		var extras = Host.Get<Extras>("Extras");
		var music = Host.Get<AudioSource>("MenuMusic");
		Host.Do("point ekstralar", "click", "wait 0.4", "point PreviewPicture", "click", "wait 0.4");
		Transform picture = Host.Find("PreviewPicture").transform;
		Assert.Equal(extras.grownPosition, picture.localPosition);
		// The grown picture is 4×3×3 and a second click shrinks it back to 2.4×1.8×1.8, the same
		// resting scale the movie returns to below.
		Assert.Equal(new Vector3(4, 3, 3), picture.localScale);
		Host.Do("point PreviewPicture", "click", "wait 0.4");
		Assert.Equal(new Vector3(2.4f, 1.8f, 1.8f), picture.localScale);
		Host.Do("point PreviewMovie", "click", "wait 0.4");
		GameObject movie = Host.Find("PreviewMovie");
		Assert.True(((MovieTexture)movie.renderer.material.mainTexture).isPlaying);
		Assert.True(movie.audio.isPlaying);
		// While the movie preview plays, the "play" object is hidden and the menu music is
		// stopped. After 1.8 s more the panel reports ReadyToClose, the movie is back at its
		// resting scale, "play" is shown and the music runs again.
		Assert.Null(Host.Find("play"));
		Assert.False(music.isPlaying);
		Host.Do("wait 1.8");
		Assert.True(extras.ReadyToClose());
		Assert.Equal(new Vector3(2.4f, 1.8f, 1.8f), movie.transform.localScale);
		Assert.NotNull(Host.Find("play"));
		Assert.True(music.isPlaying);
		// A click on the panel's background closes the open preview first, then the panel.
		Host.Do("point PreviewPicture", "click", "wait 0.4", "mouse 761 650", "click", "wait 0.4");
		// The picture sits back at its resting position while ExtrasPlane stays, and the next
		// "click", made without moving the mouse, closes the panel.
		Assert.Equal(new Vector3(-1.5f, 1.8f, -0.2f), picture.localPosition);
		Assert.NotNull(Host.Find("ExtrasPlane"));
		Host.Do("click", "wait 0.6");
		Assert.Null(Host.Find("ExtrasPlane"));
	}

	[Fact]
	public void MenuCharacter()
	{
		// The fixed seed makes the random choice of attacks repeat, so the exact sequence asserted
		// below stays stable.
		UnityEngine.Random.seed = 3;
		Host.Load("MainMenu");
		var swamp = Host.Get<SwampFireMenuAnimationController>("SwampFire");
		string played = "", playing = "";
		bool sphereGrew = false;
		GameObject fireball = null;
		// 420 steps of 0.0167 s cover about 7 s of menu animation.
		for (int i = 0; i < 420; i++) {
			Host.Do("wait 0.0167");
			string now = "";
			// Collects the names of all enabled states this frame; comparing with the previous
			// frame means played lists each start in order, with repeats when a clip starts again.
			foreach (AnimationState s in swamp.animation)
				if (s.enabled) {
					now += s.name + " ";
					if (!playing.Contains(s.name + " ")) played += s.name + " ";	// started in this frame
				}
			playing = now;
			// Latches true if in any frame the right-hand sphere was active and growing; by the
			// end the sphere must be inactive again.
			sphereGrew |= swamp.rightHandSphere.active && swamp.rightHandSphere.animation.IsPlaying("flamingSphereGrow");
			// ReferenceEquals keeps the position check to the first frame a fireball appears, even
			// if that object is later destroyed.
			if (ReferenceEquals(fireball, null) && (fireball = Host.Find("Fireball(Clone)")) != null)
				Assert.Equal(swamp.leftHand.position, fireball.transform.position); // "left" comes first
		}
		Assert.StartsWith("idle basicAttack idle chargeLoop chargeThrow idle specialAttack idle basicAttack ", played);
		Assert.True(sphereGrew);
		Assert.False(swamp.rightHandSphere.active);
		Assert.NotNull(fireball);
		// An argument other than left or right must only produce the logged message.
		swamp.SendMessage("ThrowProjectile", "up");
		Assert.Contains("ThrowProjectile is neither left or right", Host.Log);
	}

	[Fact]
	public void CursorFollowsPointer()
	{
		// Turning the cursor on first proves that loading MainMenu is what hides it.
		Screen.showCursor = true;
		Host.Load("MainMenu");
		Assert.False(Screen.showCursor);
		Host.Do("mouse 256 576", "wait 0.1");
		// The cursor object is placed at the pointer divided by the screen size, e.g. on a
		// 1024×768 screen 256, 576 gives 0.25, 0.75.
		Assert.Equal(new Vector3(256f / Screen.width, 576f / Screen.height, 0), Host.Find("Cursor").transform.position);
	}

	[Fact]
	public void ScrollingTexture()
	{
		Host.Load("MainMenu");
		Material mat = Host.Find("Clouds").renderer.material;
		Host.Do("wait 1");
		float x = mat.mainTextureOffset.x;
		// Offset x is time × 0.05 wrapped into [0, 1), checked to 4 decimals, e.g. Time.time 1
		// gives 0.05.
		Assert.Equal(Time.time * 0.05f % 1f, x, 4);
		Host.Do("wait 1");
		// At 0.05 per second a wrap back to 0 takes 20 s, so one more second must increase x.
		Assert.True(mat.mainTextureOffset.x > x);
		Assert.Equal(0.25f, mat.mainTextureOffset.y); // not scrolled
	}

	[Fact]
	public void PlaneFitsTexture()
	{
		Host.Load("MainMenu");
		GameObject logo = Host.Find("GameLogo");
		Assert.Null(logo.GetComponent<FitPlaneToTexture>());
		Assert.Equal(new Vector3(3, 1.5f, 1), logo.transform.localScale);
		Assert.Equal(new Vector3(1, 2, 0.1f), ((BoxCollider)logo.collider).size);
		Vector2[] uv = logo.GetComponent<MeshFilter>().mesh.uv;
		// uv y values of 0.25 and 0.75 mean the mesh shows the vertical middle half of its
		// texture.
		Assert.Equal(new float[] { 0.25f, 0.25f, 0.75f, 0.75f }, System.Array.ConvertAll(uv, v => v.y));
		// A zero ratio changes nothing.
		GameObject plane = new GameObject("Plane");
		BoxCollider box = plane.AddComponent<BoxCollider>();
		plane.AddComponent<FitPlaneToTexture>();
		// The wait lets the new component run once before its effects are checked.
		Host.Do("wait 0.1");
		Assert.Contains("Height to width ratio is zero", Host.Log);
		Assert.Equal(Vector3.one, plane.transform.localScale);
		Assert.Equal(Vector3.one, box.size);
	}

	[Fact]
	public void LoopingSoundWithPauses()
	{
		Host.Load("MainMenu");
		AudioSource source = Host.Get<WaitLoopSound>("WaitLoopSound").source;
		// The sound plays at load, is silent after 0.6 s, and plays again after 0.45 s more.
		Assert.True(source.isPlaying);
		Host.Do("wait 0.6");
		Assert.False(source.isPlaying);
		Host.Do("wait 0.45");
		Assert.True(source.isPlaying);
		GameObject silent = new GameObject("Silent");
		silent.AddComponent<WaitLoopSound>();
		Host.Do("wait 0.1");
		// Without an AudioSource the component logs the problem and has removed itself by the next
		// check.
		Assert.Contains("No AudioSource referenced", Host.Log);
		Assert.Null(silent.GetComponent<WaitLoopSound>());
	}
}
