/*
 * Checks enemies, fireballs, pickups, spawning, the boss and scoring by running the Game level
 * through Host. Each test issues "wait" commands to advance simulated time, then asserts on
 * health, animations, scene objects found by name, and the captured log. Every test begins with
 * Load. Load reloads the level with a fixed Random seed and, unless told otherwise, switches the
 * enemy manager off and destroys its spawners, so only enemies the test creates with Spawn take
 * part. The enemy's private state is read, and in one test set, by reflection. The tests run one
 * at a time because Host turns off parallel runs and the code shares static singletons.
 */
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnitySteer;
using Xunit;

public class EnemyTests
{
	// The Game level without its intro; the enemy manager stopped and its first spawner gone.
	static EnemyManager Load(bool manager = false)
	{
		Host.LoadGame();
		// Reseeding right after the load makes the later Random draws repeat from run to run,
		// which keeps the exact values asserted below stable.
		Random.seed = 3;
		EnemyManager m = EnemyManager.singleton;
		m.enabled = manager;
		// With manager true the children stay, which EnemySpawning needs because it watches the
		// first spawner.
		if (!manager) foreach (Transform s in m.transform) Object.Destroy(s.gameObject);
		return m;
	}

	/// <summary>
	/// The cast holds because the prefab is a GameObject. y defaults to 8, the height EnemySpawning
	/// sees a spawner settle at.
	/// </summary>
	static T Make<T>(GameObject prefab, float x, float z, float y = 8) where T : Component
	{
		return ((GameObject)Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity)).GetComponent<T>();
	}

	// A frozen enemy doesn't steer.
	static Enemy Spawn(float x, float z, float health = 4, bool frozen = false)
	{
		// Uses the enemy prefab held by the manager's spawner prefab. Health is set after
		// instantiation, so it overrides the prefab's value. Freezing disables MyAutonomousVehicle
		// before the manager is told through EnemySpawned.
		Enemy e = Make<Enemy>(EnemyManager.singleton.spawnerPrefab.GetComponent<EnemySpawner>().enemyPrefab, x, z);
		e.Health = health;
		e.GetComponent<MyAutonomousVehicle>().enabled = !frozen;
		EnemyManager.singleton.EnemySpawned(e);
		return e;
	}

	const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
	/// <summary>
	/// Returns the enum name, such as "attack". If the field is renamed, GetField returns null and
	/// this throws.
	/// </summary>
	static string State(Enemy e) { return typeof(Enemy).GetField("state", Hidden).GetValue(e).ToString(); }

	static Fireball Fire(GameObject prefab, float z, float speed)
	{
		Fireball f = Make<Fireball>(prefab, 0, z, 9);
		// The fireball moves along -z at speed, towards enemies nearer the origin. It is made at y
		// 9, one unit above Make's default height.
		f.rigidbody.velocity = Vector3.forward * -speed;
		return f;
	}

	// Kills with a random value inside the range.
	static void Kill(Enemy e, RandomDropRange range)
	{
		int seed = 0;
		// Tries seeds 1, 2, 3 and so on until the first Random.value after seeding falls inside
		// the range. Because IsInsideRange excludes both ends, the range needs a non-empty
		// interior or this never ends.
		do Random.seed = ++seed; while (!range.IsInsideRange(Random.value));
		// Reseeding with the found seed makes the next Random.value repeat that in-range number.
		// The test relies on the kill drawing it for the drop.
		Random.seed = seed;
		e.ReceiveDamage(10);
		Host.Do("wait 0.1");
	}

	[Fact]
	public void Fireballs()
	{
		Load();
		Enemy a = Spawn(0, 12, 100, true), b = Spawn(2, 12, 100, true), c = Spawn(12, 12, 100, true);
		// Starting at z 16 and moving at 20 per second, the fireball reaches a at z 12 after about
		// 0.2 s of the 0.3 s wait.
		Fireball f = Fire(Player.singleton.projectilePrefab, 16, 20);
		Host.Do("wait 0.3");
		Assert.Equal(100 - f.Damage, a.Health);
		// A destroyed Fireball compares equal to null while its fields stay readable. That lets
		// the test check that its emitter was detached from it and stopped emitting.
		Assert.True(f == null && f.emitter != null && f.emitter.transform.parent == null && !f.emitter.emit);
		Assert.NotNull(Host.Find("FireballExplosion(Clone)"));
		Fireball charged = Fire(Player.singleton.chargedProjectilePrefab, 36, 30);
		Host.Do("wait 1");	// through spawn area and rock
		// In 1 s the charged fireball travels 30 units, from z 36 to about z 6. It hits b and a,
		// the fireball f had already been spent on a, and c at x 12 is off its line. charged ? 1 :
		// 0 confirms the charged fireball no longer exists.
		Assert.Equal(new[] { 100 - f.Damage - charged.Damage, 100 - charged.Damage, 100, 0 }, new[] { a.Health, b.Health, c.Health, charged ? 1 : 0 });
	}

	[Fact]
	public void Pickups()
	{
		Load();
		Player p = Player.singleton;
		// watch, with 200 health, is there to take the special attack's damage asserted later.
		Enemy watch = Spawn(-5, 0, 200, true), away = Spawn(-10, 0, 4, true);
		RandomDropRange[] drops = away.drops;
		Host.Do("wait 0.05");
		Kill(away, drops[0]);
		GameObject left = Host.Find("ChargePickup(Clone)");
		// The dropped pickup's first child must carry one of the materials listed by the drop
		// prefab's TORMENEXPickupMaterialSwap.
		Assert.Contains(left.transform.GetChild(0).renderer.sharedMaterial, drops[0].prefab.GetComponentInChildren<TORMENEXPickupMaterialSwap>().materials);
		p.Health = 50;
		string effects = "";
		foreach (RandomDropRange d in drops) {
			Enemy e = Spawn(1, 0);
			Host.Do("wait 0.05");
			Kill(e, d);
			// The player's state is not reset between kills, so each entry adds up the effects of
			// every drop before it.
			effects += p.currentAttack + " " + p.Health + " " + p.invincible + " " + p.animation.IsPlaying("specialAttack") + ", ";
		}
		// The third drop turns on invincibility and the special attack. The fourth raises health
		// by 25, from 50 to 75.
		Assert.Equal("charge 50 False False, biggerbasic 50 False False, biggerbasic 50 True True, biggerbasic 75 True True, ", effects);
		Host.Do("wait 1");
		Assert.Equal(200 - p.specialAttackDamage, watch.Health);
		Assert.True(left != null);
		// The charge pickup dropped first is still there after the 1 s wait and gone 8.5 s later.
		Host.Do("wait 8.5");
		Assert.True(left == null);
	}

	[Fact]
	public void EnemySpawning()
	{
		EnemyManager m = Load(true);
		float wanted = m.wantedEnemyCount.CurrentValue;
		Transform s = m.transform.GetChild(0);
		Assert.Equal(7.7f, s.position.y, 3);
		Host.Do("wait 2.1");
		// By now the spawner has risen from y 7.7 to 8. A zero-radius overlap two units above it
		// finds a collider tagged SpawnArea.
		Assert.True(Physics.OverlapSphere(s.position + Vector3.up * 2, 0).Any(z => z.tag == "SpawnArea") && Mathf.Approximately(s.position.y, 8));
		Host.Do("wait 2");
		Assert.NotNull(Host.Find("DecoyEnemy(Clone)"));
		Host.Do("wait 1.5");
		Enemy e = Host.Get<Enemy>("Enemy(Clone)");
		float size = e.transform.localScale.x;
		Assert.InRange(size, 0.8f, 1.3f);
		// Health scales with the enemy's x scale. For example, a size of 1.2 gives 1.2 times
		// baseHealth.
		Assert.Equal(Enemy.baseHealth * size, e.Health);
		Assert.Contains(e.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture.name, new[] { "enemy1", "enemy2" });
		Host.Do("wait 2");
		// The spawner has been destroyed, the two live enemies are counted, and wantedEnemyCount
		// has grown since the start.
		Assert.True(s == null && m.enemyCount == 2 && m.wantedEnemyCount.CurrentValue > wanted);
		// With bossPerEnemy at 1, killing e is enough for a boss decoy to appear, and a boss
		// follows it 1.5 s later.
		m.bossPerEnemy = 1;
		e.ReceiveDamage(100);
		Host.Do("wait 0.1");
		Assert.NotNull(Host.Find("BossDecoy(Clone)"));
		Host.Do("wait 1.5");
		Assert.NotNull(Host.Find("Boss(Clone)"));
	}

	[Fact]
	public void EnemyBehaviour()
	{
		Load();
		Enemy far = Spawn(3, 34), near = Spawn(-6, 0, 8);
		AudioSource music = Host.Get<AudioSource>("EnemyAudioManager");
		Host.Do("wait 0.1");
		PathFollower path = far.GetComponent<PathFollower>();
		// far starts beyond the player's reach and follows the path, with target seeking weighted
		// to 0. near seeks the player directly.
		Assert.True(path.Weight == 1 && far.GetComponent<SteerForTarget>().Weight == 0 && near.GetComponent<SteerForTarget>().Weight == 1);
		Assert.Equal(new Vector3(7, 8, 20), path.Pathway.path[0].To.AbsolutePosition);
		Host.Do("wait 3");
		float volume = music.volume;
		Assert.True(Player.singleton.Health < 100 && volume > 0.05f && State(near) == "attack");
		Host.Do("wait 3");
		// far has gone round the rock on its east side and is near the path's first point at z 20.
		Assert.True(far.transform.position.x > 4 && Mathf.Abs(far.transform.position.z - 20) < 2);	// east of the rock
		Vector3 at = far.transform.position;
		far.ReceiveDamage(Player.singleton.basicAttackDamage);	// walking, hit by a fireball it survives
		Host.Do("wait 0.2");
		// A hit that far survives plays "takehit" and halts it; it moves less than 0.01 in the 0.2
		// s.
		Assert.True(far.animation.IsPlaying("takehit") && far.Health > 0 && Vector3.Distance(at, far.transform.position) < 0.01f);
		Host.Do("wait 8");
		Assert.True(State(far) == "attack" && music.volume > volume + 0.05f);
		near.ReceiveDamage(10);
		// The kill scores 100 at once, and the death animation is one of four.
		Assert.True(Score.GetScore() == 100 && new[] { "death1", "death2", "death3", "death4" }.Any(near.animation.IsPlaying));
		Host.Do("wait 1.6");
		Assert.NotNull(Host.Find("DeathParticles(Clone)"));
		Host.Do("wait 2");
		Assert.True(near.transform.position.y < 7.5f);
		Host.Do("wait 1");
		Assert.True(near == null);
		// Dropping far to y 5 is enough for it to count as killed within 0.1 s, which adds another
		// 100 to the score.
		far.transform.position = new Vector3(0, 5, 0);
		Host.Do("wait 0.1");
		Assert.Equal(200, Score.GetScore());
	}

	[Fact]
	public void BossFights()
	{
		Load();
		Player p = Player.singleton;
		Boss b = Make<Boss>(EnemyManager.singleton.bossDecoyPrefab.GetComponent<DecoyBoss>().bossPrefab, 0, 12);
		ParticleEmitter gun = b.bulletEmitter;
		// The boss starts at z 12 and needs about 6 s to get close enough to shoot.
		Host.Do("wait 6");	// walks into range
		Assert.True(gun.emit && b.animation.IsPlaying("shoot2_loop_event") && p.Health < 100);
		Host.Do("wait 5");
		float health = p.Health;
		Assert.True(!gun.emit && b.animation.IsPlaying("idle_2"));
		Host.Do("wait 2");	// a second volley before it closes in
		Assert.True(gun.emit && p.Health < health);
		Host.Do("wait 7");
		health = p.Health;
		Assert.True(b.animation.IsPlaying("bosskick_event"));
		Host.Do("wait 1");
		// The boss kick costs the player exactly 5 health.
		Assert.Equal(health - 5, p.Health);
		b.ReceiveDamage(100);
		Host.Do("wait 0.1");
		// Killing the boss destroys its bullet emitter, and its state becomes "dead".
		Assert.True(gun == null && State(b) == "dead");
	}

	[Fact]
	public void ScoreAndHighScore()
	{
		Load();
		PlayerPrefs.SetInt("HighScore", 150);
		Enemy a = Spawn(0, 20), b = Spawn(5, 20);
		// Scaling b by 1.5 makes it worth 150. Together with a's 100 that gives 250, which beats
		// the stored 150 and becomes the new high score.
		b.transform.localScale = Vector3.one * 1.5f;
		Host.Do("wait 0.1");
		a.ReceiveDamage(10);
		Assert.Equal("100 150", Score.GetScore() + " " + Score.GetHighScore());
		b.ReceiveDamage(10);
		Assert.Equal("250 250", Score.GetScore() + " " + Score.GetHighScore());
		PlayerPrefs.Reload();	// the program starts again
		// The load goes through Commands directly instead of Host.Load, because Host.Load calls
		// PlayerPrefs.DeleteAll. This way the saved high score of 250 survives while the score
		// starts again at 0.
		Host.Do("load Game");
		Assert.Equal("0 250", Score.GetScore() + " " + Score.GetHighScore());
	}

	[Fact]
	public void EnemyStates_FollowPursueAttackAndBack_DeadIsFinal()
	{
		Load();
		Enemy e = Spawn(0, 20, 4, true);
		string states = "";
		// The frozen enemy stays where it is put. Moving it closer than the pursuit and attack
		// distances and back out again steps it through the states in both directions.
		foreach (float z in new float[] { 20, 6, 2, 5, 14 }) {
			e.transform.position = new Vector3(0, 8, z);
			Host.Do("wait 1.1");
			states += State(e) + " ";
		}
		Assert.Equal("followPath directPursuit attack directPursuit followPath ", states);
		e.ReceiveDamage(10);
		// Called on a dead enemy, SetState is refused and logs a message, so the state stays
		// "dead".
		typeof(Enemy).GetMethod("SetState", Hidden).Invoke(e, new object[] { Enemy.States.followPath });
		Assert.True(State(e) == "dead" && Host.Log.Contains("Can't switch to another state from State dead"));
	}

	[Fact]
	public void RandomDropRange_ExcludesBothEnds()
	{
		RandomDropRange r = new RandomDropRange { range = new Vector2(0.1f, 0.2f) };
		// 0.1 and 0.2 lie on the ends and count as outside. Kill depends on this.
		Assert.Equal(new[] { false, true, false }, new[] { r.IsInsideRange(0.1f), r.IsInsideRange(0.15f), r.IsInsideRange(0.2f) });
	}
}
