// The levels of the host example, with blank placeholder art, and the small makers they share.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		// The score server stand-in (stubs/ScoreServer) on this machine.
		public static string ScoreServer = "http://127.0.0.1:8080";

		public static void Register()
		{
			LayerMask.names = new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Player", "", "Terrain", "Enemy", "Walkable" };
			Engine.AddLevel("Logos", Logos);
			Engine.AddLevel("MainMenu", MainMenu);
			Engine.AddLevel("Game", Game);
			Engine.AddLevel("ScoreSender", ScoreSender);
			Engine.AddLevel("AnimationViewer", AnimationViewer);
			Engine.AddLevel("Simulation", Simulation);
		}

		public static GameObject Obj(string name, Vector3 position, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			go.transform.position = position;
			return go;
		}

		public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return box;
		}

		public static Texture2D Tex(string name, int width = 64, int height = 64) { return new Texture2D(width, height) { name = name }; }

		// A quad in the x/y plane, 1 by 1 unless given, with a renderer showing the texture.
		public static Renderer Quad(GameObject go, Texture texture, float width = 1, float height = 1)
		{
			Mesh mesh = new Mesh();
			float x = width / 2, y = height / 2;
			mesh.vertices = new Vector3[] { new Vector3(-x, -y, 0), new Vector3(x, -y, 0), new Vector3(-x, y, 0), new Vector3(x, y, 0) };
			mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
			go.AddComponent<MeshFilter>().mesh = mesh;
			Renderer r = go.AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material { name = go.name, mainTexture = texture };
			return r;
		}

		// A clip with its events, each given as time, function and string parameter.
		public static AnimationClip Clip(string name, float length, WrapMode wrapMode, params object[] events)
		{
			AnimationClip clip = new AnimationClip(name, length) { wrapMode = wrapMode };
			for (int i = 0; i + 2 < events.Length; i += 3)
				clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1], stringParameter = (string)events[i + 2] });
			return clip;
		}

		// An Animation with the clips; the first one is its default clip.
		public static Animation Anim(GameObject go, bool playAutomatically, params AnimationClip[] clips)
		{
			Animation anim = go.AddComponent<Animation>();
			foreach (AnimationClip c in clips) anim.AddClip(c, c.name);
			anim.clip = clips.Length > 0 ? clips[0] : null;
			anim.playAutomatically = playAutomatically;
			return anim;
		}

		public static AudioSource Audio(GameObject go, string clipName, float length)
		{
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = new AudioClip(clipName, length);
			return source;
		}

		// A camera at position looking at target; the main one is tagged so.
		public static Camera Cam(string name, Vector3 position, Vector3 target, bool main)
		{
			GameObject go = Obj(name, position);
			go.transform.LookAt(target);
			if (main) go.tag = "MainCamera";
			go.AddComponent<AudioListener>();
			return go.AddComponent<Camera>();
		}
	}
}
