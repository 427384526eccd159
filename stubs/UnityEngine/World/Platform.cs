// Stand-in for UnityEngine's Screen, SystemInfo and Input: a fixed 1280x720 device with nothing pressed.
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

    /// <summary>Device input; the player's commands reach the game through its UI and CnControls instead.</summary>
    public static class Input
    {
        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }
    }
}
