// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase, DeviceOrientation and Cursor: a desktop player with a mouse and
// keyboard (no touch, orientation Unknown), whose presses come from the host. Host-facing API (the host and the tests call it;
// the game never does):
//   Input.PressMouse(position, button = 0)    presses a mouse button (0 left, 1 right, 2 middle) at a screen position
//   Input.ReleaseMouse(position, button = 0)  releases it there
//   Input.PressKey(key)                       presses a key for one frame (GetKeyDown is true during that frame)
// Presses are queued and take effect at the start of the next Engine.Step: there the previous frame's down and up flags are
// cleared, every queued key is down for that frame, and one queued mouse press or release is applied (moving mousePosition to
// its position); a later one waits for the following frame. So GetMouseButtonDown is true during exactly one frame, a press
// and a release queued together give a frame with the button held, and GetMouseButton stays true until the release.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        static readonly List<(int button, bool press, Vector2 position)> queuedMouse = new List<(int, bool, Vector2)>();
        static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];

        static Input()
        {
            Engine.FrameStarted += NextFrame;
            Engine.Resetting += () =>
            {
                queuedMouse.Clear();
                queuedKeys.Clear();
                keysDown.Clear();
                Array.Clear(held, 0, held.Length);
                Array.Clear(down, 0, down.Length);
                Array.Clear(up, 0, up.Length);
            };
        }

        public static Vector3 mousePosition { get; private set; }
        public static bool touchSupported { get { return false; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }

        public static bool GetMouseButton(int button) { return Valid(button) && held[button]; }
        public static bool GetMouseButtonDown(int button) { return Valid(button) && down[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        static bool Valid(int button) { return button >= 0 && button < 3; }

        #region Host-facing
        public static void PressMouse(Vector2 position, int button = 0) { QueueMouse(button, true, position); }
        public static void ReleaseMouse(Vector2 position, int button = 0) { QueueMouse(button, false, position); }
        public static void PressKey(KeyCode key) { queuedKeys.Add(key); }

        static void QueueMouse(int button, bool press, Vector2 position)
        {
            if (!Valid(button)) throw new ArgumentOutOfRangeException(nameof(button), "Mouse buttons are 0, 1 and 2.");
            queuedMouse.Add((button, press, position));
        }
        #endregion

        static void NextFrame()
        {
            Array.Clear(down, 0, down.Length);
            Array.Clear(up, 0, up.Length);
            keysDown.Clear();
            keysDown.UnionWith(queuedKeys);
            queuedKeys.Clear();
            if (queuedMouse.Count == 0) return;
            var (button, press, position) = queuedMouse[0];
            queuedMouse.RemoveAt(0);
            mousePosition = position;
            if (held[button] == press) return;
            held[button] = press;
            if (press) down[button] = true;
            else up[button] = true;
        }
    }

    public class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
