/*
 * Stand-in for Unity's Input (InputLegacyModule): keys, mouse, touches and axes read from what the
 * host sets in Host before a frame. The "down" and "up" sets last one frame.
 */
namespace UnityEngine
{
    public enum KeyCode { None, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, F7 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition => Host.mousePosition;
        public static int touchCount => Host.touches.Count;
        public static Touch GetTouch(int index) => Host.touches[index];
        public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
        public static bool GetMouseButton(int button) => Host.mouseButtons[button];
        public static bool GetMouseButtonDown(int button) => Host.mouseButtonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => Host.mouseButtonsUp.Contains(button);
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? Host.scrollWheel : 0f;
    }
}
