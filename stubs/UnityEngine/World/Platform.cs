// Stand-in for UnityEngine's Screen, SystemInfo and Input: a fixed 1280x720 device whose touches the host sets.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        /// <summary>Nothing is rendered, so the screen keeps its size.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static string deviceModel
        {
            get { return "Stand-in Device"; }
        }

        public static string deviceName
        {
            get { return "<unknown>"; }
        }
    }

    /// <summary>Device input: the fingers on the screen, which the host sets from the player's joystick and buttons.</summary>
    public static class Input
    {
        private static int _touchCount;

        public static int touchCount
        {
            get { return _touchCount; }
        }

        /// <summary>The first finger down is the primary (left) button's press.</summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && _touchCount > 0;
        }

        /// <summary>Host side: how many fingers are down.</summary>
        public static void SetTouchCount(int count)
        {
            _touchCount = count;
        }
    }
}
