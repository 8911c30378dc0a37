// Stand-in of the Unity engine (UnityEngine): Input, mouse button 0, mouse position and key presses as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool held, wasHeld, down, up;
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // pressed since the last Step
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();  // down during this frame

		// Pixels, origin bottom-left (set by the host).
		public static Vector3 mousePosition { get; set; }

		// Button 0 held from now on (stand-in setter); Step derives the down/up edges.
		public static void SetMouseButton(bool value)
		{
			held = value;
		}

		// GetKeyDown(key) is true during the next Step only (stand-in setter).
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		internal static void NextFrame()
		{
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
			HashSet<KeyCode> t = keysDown;
			keysDown = pressed;
			pressed = t;
			pressed.Clear();
		}

		internal static void Reset()
		{
			held = wasHeld = down = up = false;
			pressed.Clear();
			keysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
