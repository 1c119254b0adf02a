// The "Game" level (enemy side: GameEnemies.cs). Terrain top at y 8, x/z -60..60, LevelCollider walls at
// z -61 and 61; the player at the origin facing +z; the main camera above and behind him holds the menu
// buttons, fade plane and health bar in front of it. BenTen, seen by its own camera, stands at the player.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		// Copied into GameIntro.skipIntro as the level builds (tests set it to start without the intro).
		public static bool SkipIntro;

		static void Game()
		{
			// The box is 1 high around y 7.5, so its top lies at y 8, where the player, BenTen and
			// the navigation nodes stand; layer 10 is the one Register names Terrain.
			GameObject terrain = Obj("Terrain", new Vector3(0, 7.5f, 0));
			terrain.layer = 10;
			Box(terrain, new Vector3(120, 1, 120));
			// Each wall is 124 wide, wider than the 120 terrain, 2 deep so it spans z 60 to 62
			// just past the terrain's edge, and 8 high around y 12, so it runs from the terrain
			// top at 8 up to 16.
			foreach (float z in new float[] { -61, 61 }) {
				GameObject wall = Obj(z < 0 ? "WallSouth" : "WallNorth", new Vector3(0, 12, z));
				wall.tag = "LevelCollider";
				Box(wall, new Vector3(124, 8, 2));
			}
			// Looks down at the player's feet from 12 above and 14 behind; tagged main, so the
			// view camera and the point command in Commands use it.
			Camera cam = Cam("MainCamera", new Vector3(0, 20, -14), new Vector3(0, 8, 0), true);

			// Pause and death menu
			GameGUIController gui = Add<GameGUIController>(Obj("GameGUI", Vector3.zero));
			Add<GameplayController>(Obj("GameplayController", Vector3.zero)).guiControllerObject = gui.gameObject;
			gui.cam = cam;
			gui.skin = new GUISkin();
			gui.cursorTexture = Tex("Cursor", 32, 32);
			gui.fullScreenButton = new GUIStyle();
			gui.fullScreenButton.normal.background = Tex("FullScreen", 32, 32);
			// As children of the camera, 3 ahead of it and in front of the fade plane at 4, the
			// buttons stay in view wherever the camera moves.
			gui.mainMenuButton = GameButton("quittomenu", new Vector3(-0.8f, 0, 3), cam.transform);
			gui.continueButton = GameButton("continue", new Vector3(0.8f, 0, 3), cam.transform);
			gui.restartButton = GameButton("restart", new Vector3(0.8f, 0, 3), cam.transform);
			gui.fadePlane = GamePart("FadePlane", new Vector3(0, 0, 4), new Vector3(6, 4, 1), cam.transform);
			Quad(gui.fadePlane, Tex("Fade"));
			gui.fadePlane.active = false;
			// Built from ScoreServer when the level builds, so changing ScoreServer afterwards
			// leaves a loaded level's address as it was.
			gui.portalAddress = ScoreServer + "/serverside/oyunOynaPanel.php?gameid=45&Score=";
			TimeScaler scaler = Add<TimeScaler>(Obj("TimeScaler", Vector3.zero));
			scaler.timeScaleUnit = 0.25f;
			scaler.minTimeScale = 0.25f;
			scaler.maxTimeScale = 3;

			// Player
			GameObject p = Obj("Player", new Vector3(0, 8, 0));
			p.tag = "Player";
			p.layer = 8;
			CharacterController cc = Add<CharacterController>(p);
			// A 2 high capsule centred 1 up spans from the feet at y 8 to y 10.
			cc.center = new Vector3(0, 1, 0);
			cc.height = 2;
			Player player = Add<Player>(p);
			// Two throws per 0.6 s loop: the left hand at 0.15 s and the right at 0.45 s, each
			// event passing the hand as its string parameter.
			player.basicLoop = Clip("basicLoop", 0.6f, WrapMode.Loop, 0.15f, "ThrowProjectile", "left", 0.45f, "ThrowProjectile", "right");
			player.basicEnd = Clip("basicEnd", 0.3f, WrapMode.Once);
			player.chargeLoop = Clip("chargeLoop", 1, WrapMode.Loop);
			player.chargeEnd = Clip("chargeEnd", 0.4f, WrapMode.Once, 0.2f, "ThrowProjectile", "right");
			player.specialAttack = Clip("specialAttack", 1.5f, WrapMode.Once, 0.8f, "DoSpecialAttackDamage", "");
			// Plays automatically from its first clip, swampfire; death clamps forever, holding
			// its last pose once it ends.
			Anim(p, true, Clip("swampfire", 1, WrapMode.Loop), player.basicLoop, player.basicEnd, player.chargeLoop, player.chargeEnd,
				player.specialAttack, Clip("death", 1.5f, WrapMode.ClampForever));
			// Obj sets the world position after parenting, so the hands lie 1.5 above the player's
			// feet at y 8, 0.6 to each side and 0.4 ahead.
			player.leftHand = Obj("LeftHand", new Vector3(-0.6f, 9.5f, 0.4f), p.transform).transform;
			player.rightHand = Obj("RightHand", new Vector3(0.6f, 9.5f, 0.4f), p.transform).transform;
			GameObject sphere = GamePart("FlamingSphere", Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), player.rightHand);
			Anim(sphere, false, Clip("flamingSphereGrow", 1, WrapMode.ClampForever));
			Add<ParticleEmitter>(GamePart("FlamingSphereParticles", Vector3.zero, Vector3.one, sphere.transform));
			sphere.SetActiveRecursively(false);
			player.rightHandFlamingSphere = sphere;
			GameObject explosion = GameEffect("FireballExplosion");
			player.projectilePrefab = GameFireball("Fireball", explosion);
			player.chargedProjectilePrefab = GameFireball("ChargedFireball", explosion);
			player.specialAttachExplosionPrefab = GameEffect("SpecialAttackExplosion");
			player.minimumProjectileSpeed = 10;
			player.maximumProjectileSpeed = 30;
			player.basicAttackDamage = 2;
			player.biggerBasicAttackDamage = 4;
			player.chargeAttackDamage = 8;
			player.specialAttackDamage = 100;
			player.specialAttackRadius = 10;
			player.chargeMinimumLoopTime = 0.5f;
			player.chargeMaximumLoopTime = 2;
			player.chargeAttackTime = 6;
			player.biggerBasicAttackTime = 6;
			player.healthToAddWithTORMENEXPickup = 25;
			// The intro takes this same array below, so both refer to one array holding only the
			// player's behaviour.
			player.behaviorsWithInput = new MonoBehaviour[] { player };
			GameObject healthBg = GamePart("HealthBarBackground", new Vector3(-1.5f, 1.4f, 3), new Vector3(1.2f, 0.15f, 1), cam.transform);
			Quad(healthBg, Tex("HealthBarBackground", 128, 16));
			// Local z -0.01 puts the bar just nearer the camera than its background; with unit
			// scale it takes the background's 1.2 by 0.15 size.
			GameObject bar = GamePart("HealthBar", new Vector3(0, 0, -0.01f), Vector3.one, healthBg.transform);
			Quad(bar, Tex("HealthBar", 128, 16));
			player.healthBar = Add<HorizontalHealthBar>(bar);
			player.healthBar.axis = HorizontalHealthBar.Axes.x;

			// Intro: BenTen's clip starts the particles, then the flash and the camera move
			GameIntro intro = Add<GameIntro>(Obj("GameIntro", Vector3.zero));
			intro.enemyManager = Enemies();
			// Read once here: setting SkipIntro after the level builds changes nothing until the
			// next load.
			intro.skipIntro = SkipIntro;
			intro.mainCamera = cam;
			intro.swampFireRenderer = Add<SkinnedMeshRenderer>(Obj("SwampFireMesh", new Vector3(0, 9, 0), p.transform));
			intro.swampFireBehaviours = player.behaviorsWithInput;
			intro.healthBg = healthBg;
			intro.benTen = Obj("BenTen", new Vector3(0, 8, 0));
			// A 1.2 s clip firing StartParticleEffect at 0.4 s and AlertGameIntro at 1 s; the
			// monitor on the same object, given the intro, receives them.
			Anim(intro.benTen, true, Clip("benTenIntro", 1.2f, WrapMode.Once, 0.4f, "StartParticleEffect", "", 1f, "AlertGameIntro", ""));
			Add<BenTenAnimationMonitor>(intro.benTen).gameIntro = intro;
			Add<SkinnedMeshRenderer>(Obj("BenTenMesh", new Vector3(0, 9, 0), intro.benTen.transform));
			// Not tagged main; it stands 5 ahead of the player, facing back at him at y 9.
			intro.benTenCamera = Cam("BenTenCamera", new Vector3(0, 10, 5), new Vector3(0, 9, 0), false);
			intro.cameraOffsetUponTransform = new Vector3(0, 1, 2);
			intro.lookAtSwampFireTime = 0.5f;
			intro.cameraMoveTime = 1;
			// Half a unit in front of BenTen's camera, so the flash covers that camera's view
			// rather than the main one's.
			intro.screenFlashPlane = GamePart("ScreenFlash", new Vector3(0, 0, 0.5f), new Vector3(2, 2, 1), intro.benTenCamera.transform);
			Quad(intro.screenFlashPlane, Tex("ScreenFlash"));
			intro.fadeoutClip = Clip("screenFlashFadeout", 0.5f, WrapMode.Once);
			Anim(intro.screenFlashPlane, false, Clip("screenFlash", 0.3f, WrapMode.Once), intro.fadeoutClip);
			intro.emitter = Add<ParticleEmitter>(Obj("TransformParticles", new Vector3(0, 9, 0)));
			intro.emitter.transform.rotation = Quaternion.Euler(-90, 0, 0); // upward, meeting nothing
			intro.emitter.emit = false;
			intro.emitter.maxEmission = 20;
		}

		// An object at a local position with the parent's rotation and the given scale.
		static GameObject GamePart(string name, Vector3 localPosition, Vector3 scale, Transform parent)
		{
			// Obj's zero world position is overwritten at once by the local position, so the
			// result is relative to the parent, unlike a plain Obj.
			GameObject go = Obj(name, Vector3.zero, parent);
			go.transform.localPosition = localPosition;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = scale;
			return go;
		}

		// A menu button in front of the camera, named after its action.
		static Button GameButton(string action, Vector3 localPosition, Transform cam)
		{
			// The action names the object, which is how the point command finds it; the thin 1 by
			// 1 box in local units matches the 1 by 1 quad, both scaled to 1.2 by 0.4.
			GameObject go = GamePart(action, localPosition, new Vector3(1.2f, 0.4f, 1), cam);
			Button b = Add<Button>(go);
			b.action = action;
			b.normalTexture = Tex(action + "Normal", 128, 32);
			b.pressedTexture = Tex(action + "Pressed", 128, 32);
			Quad(go, b.normalTexture);
			Box(go, new Vector3(1, 1, 0.1f));
			return b;
		}

		static GameObject GameEffect(string name)
		{
			GameObject go = Obj(name, Vector3.zero);
			Add<ParticleEmitter>(go);
			return Engine.Prefab(go);
		}

		// A fireball prefab: a moving trigger with a blank placeholder quad and a trail.
		static GameObject GameFireball(string name, GameObject explosion)
		{
			GameObject go = Obj(name, Vector3.zero);
			Add<Rigidbody>(go);
			Box(go, new Vector3(0.5f, 0.5f, 0.5f), true);
			Quad(go, Tex(name), 0.5f, 0.5f);
			// Only the exact name Fireball gives the plain kind; every other name gives a
			// ChargedFireball, which alone gets a blast radius of 5.
			Fireball f = name == "Fireball" ? Add<Fireball>(go) : Add<ChargedFireball>(go);
			if (f is ChargedFireball) ((ChargedFireball)f).explosionRadius = 5;
			f.explosionParticle = explosion;
			f.lifetime = 3;
			f.emitter = Add<ParticleEmitter>(Obj(name + "Trail", Vector3.zero, go.transform));
			return Engine.Prefab(go);
		}
	}
}
