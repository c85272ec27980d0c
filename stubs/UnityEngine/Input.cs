// Part of a stand-in for the Unity engine (not Unity): keys, mouse, axes, GUI events and the
// immediate-mode GUI calls, fed by Host.Press / Release / mousePosition / SetAxis.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Numbered in order here, unlike Unity's KeyCode, which uses character codes for many keys and
	/// gives Mouse0 the value 323.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis name that was never set gives 0 here, unlike Unity, which throws for an axis
			// not set up in its input settings.
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}
	}

	public enum EventType { mouseDown, mouseUp, KeyDown, KeyUp, Repaint, Used }

	public class Event
	{
		public static Event current { get; internal set; }

		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public int button { get; set; }
		public bool shift { get; set; }

		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.mouseDown || type == EventType.mouseUp; } }

		public void Use() { type = EventType.Used; }
	}

	public class GUIStyle
	{
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawTexture(Rect position, Texture image)
		{
			Host.Drawn.Add(new Host.Drawing { rect = position, texture = image, color = color });
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Host.Drawn.Add(new Host.Drawing { rect = position, text = text, color = color });
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
