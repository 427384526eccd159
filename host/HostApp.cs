using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Does the engine's and the device's part: lays out the app's files, points the server addresses at this
    /// machine, registers the scene builders and starts the first scene.
    /// </summary>
    public static class HostApp
    {
        public const string Identifier = "org.standin.host";

        /// <summary>The fixed addresses written in the code; each is pointed at the content-server folder.</summary>
        private static readonly string[] FixedAddresses = { "http://game-cdn.example", "http://203.0.113.10" };

        public static string CdnPath { get; private set; }

        public static void Boot(HostSettings settings, bool withLicence)
        {
            Engine.Reset();
            Application.Configure(settings.DataPath, settings.PersistentPath, Identifier);
            Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
            Resources.ClearPrefabCache();
            CdnPath = Path.Combine(AppContext.BaseDirectory, "cdn");
            var server = (settings.Server ?? new Uri(CdnPath).AbsoluteUri).TrimEnd('/');
            LayOutFiles();
            ServerManager._activeServer = server;
            WWW.AddressMap.Clear();
            foreach (var address in FixedAddresses)
            {
                WWW.AddressMap[address] = server;
            }
            SceneBuilders.Register(withLicence);
        }

        public static void StartScene(string name)
        {
            SceneManager.Load(name, LoadSceneMode.Single);
        }

        /// <summary>Copies the streaming assets into the data folder and builds each .db from its committed .sql.</summary>
        private static void LayOutFiles()
        {
            var assets = Path.Combine(Application.dataPath, "assets");
            Directory.CreateDirectory(assets);
            var source = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var relative = Path.GetRelativePath(source, file);
                if (Path.GetExtension(file) == ".sql")
                {
                    var name = Path.GetFileNameWithoutExtension(file);
                    if (name.Contains('.'))
                    {
                        continue;
                    }
                    var parts = Directory.GetFiles(Path.GetDirectoryName(file), name + ".*.sql").OrderBy(p => p, StringComparer.Ordinal).Prepend(file).ToArray();
                    var db = Path.ChangeExtension(relative, ".db");
                    BuildDatabase(parts, Path.Combine(assets, db));
                    foreach (var copy in Directory.GetFiles(CdnPath, Path.GetFileName(db) + ".placeholder", SearchOption.AllDirectories))
                    {
                        BuildDatabase(parts, copy.Substring(0, copy.Length - ".placeholder".Length));
                    }
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(assets, relative)));
                    File.Copy(file, Path.Combine(assets, relative), true);
                }
            }
        }

        /// <summary>Builds a .db from its schema file and the row files beside it (name.area.sql), when any is newer.</summary>
        private static void BuildDatabase(string[] sqlFiles, string dbFile)
        {
            if (File.Exists(dbFile) && sqlFiles.All(f => File.GetLastWriteTimeUtc(dbFile) >= File.GetLastWriteTimeUtc(f)))
            {
                return;
            }
            File.Delete(dbFile);
            using (var connection = new SqliteConnection("Data Source=" + dbFile + ";Pooling=False"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = string.Join("\n", sqlFiles.Select(File.ReadAllText));
                command.ExecuteNonQuery();
            }
        }
    }
}
