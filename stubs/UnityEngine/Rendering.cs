// Stand-in for the engine's rendering and audio objects: nothing is drawn or heard, the state is kept
// for the scripts and the host to read. Written for this project from the scripts' calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class MovieTexture : Texture
	{
		public float duration;
		bool playing;
		float startTime;
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
		public bool isPlaying { get { return playing && Time.time - startTime < duration; } }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Color color = Color.white;
		public Material() { }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material current;
		bool instanced;
		// The first use of material makes the renderer a copy of its own; sharedMaterial is the one it points at.
		public Material material
		{
			get {
				if (!instanced) { current = current == null ? new Material() : new Material(current); instanced = true; }
				return current;
			}
			set { current = value; instanced = true; }
		}
		public Material sharedMaterial { get { return current; } set { current = value; instanced = false; } }
		internal override void OnCloned() { base.OnCloned(); instanced = false; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get {
				foreach (GameObject go in Engine.Objects)
					if (go.active && go.tag == "MainCamera" && go.camera != null && go.camera.enabled) return go.camera;
				return null;
			}
		}
		float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>
		/// The ray here starts at the camera's own position and ignores position.z; Unity's
		/// ScreenPointToRay starts the ray on the camera's near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (position.x / Screen.width * 2 - 1) * TanHalf * Aspect, y = (position.y / Screen.height * 2 - 1) * TanHalf;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
		// The reverse, for the host: the screen pixel a world point shows at (z is the depth).
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (l.y / (l.z * TanHalf) + 1) / 2 * Screen.height, l.z);
		}
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();
		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new KeyValuePair<Vector3, Vector3>(from, to)); }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float vol = 1, startTime;
		bool playing;
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
		public bool isPlaying { get { return playing && (loop || clip == null || Time.time - startTime < clip.length); } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
		/// <summary>
		/// Does nothing in this stub: no sound plays and no object is made, whereas Unity creates a
		/// temporary game object with an AudioSource that plays the clip at position and then
		/// destroys it.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour { }
}
