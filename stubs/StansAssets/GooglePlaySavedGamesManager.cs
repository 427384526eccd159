// Stand-in for Android Native's Google Play saved games: each snapshot is a file <persistent>/snapshots/<title>.snapshot.
using System;
using System.Collections.Generic;
using System.IO;
using SA.Common.Pattern;
using UnityEngine;

public class GP_SnapshotMeta
{
    public string Title { get; internal set; }
    public string Description { get; internal set; }
    public long LastModifiedTimestamp { get; internal set; }
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta { get; internal set; }
    public byte[] bytes { get; internal set; }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot { get; internal set; }
}

public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot { get; }
    public GP_Snapshot ConflictingSnapshot { get; }

    public void Resolve(GP_Snapshot snapshot)
    {
        GooglePlaySavedGamesManager.Write(snapshot);
    }
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

    public List<GP_SnapshotMeta> AvailableGameSaves { get; } = new List<GP_SnapshotMeta>();

    private static string Folder => Path.Combine(Application.persistentDataPath, "snapshots");

    private static string PathOf(string name) => Path.Combine(Folder, name + ".snapshot");

    /// <summary>
    /// This stub ignores coverImage and playedTime, which the Google Play saved games service
    /// stores with the snapshot.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
    {
        var result = new GP_SpanshotLoadResult();
        if (Connected(result))
        {
            var meta = new GP_SnapshotMeta
            {
                Title = name,
                Description = description,
                LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            result.Snapshot = new GP_Snapshot { meta = meta, bytes = data };
            Write(result.Snapshot);
            result.IsSucceeded = true;
            Debug.Log("[GooglePlaySavedGamesManager] Saved " + name);
        }
        ActionGameSaveResult?.Invoke(result);
    }

    public void LoadSpanshotByName(string name)
    {
        var result = new GP_SpanshotLoadResult();
        if (Connected(result))
        {
            if (File.Exists(PathOf(name)))
            {
                result.Snapshot = Read(PathOf(name));
                result.IsSucceeded = true;
                result.Message = "Loaded " + name;
            }
            else
            {
                result.Message = "Snapshot not found: " + name;
            }
        }
        ActionGameSaveLoaded?.Invoke(result);
    }

    public void LoadAvailableSavedGames()
    {
        var result = new GooglePlayResult();
        if (Connected(result))
        {
            AvailableGameSaves.Clear();
            if (Directory.Exists(Folder))
            {
                var files = Directory.GetFiles(Folder, "*.snapshot");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var file in files)
                {
                    AvailableGameSaves.Add(Read(file).meta);
                }
            }
            result.IsSucceeded = true;
        }
        ActionAvailableGameSavesLoaded?.Invoke(result);
    }

    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        Debug.Log("[GooglePlaySavedGamesManager] " + title + ": " + string.Join(", ", AvailableGameSaves.ConvertAll(m => m.Title)));
    }

    private static bool Connected(GooglePlayResult result)
    {
        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
        {
            result.Message = "Not connected";
            return false;
        }
        return true;
    }

    internal static void Write(GP_Snapshot snapshot)
    {
        Directory.CreateDirectory(Folder);
        using (var writer = new BinaryWriter(File.Create(PathOf(snapshot.meta.Title))))
        {
            writer.Write(snapshot.meta.Title);
            writer.Write(snapshot.meta.Description ?? string.Empty);
            writer.Write(snapshot.meta.LastModifiedTimestamp);
            writer.Write(snapshot.bytes.Length);
            writer.Write(snapshot.bytes);
        }
    }

    private static GP_Snapshot Read(string path)
    {
        using (var reader = new BinaryReader(File.OpenRead(path)))
        {
            var meta = new GP_SnapshotMeta
            {
                Title = reader.ReadString(),
                Description = reader.ReadString(),
                LastModifiedTimestamp = reader.ReadInt64()
            };
            return new GP_Snapshot { meta = meta, bytes = reader.ReadBytes(reader.ReadInt32()) };
        }
    }
}
