// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUIUtility). Drawing
// calls draw nothing (no renderer is rebuilt); Button reports a press in the frame the mouse (the
// first touch) is released inside its rect, in GUI coordinates (y down) offset by the open groups
// and scroll views, while GUI.enabled, if the press began on that button.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public Font font;
		public FontStyle fontStyle;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			font = other.font;
			fontStyle = other.fontStyle;
			fontSize = other.fontSize;
			alignment = other.alignment;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		/// <summary>A named style of the skin ("button"); the skin holds no images here.</summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUI
	{
		static readonly Stack<Vector2> theOffsets = new Stack<Vector2>();
		static Vector2 theOffset;
		static int theButton, theHotButton = -1;

		public static bool enabled = true;
		public static Color color = Color.white;
		public static Matrix4x4 matrix;

		internal static void Reset() { BeginFrame(); }

		internal static void BeginFrame()
		{
			theOffsets.Clear();
			theOffset = new Vector2(0, 0);
			enabled = true;
			color = Color.white;
			theButton = 0;
			if (Input.touchCount == 0 || Input.GetMouseButtonDown(0)) theHotButton = -1;
		}

		static void Push(Vector2 by)
		{
			theOffsets.Push(theOffset);
			theOffset = theOffset + by;
		}

		static void Pop() { if (theOffsets.Count > 0) theOffset = theOffsets.Pop(); }

		public static void BeginGroup(Rect position) { Push(new Vector2(position.x, position.y)); }
		public static void EndGroup() { Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			// The content's origin is the view's corner, less the scroll position and the content rect's own corner.
			Push(new Vector2(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView() { Pop(); }

		public static bool Button(Rect position, string text) { return Button(position, text, null); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			// As Unity's hot control: the first button the press began on (by its order this frame) is the one its release may fire.
			int id = theButton++;
			if (!enabled) return false;
			Vector3 mouse = Input.mousePosition;
			Vector2 point = new Vector2(mouse.x - theOffset.x, Screen.height - mouse.y - theOffset.y);
			if (Input.GetMouseButtonDown(0) && theHotButton < 0 && position.Contains(point)) theHotButton = id;
			return Input.GetMouseButtonUp(0) && id == theHotButton && position.Contains(point);
		}

		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
	}
}
