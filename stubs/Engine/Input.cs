// Stand-in for the Unity engine's input (Input, Touch, TouchPhase, KeyCode) and screen (Screen). There is
// no device: the host or a test sets the touches, the mouse and the keys for the next frame, and
// Engine.Frame clears them after it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Space = 32 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] touchList = new Touch[0];
		static Vector3 mouse;
		static bool mouseDown, mouseHeld, mouseUp;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		// The touches of the next frame.
		public static void SetTouches(params Touch[] touches) { touchList = (Touch[])touches.Clone(); }

		// The mouse of the next frame: where it is, and whether the left button goes down, is held or goes up.
		// The position stays after the frame; the buttons do not.
		public static void SetMouse(Vector3 position, bool down, bool held, bool up)
		{
			mouse = position;
			mouseDown = down;
			mouseHeld = held;
			mouseUp = up;
		}

		// A key pressed in the next frame.
		public static void SetKeyDown(KeyCode key) { keysDown.Add(key); }

		internal static void EndFrame()
		{
			touchList = new Touch[0];
			mouseDown = mouseHeld = mouseUp = false;
			keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			mouse = Vector3.zero;
		}

		public static int touchCount { get { return touchList.Length; } }

		public static Touch GetTouch(int index) { return touchList[index]; }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetMouseButton(int button) { return button == 0 && (mouseDown || mouseHeld); }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		// By the key's name, e.g. "space".
		public static bool GetKeyDown(string name)
		{
			KeyCode key;
			return Enum.TryParse(name, true, out key) && keysDown.Contains(key);
		}

		// A key, a touch on the screen or the mouse button, this frame.
		public static bool anyKey
		{
			get
			{
				if (keysDown.Count > 0 || mouseDown || mouseHeld) return true;
				foreach (Touch t in touchList)
				{
					if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) return true;
				}
				return false;
			}
		}
	}

	public static class Screen
	{
		// A phone held upright.
		public static int width { get { return 640; } }

		public static int height { get { return 1136; } }
	}
}
