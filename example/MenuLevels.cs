// The "Logos" and "MainMenu" levels. Main camera at z -10 looking along +z; menu buttons in a column on
// the left (z 0); the fade plane (z -1) covers all but the top right corner, where a click meets nothing;
// the how-to, settings and extras planes (z -2) lie right of the buttons, their items in front of them; they
// have no collider, so a click on their background meets the fade plane.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		static void Logos()
		{
			Cam("Camera", new Vector3(0, 0, -10), Vector3.zero, true);
			ShowLogos show = Add<ShowLogos>(Obj("Logo", Vector3.zero));
			show.logoRenderer = Quad(show.gameObject, null);
			show.logos = new ShowLogos.Logo[] { SplashLogo("StudioLogo"), SplashLogo("EngineLogo") };
			show.nextLevel = "MainMenu";
		}

		static ShowLogos.Logo SplashLogo(string texture)
		{
			return new ShowLogos.Logo { texture = Tex(texture, 256, 128), waitBeforeFadeInTime = 0.2f, fadeInTime = 0.4f,
				waitBetweenFadesTime = 0.3f, fadeOutTime = 0.4f, waitAfterFadeOutTime = 0.2f };
		}

		// A hidden menu plane: a quad of the size and an opening clip of 0.5 s as its default clip.
		static GameObject MenuPlane(string name, Vector3 position, Vector2 size)
		{
			GameObject go = Obj(name, position);
			Quad(go, Tex(name), size.x, size.y);
			Anim(go, false, Clip(name + "Open", 0.5f, WrapMode.Once));
			return go;
		}

		static GameObject Item(string name, Vector3 localPosition, Vector3 scale, Transform parent)
		{
			GameObject go = Obj(name, Vector3.zero, parent);
			go.transform.localPosition = localPosition;
			go.transform.localScale = scale;
			Quad(go, Tex(name));
			Box(go, new Vector3(1, 1, 0.1f));
			return go;
		}

		static void MainMenu()
		{
			Camera cam = Cam("MainCamera", new Vector3(0, 0, -10), Vector3.zero, true);

			// Buttons
			MenuGUIController gui = Add<MenuGUIController>(Obj("MenuGUI", Vector3.zero));
			gui.cam = cam;
			string[] actions = { "oyunabasla", "nasiloynanir", "ayarlar", "ekstralar", "yapim" };
			gui.buttons = new Button[actions.Length];
			for (int i = 0; i < actions.Length; i++) {
				GameObject go = Obj(actions[i], new Vector3(-5, 3 - 1.5f * i, 0));
				Button b = gui.buttons[i] = Add<Button>(go);
				b.action = actions[i];
				b.normalTexture = Tex(actions[i] + "Normal", 128, 32);
				b.pressedTexture = Tex(actions[i] + "Pressed", 128, 32);
				Quad(go, b.normalTexture, 2.5f, 1);
				Box(go, new Vector3(2.5f, 1, 0.1f));
			}

			// Planes
			MenuController menu = Add<MenuController>(Obj("Menu", Vector3.zero));
			menu.gameLevelName = "Game";
			menu.fadePlane = MenuPlane("FadePlane", new Vector3(-1, -0.5f, -1), new Vector2(12, 9));
			Box(menu.fadePlane, new Vector3(12, 9, 0.1f));
			menu.howToPlane = MenuPlane("HowToPlane", new Vector3(3, 0, -2), new Vector2(6, 7));
			menu.settingsPlane = MenuPlane("SettingsPlane", new Vector3(3, 0, -2), new Vector2(6, 7));
			string[] qualities = { "dusuk", "orta", "yuksek" };
			for (int i = 0; i < 3; i++)
				Item(qualities[i], new Vector3(0, 2 - 2 * i, -0.2f), new Vector3(4, 1.5f, 1), menu.settingsPlane.transform);
			menu.extrasPlane = MenuPlane("ExtrasPlane", new Vector3(3, 0, -2), new Vector2(6, 7));

			// Extras: a picture preview and a trailer preview on the extras plane; grown, a preview keeps its shape as its z
			// scale is its y scale
			Extras extras = menu.extras = Add<Extras>(Obj("Extras", Vector3.zero));
			Item("PreviewPicture", new Vector3(-1.5f, 1.8f, -0.2f), new Vector3(2.4f, 1.8f, 1.8f), menu.extrasPlane.transform);
			GameObject movie = Item("PreviewMovie", new Vector3(1.5f, -1.8f, -0.2f), new Vector3(2.4f, 1.8f, 1.8f), menu.extrasPlane.transform);
			movie.renderer.sharedMaterial.mainTexture = new MovieTexture { name = "Trailer", duration = 1.5f };
			Audio(movie, "TrailerSound", 1.5f);
			GameObject play = Obj("play", Vector3.zero, movie.transform);
			play.transform.localPosition = new Vector3(0, 0, -0.1f);
			Quad(play, Tex("play"));
			extras.growShrinkTime = 0.3f;
			extras.grownPosition = new Vector3(0, 0, -0.5f);
			extras.grownScale = 3;
			extras.menuGUI = gui;
			extras.menuMusicSource = Audio(Obj("MenuMusic", Vector3.zero), "MenuMusic", 30);
			extras.menuMusicSource.loop = true;
			extras.menuMusicSource.Play();
			foreach (GameObject plane in new GameObject[] { menu.fadePlane, menu.howToPlane, menu.settingsPlane, menu.extrasPlane })
				plane.SetActiveRecursively(false);

			// The menu character, throwing fireballs from its hands
			GameObject fireball = Obj("Fireball", Vector3.zero);
			Add<Rigidbody>(fireball);
			Quad(fireball, Tex("Fireball"));
			Engine.Prefab(fireball);
			GameObject swamp = Obj("SwampFire", new Vector3(1, -3, 4));
			swamp.transform.LookAt(new Vector3(1, -3, -10));
			AnimationClip basic = Clip("basicAttack", 1, WrapMode.Once, 0.3f, "ThrowProjectile", "left", 0.6f, "ThrowProjectile", "right");
			AnimationClip charge = Clip("chargeThrow", 0.8f, WrapMode.Once, 0.3f, "ThrowProjectile", "right");
			AnimationClip special = Clip("specialAttack", 1.2f, WrapMode.Once, 0.5f, "ThrowProjectile", "left");
			Anim(swamp, false, Clip("idle", 1, WrapMode.Loop), basic, charge, Clip("chargeLoop", 0.6f, WrapMode.Loop), special);
			SwampFireMenuAnimationController swampFire = Add<SwampFireMenuAnimationController>(swamp);
			swampFire.idleDurationRange = new Vector2(0.5f, 1);
			swampFire.clips = new AnimationClip[] { basic, charge, special };
			swampFire.projectilePrefab = fireball;
			swampFire.projectileSpeed = 8;
			swampFire.leftHand = Obj("LeftHand", new Vector3(0.4f, -2, 4), swamp.transform).transform;
			swampFire.rightHand = Obj("RightHand", new Vector3(1.6f, -2, 4), swamp.transform).transform;
			GameObject sphere = swampFire.rightHandSphere = Obj("FlamingSphere", swampFire.rightHand.position, swampFire.rightHand);
			sphere.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			Anim(sphere, false, Clip("flamingSphereGrow", 1.2f, WrapMode.ClampForever));
			Add<ParticleEmitter>(Obj("SphereFlames", sphere.transform.position, sphere.transform));
			sphere.SetActiveRecursively(false);

			// Cursor, scrolling clouds, a plane fitted to its texture, a sound looping with pauses
			Cursor cursor = Add<Cursor>(Obj("Cursor", Vector3.zero));
			cursor.cursorTexture = Tex("cursor", 32, 32);
			cursor.visibleOnAwake = true;
			GameObject clouds = Obj("Clouds", new Vector3(0, 2, 9));
			clouds.transform.localScale = new Vector3(20, 6, 1);
			Quad(clouds, Tex("clouds")).sharedMaterial.mainTextureOffset = new Vector2(0, 0.25f);
			ScrollUV scroll = Add<ScrollUV>(clouds);
			scroll.scrollX = true;
			scroll.scrollSpeedX = 0.05f;
			scroll.scrollSpeedY = 0.05f;
			GameObject logo = Obj("GameLogo", new Vector3(4.5f, -4, 0));
			logo.transform.localScale = new Vector3(3, 3, 1);
			Quad(logo, Tex("GameLogo", 256, 128));
			Box(logo, new Vector3(1, 1, 0.1f));
			FitPlaneToTexture fit = Add<FitPlaneToTexture>(logo);
			fit.axisToUse = FitPlaneToTexture.Axis.y;
			fit.autoDetectTextureRatio = true;
			GameObject loop = Obj("WaitLoopSound", Vector3.zero);
			WaitLoopSound wait = Add<WaitLoopSound>(loop);
			wait.source = Audio(loop, "Crickets", 0.5f);
			wait.waitTime = 0.5f;
		}
	}
}
