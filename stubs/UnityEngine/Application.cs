// Stand-in for UnityEngine.Application: folders set by the host, Quit ends the frame loop.
using System.IO;

namespace UnityEngine
{
    public enum ApplicationInstallMode
    {
        Unknown
    }

    public static class Application
    {
        public static string dataPath { get; private set; } = Path.GetFullPath("Data");

        public static string persistentDataPath { get; private set; } = Path.GetFullPath("Persistent");

        public static string streamingAssetsPath
        {
            // In the editor and on desktop Unity gives dataPath plus /StreamingAssets; this stub
            // always appends /assets.
            get { return dataPath + "/assets"; }
        }

        /// <summary>Empty: no store installed this build.</summary>
        public static string installerName
        {
            get { return string.Empty; }
        }

        public static ApplicationInstallMode installMode
        {
            get { return ApplicationInstallMode.Unknown; }
        }

        public static string identifier { get; private set; } = "org.standin.host";

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Host side: where the app's files live, and the app's own identifier.</summary>
        public static void Configure(string data, string persistent, string appIdentifier)
        {
            dataPath = data;
            persistentDataPath = persistent;
            identifier = appIdentifier;
            Directory.CreateDirectory(data);
            Directory.CreateDirectory(persistent);
        }

        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs; Unity would open the address in the system browser.
            Debug.Log("[Application] OpenURL " + url);
        }
    }
}
