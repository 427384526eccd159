using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// What the host reads at start: the app's folders, the content-server address, and the quiz option.
    /// Each comes from an argument (--data=, --persistent=, --server=, --quiz) or an environment variable.
    /// </summary>
    public sealed class HostSettings
    {
        public string DataPath;
        public string PersistentPath;
        public string Server;
        public bool Quiz;

        public static HostSettings Read(string[] args)
        {
            string Get(string name, string env)
            {
                foreach (var arg in args)
                {
                    if (arg.StartsWith("--" + name + "="))
                    {
                        return arg.Substring(name.Length + 3);
                    }
                }
                return Environment.GetEnvironmentVariable(env);
            }

            var root = AppContext.BaseDirectory;
            return new HostSettings
            {
                DataPath = Path.GetFullPath(Get("data", "GAME_DATA_PATH") ?? Path.Combine(root, "Data")),
                PersistentPath = Path.GetFullPath(Get("persistent", "GAME_PERSISTENT_PATH") ?? Path.Combine(root, "Persistent")),
                Server = Get("server", "GAME_SERVER"),
                Quiz = Array.IndexOf(args, "--quiz") >= 0
            };
        }
    }
}
