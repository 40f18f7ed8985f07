// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn; each call records a widget
// for the frame, and buttons, fields and sliders answer what the host clicked, typed or set (see Host).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public sealed class GUILayoutOption
	{
		internal float width = -1, height = -1;
	}

	public static class GUI
	{
		public class Widget
		{
			public string kind, text;
			public Rect rect;
			public int depth, index;
			public override string ToString()
			{
				return new string(' ', depth * 2) + kind + (kind == "textfield" || kind == "slider" ? " " + (index + 1) : string.Empty) + " \"" + text.Replace("\n", "\\n") + "\" " + rect;
			}
		}

		public delegate void WindowFunction(int id);

		internal static List<Widget> widgets = new List<Widget>();
		static List<Widget> drawing = new List<Widget>();
		internal static string clickText;
		internal static Vector2? clickPoint;
		internal static bool clickTaken;
		internal static Dictionary<int, string> typed = new Dictionary<int, string>();
		internal static Dictionary<int, float> slid = new Dictionary<int, float>();
		static int fields, sliders, windowDepth;
		static Vector2 offset;
		/// <summary>
		/// This stub stores the colour but never reads it, so nothing is tinted, while Unity tints
		/// later GUI drawing with it.
		/// </summary>
		public static Color color = Color.white;
		public static int depth;

		internal static void BeginFrame()
		{
			drawing = new List<Widget>();
			clickTaken = false;
			fields = sliders = windowDepth = 0;
			offset = Vector2.zero;
			GUILayout.Reset();
		}

		internal static void EndFrame()
		{
			widgets = drawing;
			clickText = null;
			clickPoint = null;
			typed.Clear();
			slid.Clear();
		}

		internal static Widget Add(string kind, string text, Rect absolute)
		{
			Widget w = new Widget { kind = kind, text = text ?? string.Empty, rect = absolute, depth = windowDepth };
			drawing.Add(w);
			return w;
		}
		internal static Rect Abs(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }

		internal static bool Clicked(Widget w)
		{
			bool hit = clickText != null ? w.text.Trim() == clickText.Trim() : clickPoint.HasValue && w.rect.Contains(clickPoint.Value);
			if (hit)
			{
				clickTaken = true;
				clickText = null;
				clickPoint = null;
			}
			return hit;
		}

		internal static string Field(string text, Rect absolute)
		{
			string t;
			int n = fields++;
			if (typed.TryGetValue(n, out t))
				text = t;
			Add("textfield", text, absolute).index = n;
			return text;
		}

		internal static float Slider(float value, float left, float right, Rect absolute)
		{
			float v;
			int n = sliders++;
			if (slid.TryGetValue(n, out v))
				value = Mathf.Clamp(v, left, right);
			Add("slider", value.ToString(), absolute).index = n;
			return value;
		}

		public static void Label(Rect position, string text) { Add("label", text, Abs(position)); }
		/// <summary>
		/// This stub ignores the style, so a label with a custom background records like a plain
		/// one, while Unity draws it with the style.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static void Box(Rect position, string text) { Add("box", text, Abs(position)); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, text); }
		public static bool Button(Rect position, string text) { return Clicked(Add("button", text, Abs(position))); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		public static string TextField(Rect position, string text) { return Field(text, Abs(position)); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return Field(text, Abs(position)); }
		public static void DrawTexture(Rect position, Texture image) { Add("image", image == null ? null : image.name, Abs(position)); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { Add("image", (image == null ? null : image.name) + " " + texCoords, Abs(position)); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Rect absolute = Abs(clientRect);
			Add("window", text, absolute);
			Vector2 outer = offset;
			offset = new Vector2(absolute.x, absolute.y);
			windowDepth++;
			GUILayout.Push(new Rect(absolute.x, absolute.y + 20, absolute.width, absolute.height - 20), false);
			func(id);
			GUILayout.Pop();
			windowDepth--;
			offset = outer;
			// This stub returns clientRect unchanged and DragWindow does nothing, so a window
			// never moves, while Unity returns the dragged position.
			return clientRect;
		}
		public static void DragWindow() { }
		public static void BringWindowToFront(int windowID) { }
		public static void BringWindowToBack(int windowID) { }
	}

	// Lays the widgets out one after another, down a vertical group or along a horizontal one.
	public static class GUILayout
	{
		class Group
		{
			public Rect rect;
			public float x, y, extent;
			public bool horizontal;
		}
		static List<Group> groups = new List<Group>();

		internal static void Reset()
		{
			groups.Clear();
			Push(new Rect(0, 0, Screen.width, Screen.height), false);
		}
		internal static void Push(Rect r, bool horizontal) { groups.Add(new Group { rect = r, x = r.x, y = r.y, horizontal = horizontal }); }
		internal static void Pop() { if (groups.Count > 1) groups.RemoveAt(groups.Count - 1); }
		static Group Current { get { return groups[groups.Count - 1]; } }

		static Rect Next(GUILayoutOption[] options, float height)
		{
			Group g = Current;
			float width = g.horizontal ? g.rect.x + g.rect.width - g.x : g.rect.width;
			foreach (GUILayoutOption o in options)
			{
				if (o.width >= 0) width = o.width;
				if (o.height >= 0) height = o.height;
			}
			Rect r = new Rect(g.x, g.y, width, height);
			Advance(g, width, height);
			return r;
		}
		static void Advance(Group g, float width, float height)
		{
			if (g.horizontal)
			{
				g.x += width;
				g.extent = Mathf.Max(g.extent, height);
			}
			else
				g.y += height;
		}
		/// <summary>
		/// This stub uses a fixed height of 30, or 20 per line plus 10, whatever the font, while
		/// Unity measures the text with the style.
		/// </summary>
		static float Height(string text) { return Mathf.Max(30, text.Split('\n').Length * 20 + 10); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(GUI.Add("button", text, Next(options, Height(text)))); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, options); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Add("box", text, Next(options, Height(text))); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Add("label", text, Next(options, Height(text))); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Field(text, Next(options, 30)); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.Slider(value, leftValue, rightValue, Next(options, 20)); }
		public static void Space(float pixels) { Advance(Current, pixels, pixels); }

		public static void BeginArea(Rect screenRect)
		{
			Push(GUI.Abs(screenRect), false);
		}
		public static void EndArea() { Pop(); }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Group g = Current;
			Push(Next(options, g.rect.y + g.rect.height - g.y), false);
			// This stub returns the position unchanged and never clips or scrolls the content,
			// unlike Unity's scroll view.
			return scrollPosition;
		}
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return BeginScrollView(scrollPosition, options); }
		public static void EndScrollView() { Pop(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginGroup(true, options); }
		public static void BeginVertical(params GUILayoutOption[] options) { BeginGroup(false, options); }
		static void BeginGroup(bool horizontal, GUILayoutOption[] options)
		{
			Group g = Current;
			float width = g.horizontal ? g.rect.x + g.rect.width - g.x : g.rect.width;
			foreach (GUILayoutOption o in options)
				if (o.width >= 0) width = o.width;
			Push(new Rect(g.x, g.y, width, g.rect.y + g.rect.height - g.y), horizontal);
		}
		public static void EndHorizontal() { EndGroup(); }
		public static void EndVertical() { EndGroup(); }
		static void EndGroup()
		{
			Group inner = Current;
			Pop();
			Advance(Current, inner.horizontal ? inner.x - inner.rect.x : inner.rect.width, inner.horizontal ? inner.extent : inner.y - inner.rect.y);
		}
	}
}
