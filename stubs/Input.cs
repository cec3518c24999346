// Stand-in for the Unity engine: time, input, screen, application and debug output, set by the host (written from the scripts' calls).

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return EngineHost.deltaTime; } }
        public static float time { get { return EngineHost.time; } }
        public static int frameCount { get { return EngineHost.frameCount; } }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return EngineHost.keysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keysNow.Contains(key) && !EngineHost.keysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !EngineHost.keysNow.Contains(key) && EngineHost.keysBefore.Contains(key); }
        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in EngineHost.keysNow) if (!EngineHost.keysBefore.Contains(k)) return true;
                for (int i = 0; i < 3; i++) if (GetMouseButtonDown(i)) return true;
                return false;
            }
        }
        // The host's axis value, or else the keys of Unity's default input manager (arrows and WASD).
        public static float GetAxis(string axisName)
        {
            float v;
            // A nonzero value set by the host wins; otherwise the keys give a raw -1, 0 or 1 at
            // once. Unity's GetAxis eases keyboard input in and out over several frames, but this
            // stub does not. An axis name other than these two gives 0 here, where Unity throws an
            // ArgumentException for an axis that is not set up.
            if (EngineHost.axes.TryGetValue(axisName, out v) && v != 0f) return v;
            if (axisName == "Horizontal") return Key(KeyCode.RightArrow, KeyCode.D) - Key(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Key(KeyCode.UpArrow, KeyCode.W) - Key(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }
        static float Key(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
        public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }
        public static bool GetMouseButton(int button) { return EngineHost.mouseNow[button]; }
        public static bool GetMouseButtonDown(int button) { return EngineHost.mouseNow[button] && !EngineHost.mouseBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !EngineHost.mouseNow[button] && EngineHost.mouseBefore[button]; }
        public static int touchCount { get { return EngineHost.touches.Length; } }
        public static Touch[] touches { get { return (Touch[])EngineHost.touches.Clone(); } }
        public static string[] GetJoystickNames() { return (string[])EngineHost.joysticks.Clone(); }
        public static DeviceOrientation deviceOrientation { get { return EngineHost.DeviceOrientation; } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19
    }

    public static class Screen
    {
        public static int width { get { return EngineHost.width; } }
        public static int height { get { return EngineHost.height; } }
        public static ScreenOrientation orientation { get { return EngineHost.orientation; } set { EngineHost.orientation = value; } }
        /// <summary>
        /// The fullscreen argument is ignored; only the size reaches the host, while Unity also
        /// switches the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { EngineHost.SetScreen(width, height); }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class Application
    {
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
        public static int targetFrameRate { get; set; } = -1;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Debug
    {
        /// <summary>
        /// Messages go to the process's standard error stream rather than to a Unity console.
        /// </summary>
        public static void Log(object message) { System.Console.Error.WriteLine(message); }
    }
}
