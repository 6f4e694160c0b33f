// Stand-in for the Unity engine: immediate-mode GUI drawn as a text screen, and gizmos kept as lines.
using System.Globalization;

namespace UnityEngine
{
	public enum EventType { MouseUp, Repaint, Layout }

	public class Event
	{
		public static Event current = new Event();
		public EventType type;
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text, string tooltip) { this.text = text; }
	}

	public class GUIStyle { }

	public sealed class GUILayoutOption { }

	public class GUISkin : Object
	{
		public GUIStyle horizontalScrollbar = new GUIStyle(), verticalScrollbar = new GUIStyle(), textArea = new GUIStyle();
	}

	/// <summary>In the Repaint pass each control adds its text to the frame's lines.</summary>
	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();

		public static void Label(Rect position, string text) { Engine.GUIText(text); }
		public static void Box(Rect position, string text) { Engine.GUIText(text); }
		public static Rect Window(int id, Rect position, WindowFunction func, string title)
		{
			Engine.GUIText("== " + title + " ==");
			func(id);
			return position;
		}
		/// <summary>
		/// The scroll position always comes back unchanged in this stub, unlike Unity, which
		/// returns the new position after the user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool alwaysHorizontal, bool alwaysVertical) { return scroll; }
		public static void EndScrollView() { }
		/// <summary>
		/// This does nothing in this stub, while Unity lets the user drag the window and returns
		/// the moved rectangle from GUI.Window.
		/// </summary>
		public static void DragWindow() { }
	}

	public static class GUILayout
	{
		public static void BeginHorizontal() { Engine.BeginLine(); }
		public static void EndHorizontal() { Engine.EndLine(); }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginArea(Rect rect) { }
		public static void EndArea() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] options) { Engine.GUIText(text); }
		public static void Box(string text, params GUILayoutOption[] options) { Engine.GUIText(text); }
		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			Engine.GUIText(text);
			return text;
		}
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text, ""), options); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
		{
			if (Engine.Clicked(content.text)) value = !value;
			Engine.GUIText((value ? "[x] " : "[ ] ") + content.text);
			return value;
		}
		public static bool Button(GUIContent content, params GUILayoutOption[] options)
		{
			bool clicked = Engine.Clicked(content.text);
			Engine.GUIText("[" + content.text + "]");
			return clicked;
		}
		public static Vector2 BeginScrollView(Vector2 scroll, bool alwaysHorizontal, bool alwaysVertical, GUIStyle horizontal, GUIStyle vertical, GUIStyle background, params GUILayoutOption[] options) { return scroll; }
		public static void EndScrollView() { }
		/// <summary>
		/// The width is ignored and an empty option is returned, unlike Unity, whose option makes
		/// the layout use that width.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { Draw("sphere " + center + " " + radius.ToString(CultureInfo.InvariantCulture)); }
		public static void DrawWireSphere(Vector3 center, float radius) { Draw("wire sphere " + center + " " + radius.ToString(CultureInfo.InvariantCulture)); }
		public static void DrawLine(Vector3 from, Vector3 to) { Draw("line " + from + " " + to); }
		static void Draw(string shape) { Engine.gizmoLines.Add(shape + " " + color); }
	}
}
