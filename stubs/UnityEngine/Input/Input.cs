// Stand-in for the Unity engine: Input (touches and keys), Touch, TouchPhase and KeyCode, written from the game's calls.
// The host feeds the input for a frame before Engine.Frame() and calls Input.ClearFrame() after it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Touch[] currentTouches = new Touch[0];
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        /// <summary>True during the frame in which the key was released.</summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        /// <summary>The fingers on the screen for the coming frame (host-facing); they stay until ClearFrame.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        /// <summary>The key is released in the coming frame (host-facing): GetKeyUp answers true until ClearFrame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            keysUp.Add(key);
        }

        /// <summary>Forgets this frame's touches and key releases; the host calls it after each Engine.Frame().</summary>
        public static void ClearFrame()
        {
            currentTouches = new Touch[0];
            keysUp.Clear();
        }
    }

    public struct Touch
    {
        public Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        /// <summary>Screen position in pixels, (0, 0) at the bottom left.</summary>
        public Vector2 position { get; private set; }

        /// <summary>How far the finger moved since the last frame, in pixels.</summary>
        public Vector2 deltaPosition { get; private set; }

        public TouchPhase phase { get; private set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
