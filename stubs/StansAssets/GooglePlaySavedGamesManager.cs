// Stand-in for Stan's Assets Google Play saved games: a local snapshot store, kept as files under Application.persistentDataPath/SavedGames;
// like the service, it refuses to save or load while no player is signed in.
using System;
using System.Collections.Generic;
using System.IO;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class GP_SnapshotMeta
{
    public string Title = "";
    public string Description = "";
    /// <summary>Milliseconds since the Unix epoch of the last write.</summary>
    public long LastModifiedTimestamp;
    public long PlayedTime;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public byte[] bytes = new byte[0];
    public string stringData { get { return System.Text.Encoding.UTF8.GetString(bytes ?? new byte[0]); } }
}

public class GP_SpanshotLoadResult : Result
{
    public GP_SpanshotLoadResult(GP_Snapshot snapshot) { Snapshot = snapshot; }
    public GP_SpanshotLoadResult(string error) : base(false, error) { }
    public GP_Snapshot Snapshot { get; private set; }
}

public class GP_DeleteSnapshotResult : Result
{
    public GP_DeleteSnapshotResult(string name, bool succeeded, string message) : base(succeeded, message) { SnapshotName = name; }
    public string SnapshotName { get; private set; }
}

/// <summary>Two versions of a save; the game picks one with Resolve, which the store then keeps.</summary>
public class GP_SnapshotConflict
{
    public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflicting) { Snapshot = snapshot; ConflictingSnapshot = conflicting; }
    public GP_Snapshot Snapshot { get; private set; }
    public GP_Snapshot ConflictingSnapshot { get; private set; }
    /// <summary>The snapshot last chosen (null until Resolve).</summary>
    public GP_Snapshot Resolved { get; private set; }

    public void Resolve(GP_Snapshot snapshot)
    {
        Resolved = snapshot;
        if (snapshot != null) GooglePlaySavedGamesManager.Instance.Store(snapshot);
    }
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action ActionNewGameSaveRequest;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved;

    static GooglePlaySavedGamesManager() { EngineHost.ResetHooks += ResetStatic; }

    static void ResetStatic()
    {
        ActionNewGameSaveRequest = null;
        ActionGameSaveLoaded = null;
        ActionGameSaveResult = null;
        ActionConflict = null;
        ActionGameSaveRemoved = null;
    }

    const string SignInRequired = "Sign in required";

    /// <summary>Where the snapshots are kept: one .bin (bytes) and one .meta (title, description, times) file each.</summary>
    public static string Folder { get { return Path.Combine(Application.persistentDataPath, "SavedGames"); } }

    static string FileBase(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
        return Path.Combine(Folder, name);
    }

    /// <summary>Writes a snapshot and raises ActionGameSaveResult at once (the cover image is not kept); failed while signed out.</summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
    {
        GP_SpanshotLoadResult result;
        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED) result = new GP_SpanshotLoadResult(SignInRequired);
        else if (string.IsNullOrEmpty(name) || data == null) result = new GP_SpanshotLoadResult("Snapshot name or data missing");
        else
        {
            GP_Snapshot s = new GP_Snapshot { bytes = data };
            s.meta.Title = name;
            s.meta.Description = description ?? "";
            s.meta.PlayedTime = playedTime;
            s.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            try { Store(s); result = new GP_SpanshotLoadResult(s); }
            catch (Exception e) { result = new GP_SpanshotLoadResult(e.Message); }
        }
        Debug.Log("[GooglePlay] save snapshot '" + name + "': " + (result.IsSucceeded ? "ok" : result.Message));
        ActionGameSaveResult?.Invoke(result);
    }

    /// <summary>Reads a stored snapshot and raises ActionGameSaveLoaded at once (failed when there is none or while signed out).</summary>
    public void LoadSpanshotByName(string name)
    {
        bool signedIn = GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
        GP_Snapshot s = signedIn ? Read(name) : null;
        GP_SpanshotLoadResult result = s != null ? new GP_SpanshotLoadResult(s) : new GP_SpanshotLoadResult(signedIn ? "Snapshot not found: " + name : SignInRequired);
        Debug.Log("[GooglePlay] load snapshot '" + name + "': " + (result.IsSucceeded ? "ok" : result.Message));
        ActionGameSaveLoaded?.Invoke(result);
    }

    public void DeleteSnapshotByName(string name)
    {
        string b = FileBase(name);
        bool found = File.Exists(b + ".bin");
        if (found) { File.Delete(b + ".bin"); if (File.Exists(b + ".meta")) File.Delete(b + ".meta"); }
        ActionGameSaveRemoved?.Invoke(new GP_DeleteSnapshotResult(name, found, found ? "" : "Snapshot not found: " + name));
    }

    /// <summary>There is no saved-games screen here: the call is logged. See HostRequestNewSave.</summary>
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        Debug.Log("[GooglePlay] saved games UI '" + title + "' (max " + maxNumberOfSavedGamesToShow + ", add " + allowAddButton + ", delete " + allowDelete + ")");
    }

    /// <summary>Host hook: the player pressed "new save" in the saved-games screen.</summary>
    public static void HostRequestNewSave() { ActionNewGameSaveRequest?.Invoke(); }

    /// <summary>Host hook: Google Play reports two versions of a save.</summary>
    public static void HostRaiseConflict(GP_Snapshot snapshot, GP_Snapshot conflicting) { ActionConflict?.Invoke(new GP_SnapshotConflict(snapshot, conflicting)); }

    /// <summary>The names of the stored snapshots.</summary>
    public static List<string> StoredSnapshotNames()
    {
        List<string> names = new List<string>();
        if (Directory.Exists(Folder)) foreach (string f in Directory.GetFiles(Folder, "*.meta")) names.Add(File.ReadAllLines(f)[0]);
        return names;
    }

    internal void Store(GP_Snapshot s)
    {
        Directory.CreateDirectory(Folder);
        if (string.IsNullOrEmpty(s.meta.Title)) s.meta.Title = "snapshot";
        string b = FileBase(s.meta.Title);
        File.WriteAllBytes(b + ".bin", s.bytes ?? new byte[0]);
        File.WriteAllLines(b + ".meta", new[] { s.meta.Title, s.meta.LastModifiedTimestamp.ToString(), s.meta.PlayedTime.ToString(), s.meta.Description.Replace('\n', ' ') });
    }

    static GP_Snapshot Read(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        string b = FileBase(name);
        if (!File.Exists(b + ".bin")) return null;
        GP_Snapshot s = new GP_Snapshot { bytes = File.ReadAllBytes(b + ".bin") };
        s.meta.Title = name;
        if (File.Exists(b + ".meta"))
        {
            string[] lines = File.ReadAllLines(b + ".meta");
            if (lines.Length > 1) long.TryParse(lines[1], out s.meta.LastModifiedTimestamp);
            if (lines.Length > 2) long.TryParse(lines[2], out s.meta.PlayedTime);
            if (lines.Length > 3) s.meta.Description = lines[3];
        }
        return s;
    }
}
