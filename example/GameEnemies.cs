// The enemy side of the "Game" level. The player stands at (0, 8, 0) on the terrain (top at y 8); spawn
// zones lie north and east of him, a rock (a level collider) between the north zone and him; the
// navigation network leads round the rock, its east way being the shorter. Enemies, the boss and their
// decoys, spawner, pickups and particles are prefabs; attack music and death sounds come from the
// EnemyAudioManager.
using PathLibrary;
using UnitySteer;
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static EnemyManager Enemies()
		{
			EnemyManager manager = Add<EnemyManager>(Obj("EnemyManager", Vector3.zero));
			manager.spawnZones = new Collider[] { FoeZone("SpawnAreaNorth", new Vector3(0, 10, 36), new Vector3(16, 4, 8)),
				FoeZone("SpawnAreaEast", new Vector3(36, 10, 0), new Vector3(8, 4, 16)) };
			GameObject rock = Obj("Rock", new Vector3(0, 9, 20));
			rock.tag = "LevelCollider";
			Box(rock, new Vector3(8, 2, 2));

			// Navigation network on the terrain
			Control.Instance.Clear();
			NodeAsset centre = Control.Instance.AddNode(new Vector3(0, 8, 0)), north = Control.Instance.AddNode(new Vector3(0, 8, 34));
			NodeAsset rockEast = Control.Instance.AddNode(new Vector3(7, 8, 20)), rockWest = Control.Instance.AddNode(new Vector3(-9, 8, 20));
			NodeAsset east = Control.Instance.AddNode(new Vector3(34, 8, 0));
			Control.Instance.Connect(north, rockEast);
			Control.Instance.Connect(north, rockWest);
			Control.Instance.Connect(rockEast, centre);
			Control.Instance.Connect(rockWest, centre);
			Control.Instance.Connect(east, centre);
			Control.Instance.Connect(east, rockEast);

			// Pickups an enemy may drop, by the random value at its death
			RandomDropRange[] drops = {
				new RandomDropRange { range = new Vector2(0, 0.1f), prefab = FoePickup("ChargePickup", Pickup.PickupType.charge) },
				new RandomDropRange { range = new Vector2(0.1f, 0.2f), prefab = FoePickup("BiggerBasicPickup", Pickup.PickupType.biggerBasic) },
				new RandomDropRange { range = new Vector2(0.2f, 0.25f), prefab = FoePickup("SpecialPickup", Pickup.PickupType.special) },
				new RandomDropRange { range = new Vector2(0.25f, 0.4f), prefab = FoePickup("HealthPickup", Pickup.PickupType.health) } };
			GameObject deathParticles = FoeParticles("DeathParticles");

			// Spawner and enemy decoy
			GameObject spawnerGO = Obj("Spawner", Vector3.zero);
			Add<MeshRenderer>(spawnerGO).sharedMaterial = new Material { name = "Spawner", mainTexture = Tex("Spawner") };
			EnemySpawner spawner = Add<EnemySpawner>(spawnerGO);
			spawner.enemyPrefab = FoeBody("Enemy", drops, deathParticles);
			spawner.decoyEnemyPrefab = FoeDecoy("DecoyEnemy", Add<DecoyEnemy>(Obj("DecoyEnemy", Vector3.zero)).gameObject);
			spawner.enemiesToSpawn = manager.enemiesToSpawnPerSpawner = 2;
			spawner.waitBetweenSpawns = 2;
			spawner.spawnParticlesPrefab = FoeParticles("SpawnParticles");
			manager.spawnerPrefab = Engine.Prefab(spawnerGO);

			// Boss and its decoy
			GameObject boss = FoeBody("Boss", drops, deathParticles);
			DecoyBoss decoyBoss = Add<DecoyBoss>(Obj("BossDecoy", Vector3.zero));
			decoyBoss.bossPrefab = boss;
			manager.bossDecoyPrefab = FoeDecoy("BossDecoy", decoyBoss.gameObject);
			manager.bossPerEnemy = 0.2f;

			manager.wantedEnemyCount = new LinearValue(1, 0.1f, 0, 8);
			manager.minEnemySize = new LinearValue(0.8f, 0.01f, 0.8f, 1.2f);
			manager.maxEnemySize = new LinearValue(1.2f, 0.01f, 1.2f, 1.6f);

			GameObject audioGO = Obj("EnemyAudioManager", Vector3.zero);
			AudioSource music = Audio(audioGO, "AttackMusic", 30);
			music.loop = true;
			music.volume = 0;
			music.Play();
			EnemyAudioManager audio = Add<EnemyAudioManager>(audioGO);
			audio.attackClip = music.clip;
			audio.deathClip = new AudioClip("EnemyDeath", 1);
			return manager;
		}

		static Collider FoeZone(string name, Vector3 position, Vector3 size)
		{
			GameObject go = Obj(name, position);
			go.tag = "SpawnArea";
			go.layer = 2;
			return Box(go, size, true);
		}

		static GameObject FoeParticles(string name)
		{
			GameObject go = Obj(name, Vector3.zero);
			Add<ParticleEmitter>(go);
			return Engine.Prefab(go);
		}

		// A decoy rises from the ground; the end of its clip calls AnimationComplete.
		static GameObject FoeDecoy(string name, GameObject go)
		{
			Anim(go, true, Clip(name + "Rise", 1.5f, WrapMode.Once, 1.5f, "AnimationComplete", ""));
			Add<SkinnedMeshRenderer>(go).sharedMaterial = new Material { name = name };
			return Engine.Prefab(go);
		}

		// A pickup: its child carries the trigger, the renderer and the materials one is picked from.
		static GameObject FoePickup(string name, Pickup.PickupType type)
		{
			GameObject go = Obj(name, Vector3.zero);
			GameObject item = Obj(name + "Item", new Vector3(0, 1, 0), go.transform);
			Pickup pickup = Add<Pickup>(item);
			pickup.pickupType = type;
			pickup.lifetime = 10;
			pickup.pickupAudioClip = new AudioClip(name, 0.5f);
			Box(item, new Vector3(2, 2, 2), true);
			Add<MeshRenderer>(item);
			Add<TORMENEXPickupMaterialSwap>(item).materials = new Material[] { new Material { name = name + "Green" }, new Material { name = name + "Red" } };
			return Engine.Prefab(go);
		}

		// An enemy, or the boss when named "Boss": collider raised onto the ground, steering, clips, body, pelvis.
		static GameObject FoeBody(string name, RandomDropRange[] drops, GameObject deathParticles)
		{
			bool isBoss = name == "Boss";
			GameObject go = Obj(name, Vector3.zero);
			go.tag = "Enemy";
			go.layer = 11;
			Box(go, new Vector3(1, 2, 1)).center = new Vector3(0, 1, 0);
			MyAutonomousVehicle vehicle = Add<MyAutonomousVehicle>(go);
			vehicle.MaxSpeed = isBoss ? 0.8f : 3;	// it keeps its speed while firing: slow, it fires again before it kicks
			vehicle.MaxForce = 10;
			Add<PathFollower>(go);
			Add<SteerForTarget>(go);
			Animation anim = Anim(go, false, Clip("walk", 1, WrapMode.Loop), Clip("takehit", 1, WrapMode.Once),
				Clip("action1_kick_hit", 1, WrapMode.Once, 0.5f, "HitPlayer", ""), Clip("death1", 1.5f, WrapMode.Once),
				Clip("death2", 1.5f, WrapMode.Once), Clip("death3", 1.5f, WrapMode.Once), Clip("death4", 1.5f, WrapMode.Once));
			Enemy enemy = isBoss ? Add<Boss>(go) : Add<Enemy>(go);
			if (isBoss) {
				foreach (AnimationClip c in new AnimationClip[] { Clip("shoot2_loop_event", 1, WrapMode.Loop, 0.2f, "ToggleBulletEmitter", "true"),
					Clip("bosskick_event", 1, WrapMode.Once, 0.5f, "HitPlayer", ""), Clip("idle_2", 1, WrapMode.Loop) })
					anim.AddClip(c, c.name);
				// The boss turns to the player with its right side 0.6 aside, so the emitter there aims at him.
				GameObject bullets = Obj("BulletEmitter", new Vector3(0.6f, 1, 0.6f), go.transform);
				ParticleEmitter emitter = ((Boss)enemy).bulletEmitter = Add<ParticleEmitter>(bullets);
				emitter.emit = false;
				emitter.maxEmission = 2;
				Audio(go, "BossShooting", 5);
			}
			enemy.drops = drops;
			enemy.deathParticlePrefab = deathParticles;
			enemy.pelvisBone = Obj("Pelvis", new Vector3(0, 1, 0), go.transform).transform;
			enemy.walkAnimationName = "walk";
			enemy.walkAnimationSpeed = 1;
			Add<SkinnedMeshRenderer>(Obj(name + "Mesh", Vector3.zero, go.transform)).sharedMaterial = new Material { name = name, mainTexture = Tex(name) };
			return Engine.Prefab(go);
		}
	}
}
