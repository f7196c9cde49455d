// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility, GUIStyle, GUISkin, Event): each OnGUI pass records what it draws for the start program.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum EventType { Repaint, Used }

	public class Event
	{
		public EventType type = EventType.Repaint;
		// The only event is the Repaint of the frame's pass.
		public static Event current { get; } = new Event();
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public Font font;
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset();
		public bool wordWrap;
	}

	public class GUISkin : Object { }

	public static class GUI
	{
		static List<GUIRecord> records;
		static MonoBehaviour source;
		static readonly Stack<Vector2> origins = new Stack<Vector2>();
		static Vector2 origin;

		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin;

		internal static void BeginPass(List<GUIRecord> list) { records = list; }
		internal static void EndPass() { records = null; source = null; }

		// The GUI state starts afresh for each script's OnGUI.
		internal static void BeginScript(MonoBehaviour b)
		{
			source = b;
			color = Color.white;
			enabled = true;
			depth = 0;
			matrix = Matrix4x4.identity;
			skin = null;
			origins.Clear();
			origin = Vector2.zero;
			Event.current.type = EventType.Repaint;
		}

		// The rect on the screen: moved into the open scroll views, then through GUI.matrix (bounding box).
		static Rect Place(Rect r)
		{
			float x0 = r.x + origin.x, y0 = r.y + origin.y, x1 = x0 + r.width, y1 = y0 + r.height;
			Vector3 a = matrix.MultiplyPoint(new Vector3(x0, y0, 0f)), b = matrix.MultiplyPoint(new Vector3(x1, y0, 0f));
			Vector3 c = matrix.MultiplyPoint(new Vector3(x0, y1, 0f)), d = matrix.MultiplyPoint(new Vector3(x1, y1, 0f));
			float minX = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), maxX = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
			float minY = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)), maxY = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		static Rect Record(string kind, Rect rect, string text)
		{
			Rect placed = Place(rect);
			records?.Add(new GUIRecord { Kind = kind, Rect = placed, Text = text, Enabled = enabled, Source = source });
			return placed;
		}

		public static void Label(Rect position, string text) => Record("Label", position, text);
		/// <summary>
		/// The style is ignored, so fonts, alignment and padding change nothing in the recorded
		/// rect or text. Unity draws with the style.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) => Record("Label", position, text);
		public static void DrawTexture(Rect position, Texture image) => Record("Texture", position, image != null ? image.name : null);
		/// <summary>
		/// No typing reaches the field, so it returns the text it was given. In Unity the returned
		/// string carries the user's edits.
		/// </summary>
		public static string TextField(Rect position, string text) { Record("TextField", position, text); return text; }

		public static bool Button(Rect position, string text) => Button(position, text, null);

		// True when this frame's mouse-up (in GUI coordinates, y downwards) lies in the rect.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect placed = Record("Button", position, text);
			Vector3 m = EngineRuntime.mousePosition;
			// Only the mouse-up is checked. Unity also requires that the press began on the same
			// button.
			return records != null && enabled && EngineRuntime.mouseUp && placed.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		/// <summary>
		/// Content is only offset, never clipped to the position rect. The scroll position comes
		/// back unchanged, whereas Unity updates it from the scrollbars and the wheel.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			origins.Push(origin);
			origin = new Vector2(origin.x + position.x + viewRect.x - scrollPosition.x, origin.y + position.y + viewRect.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			origin = origins.Count > 0 ? origins.Pop() : Vector2.zero;
		}
	}

	public static class GUILayout
	{
		/// <summary>
		/// There is no automatic layout here: every GUILayout label is recorded at a zero rect at
		/// the current origin.
		/// </summary>
		public static void Label(string text) => GUI.Label(new Rect(0f, 0f, 0f, 0f), text);
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
