// Stand-in for the engine's immediate-mode GUI: nothing is drawn; what a frame shows is kept as text,
// and the host clicks buttons and types into fields. Written for this project from the scripts' calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public Vector2 CalcSize(GUIContent content)
		{
			// Unity measures text with the style's font. This stub estimates 0.6 × size per
			// character by 1.5 × size, using size 12 when unset, so "Score" at 40 gives 120 by 60.
			float size = fontSize > 0 ? fontSize : 12;
			return new Vector2(content.text.Length * size * 0.6f, size * 1.5f);
		}
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in customStyles) if (s.name == styleName) return s;
			return new GUIStyle();
		}
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public static GUISkin skin;
		public static bool enabled = true;
		// What the last frame showed, a line an element.
		public static List<string> Shown = new List<string>();
		static List<string> drawing = new List<string>();
		static string click;
		static Dictionary<int, string> typed = new Dictionary<int, string>();
		static int fieldIndex;

		// The host: click the button that reads text in the next frame; type text into the n-th field (from 1).
		public static void Click(string text) { click = text; }
		public static void Type(int n, string text) { typed[n] = text; }

		internal static void Reset() { Shown.Clear(); drawing.Clear(); click = null; typed.Clear(); enabled = true; skin = null; }
		internal static void BeginFrame() { drawing = new List<string>(); fieldIndex = 0; enabled = true; }
		internal static void EndFrame() { Shown = drawing; click = null; }

		internal static bool DoButton(string text, Rect? rect)
		{
			drawing.Add("button " + text + (enabled ? "" : " (disabled)"));
			if (!enabled) return false;
			// Unity's GUI.Button fires on mouse release, but this stub fires on the press.
			bool pointed = rect.HasValue && Input.GetMouseButtonDown(0)
				&& rect.Value.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
			if (pointed || (click != null && click == text)) { click = null; return true; }
			return false;
		}
		internal static string DoField(string text, bool hidden)
		{
			fieldIndex++;
			string value;
			if (enabled && typed.TryGetValue(fieldIndex, out value)) { typed.Remove(fieldIndex); text = value; }
			drawing.Add("field " + (hidden ? new string('*', text.Length) : text));
			return text;
		}
		internal static void Show(string line) { drawing.Add(line); }

		public static void Label(Rect position, string text) { Show("label " + text); }
		public static void Label(Rect position, Texture image) { Show("texture " + (image == null ? "" : image.name)); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Show("label " + content.text); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Label(position, image); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(text, position); }
		public static bool Button(Rect position, string text) { return DoButton(text, position); }
	}

	public static class GUILayout
	{
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
		/// <summary>
		/// Unlike Unity, these layout calls arrange nothing, so GUILayout buttons get no rectangle
		/// and only GUI.Click presses them.
		/// </summary>
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Show("label " + text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Show("label " + text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text, null); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.DoField(text, false); }
		/// <summary>
		/// maskChar is ignored. The shown line masks with '*', where Unity draws the given
		/// character.
		/// </summary>
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.DoField(password, true); }
	}
}
