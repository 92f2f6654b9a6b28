// Engine stand-in: UnityEngine.Screen with one resolution, Cursor, and the immediate-mode GUILayout that draws nothing;
// its text fields and buttons answer what Headless typed into them and clicked for the frame.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        private static readonly Resolution only = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width { get; private set; } = only.width;
        public static int height { get; private set; } = only.height;
        public static bool fullScreen { get; set; } = true;
        public static float dpi
        {
            // Always 96 here; Unity reports the display's DPI.
            get { return 96f; }
        }

        public static Resolution currentResolution
        {
            // Follows the last SetResolution here; in windowed mode Unity returns the desktop
            // resolution instead.
            get { return new Resolution { width = width, height = height, refreshRate = only.refreshRate }; }
        }

        public static Resolution[] resolutions
        {
            // Only the one 1920x1080 at 60 Hz entry; Unity lists every full-screen mode the
            // monitor supports.
            get { return new Resolution[] { only }; }
        }

        public static void SetResolution(int width, int height, bool full_screen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = full_screen;
        }

        public static void SetResolution(int width, int height, bool full_screen, int preferred_refresh_rate)
        {
            // The preferred refresh rate is dropped here, whereas Unity tries to use it.
            SetResolution(width, height, full_screen);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class GUILayout
    {
        internal static readonly System.Collections.Generic.Dictionary<int, string> typedFields = new System.Collections.Generic.Dictionary<int, string>();
        internal static readonly System.Collections.Generic.HashSet<string> clickedButtons = new System.Collections.Generic.HashSet<string>();
        internal static int textFieldCount;

        public static void BeginArea(Rect screen_rect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return clickedButtons.Contains(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            string typed;
            return typedFields.TryGetValue(textFieldCount++, out typed) ? typed : text;
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }
    }

    public sealed class GUILayoutOption
    {
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoHeapSizeLong()
        {
            return System.GC.GetGCMemoryInfo().HeapSizeBytes;
        }

        public static long GetMonoUsedSizeLong()
        {
            return System.GC.GetTotalMemory(false);
        }

        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message) : base(message)
        {
        }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            IsTrue(condition, "Value was False");
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                Debug.LogError(new AssertionException(message).Message);
            }
        }

        public static void IsFalse(bool condition)
        {
            IsTrue(!condition, "Value was True");
        }

        public static void IsFalse(bool condition, string message)
        {
            IsTrue(!condition, message);
        }

        public static void IsNotNull(object value)
        {
            IsTrue(value != null && !(value is Object && (Object)value == null), "Value was Null");
        }

        public static void IsNotNull(object value, string message)
        {
            IsTrue(value != null && !(value is Object && (Object)value == null), message);
        }

        public static void IsNull(object value)
        {
            IsTrue(value == null || (value is Object && (Object)value == null), "Value was not Null");
        }

        public static void AreEqual<T>(T expected, T actual)
        {
            IsTrue(Equals(expected, actual), "Values are not equal");
        }

        public static void AreEqual<T>(T expected, T actual, string message)
        {
            IsTrue(Equals(expected, actual), message);
        }
    }
}
