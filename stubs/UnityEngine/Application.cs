// Stand-in for UnityEngine.Application, Screen, SystemInfo, Handheld, Input and the device enums: a headless player.
// persistentDataPath is a real folder (GAME_DATA_PATH overrides it); OpenURL and movies are printed; Input is fed by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// This always reports Android, whatever machine the code actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0.0";
        /// <summary>
        /// This is a folder beside the running program, not a path inside a player build.
        /// </summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static bool quitRequested { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "idle-rpg");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            // Unity's persistentDataPath has no setter. Here the setter replaces the folder and
            // creates it if it does not exist.
            set { dataPath = value; Directory.CreateDirectory(value); }
        }

        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }

        /// <summary>
        /// This only sets quitRequested and leaves the process running, while Unity closes the
        /// player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and Screen.height can only be read. Here they can be set, and they
        /// start as a 720 × 1280 portrait screen.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        static ScreenOrientation current = ScreenOrientation.Portrait;

        // Turning the device between portrait and landscape swaps the screen's sides, as a phone does.
        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                if (value != ScreenOrientation.Unknown && value != ScreenOrientation.AutoRotation
                    && (width > height) != (value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight))
                {
                    int w = width;
                    width = height;
                    height = w;
                }
                current = value;
            }
        }
        /// <summary>
        /// The safe area here is always the whole screen, while Unity's comes from the device's
        /// notches and insets.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed name here, not a real device model.
        /// </summary>
        public static string deviceModel { get { return "headless"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode)
        {
            Console.WriteLine("[movie] " + path);
            return true;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        static bool pressed;
        /// <summary>
        /// Only button 0 can ever report down here; any other button gives false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }

        /// <summary>Host: a touch at that screen point; mouse button 0 is down in the next frame only.</summary>
        public static void PressMouseForOneFrame(Vector3 at) { mousePosition = at; pressed = true; EngineLoop.AfterFrame(() => pressed = false); }

        /// <summary>Host: the key is released in the next frame only.</summary>
        public static void PressKeyForOneFrame(KeyCode key) { keysUp.Add(key); EngineLoop.AfterFrame(() => keysUp.Remove(key)); }
    }

    public enum TouchScreenKeyboardType { Default = 0, NumberPad = 4 }

    // The on-screen keyboard shows as an input field named "keyboard" holding the text it opened with (the host's
    // `type keyboard TEXT`); ending the edit closes it, done, with the text typed.
    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool done { get; set; }

        /// <summary>
        /// The keyboard type is ignored, and no keyboard appears. Instead, the stub creates an
        /// input field named "keyboard".
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
        {
            var keyboard = new TouchScreenKeyboard { text = text };
            var shown = new GameObject("keyboard");
            var field = shown.AddComponent<UnityEngine.UI.InputField>();
            field.text = text;
            field.onEndEdit.AddListener(typed => { keyboard.text = typed; keyboard.done = true; Object.Destroy(shown); });
            return keyboard;
        }
    }

    // There is no Android runtime: calls are printed, and a static call answers its type's default (the MyCard SDK's
    // payment: not paid).
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Console.WriteLine("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(T);
        }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Call(string methodName, params object[] args) { Console.WriteLine("[android] " + methodName + "(" + string.Join(", ", args) + ")"); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
