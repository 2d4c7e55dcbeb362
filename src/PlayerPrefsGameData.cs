/*
 * Stores saves in Unity PlayerPrefs. Each game is serialized by the formatter into a shared
 * buffer, Base64-encoded and stored under its header's identifier. The in-memory headers
 * dictionary, keyed by identifier, is persisted as one encoded SaveGameHeader array under the
 * HEADERS key. GetHeaders, Exists and TryGetAutoSaveHeader read only that dictionary, which
 * Initialize fills from PlayerPrefs. Autosaves use fixed per-user identifiers, and writing one
 * first copies the previous autosave to a backup key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class PlayerPrefsGameData<T> : GameData<T> where T : class
{
    const int BUFFER_SIZE = 1024 * 1024;
    /// <summary>
    /// Because it is static, one buffer is shared by every instance with the same T. A MemoryStream
    /// over it cannot grow, so serialized output beyond BUFFER_SIZE makes the write throw, which
    /// TryEncode turns into false.
    /// </summary>
    static readonly byte[] BUFFER = new byte[BUFFER_SIZE];

    const string NAME = "PlayerPrefsGameData";
    const string VERSION = "1.0";

    const string HEADERS = "PlayerPrefsHeaders";
    const string AUTO_SAVE_FORMAT = "Autosave ({0})";
    const string AUTO_SAVE_BACKUP_FORMAT = "Autosave [backup] ({0})";

    Dictionary<string, SaveGameHeader> headers;
    bool loaded;

    public PlayerPrefsGameData(string gameName, IDataFormatter formatter)
        : base(gameName, formatter)
    {
        headers = new Dictionary<string, SaveGameHeader>();
        loaded = false;
    }

    public override string Name
    {
        get
        {
            return NAME;
        }
    }

    public override string Version
    {
        get
        {
            return VERSION;
        }
    }

    public override bool Initialize()
    {
        return LoadHeadersIfNeeded();
    }

    static byte[] Decode(string data)
    {
        return Convert.FromBase64String(data);
    }

    static string Encode(byte[] data)
    {
        return Convert.ToBase64String(data);
    }

    /// <summary>
    /// Reverses TryEncode: the Base64 string becomes bytes, which are wrapped in a read-only
    /// MemoryStream for the formatter; an exception while deserializing gives false with value left
    /// at default.
    /// </summary>
    bool TryDecode<U>(string dataString, out U value) where U : class
    {
        // hit default for error catch case
        value = default(U);
        byte[] data = Decode(dataString);

        try
        {
            using (MemoryStream stream = new MemoryStream(data, writable: false))
            {
                return formatter.TryDeserialize<U>(stream, out value);
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    bool TryEncode<U>(U value, out string dataString) where U : class
    {
        dataString = null;

        try
        {
            using (MemoryStream stream = new MemoryStream(BUFFER))
            {
                if (formatter.Serialize(stream, value))
                {
                    stream.Flush();
                    // Only bytes up to the stream's position are encoded, because the rest of the
                    // shared buffer may still hold bytes from earlier, larger writes.
                    dataString = Convert.ToBase64String(BUFFER, 0, (int)stream.Position);
                    return true;
                }
                return false;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    bool LoadHeadersIfNeeded()
    {
        if (!loaded)
        {
            return LoadHeaders();
        }
        return true;
    }

    /// <summary>
    /// Clears first, so a stored array that fails to decode leaves the dictionary empty and returns
    /// false. A missing HEADERS key is not an error and yields an empty dictionary. Headers with
    /// another version are still loaded, with a warning.
    /// </summary>
    bool LoadHeaders()
    {
        headers.Clear();
        if (PlayerPrefs.HasKey(HEADERS))
        {
            string headersString = PlayerPrefs.GetString(HEADERS);
            SaveGameHeader[] headersArray;

            if (!TryDecode<SaveGameHeader[]>(headersString, out headersArray))
            {
                return false;
            }
 
            foreach (SaveGameHeader header in headersArray)
            {
                if (header.Version != Version)
                {
                    LogVersionWarning(header);
                }
                headers.Add(header.Identifier, header);
            }
        }

        return true;
    }

    /// <summary>
    /// Rewrites the whole header array on every change; if encoding fails, the stored array is left
    /// as it was and false is returned.
    /// </summary>
    bool SaveHeaders()
    {
        SaveGameHeader[] headersArray = new SaveGameHeader[headers.Values.Count];
        headers.Values.CopyTo(headersArray, 0);

        string headersString;
        if (!TryEncode<SaveGameHeader[]>(headersArray, out headersString))
        {
            LogSaveHeadersError();
            return false;
        }
        PlayerPrefs.SetString(HEADERS, headersString);
        PlayerPrefs.Save();
        return true;
    }

    protected override bool SaveOverwrite(SaveGameHeader header, T game)
    {
        string dataString;
        // Encoding runs first, so a game that can't be serialized leaves both its data key and the
        // header list untouched.
        if (!TryEncode<T>(game, out dataString))
        {
            LogError("Encode fail");
            return false;
        }

        try
        {
            PlayerPrefs.SetString(header.Identifier, dataString);
            PlayerPrefs.Save();
            // Uses the indexer rather than Add, so saving over an existing identifier replaces its
            // header.
            headers[header.Identifier] = header;
            if (!SaveHeaders())
            {
                return false;
            }
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public override bool TryLoad(ISaveGameHeader header, out T value)
    {
        value = null;

        // don't attempt to load games we don't know exist
        string identifier = header.Identifier;
        // A header known only in memory, or a PlayerPrefs key without a header, is not loaded.
        if (!LoadHeadersIfNeeded() || !headers.ContainsKey(identifier) || !PlayerPrefs.HasKey(identifier))
        {
            return false;
        }

        try
        {
            string gameString = PlayerPrefs.GetString(identifier);
            return TryDecode<T>(gameString, out value);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public override bool DeleteAll(string user)
    {
        // GetHeaders returns a new array, so removing entries from headers inside this loop does
        // not disturb the enumeration. The method returns true whatever SaveHeaders reports.
        foreach (SaveGameHeader header in GetHeaders(user))
        {
            PlayerPrefs.DeleteKey(header.Identifier);
            headers.Remove(header.Identifier);
        }

        PlayerPrefs.Save();
        SaveHeaders();

        return true;
    }

    public override bool Delete(ISaveGameHeader header)
    {
        return Delete(header.Identifier);
    }

    bool Delete(string identifier)
    {
        if (headers.ContainsKey(identifier))
        {
            headers.Remove(identifier);

            PlayerPrefs.DeleteKey(identifier);
            PlayerPrefs.Save();
            SaveHeaders();

            return true;
        }

        return false;
    }

    #region Header Creation

    public override ISaveGameHeader[] GetHeaders(string user)
    {
        List<ISaveGameHeader> list = new List<ISaveGameHeader>();
        foreach (SaveGameHeader header in headers.Values)
        {
            if (header.User == user)
            {
                list.Add(header);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// When headers load, picks the first unused name of the form Save 000, Save 001 and so on. For
    /// example, if Save 000 and Save 001 exist, i reaches 2 and the result is Save 002. Otherwise
    /// it falls back to Name plus a GUID, retried until no PlayerPrefs key matches.
    /// </summary>
    protected override string CreateIdentifier()
    {
        if (!LoadHeadersIfNeeded())
        {
            LogLoadHeadersError();
            
            string unityAwareUUID;
            do
            {
                unityAwareUUID = Name + " " + base.CreateIdentifier();
            }
            while (PlayerPrefs.HasKey(unityAwareUUID));

            return unityAwareUUID;
        }

        int i = 0;
        string path;
        do
        {
            path = string.Format("Save {0:000}", i++);

        } while (headers.ContainsKey(path));

        return path;
    }
    #endregion

    /// <summary>
    /// For user alice this gives Autosave (alice), which serves as both the identifier and the
    /// PlayerPrefs key.
    /// </summary>
    static string GetAutoSaveName(string user)
    {
        return string.Format(AUTO_SAVE_FORMAT, user);
    }

    static string GetAutoSaveBackupName(string user)
    {
        return string.Format(AUTO_SAVE_BACKUP_FORMAT, user);
    }

    public override bool AutoSave(string user, string name, string description, T game)
    {
        ISaveGameHeader autosaveHeader;
        T autosaveGame;
        // Only when the current autosave's header and data both load is it copied to the backup
        // identifier, keeping its name, user, version, description and TimeCreated. The backup
        // result is ignored, and the new autosave is written either way with a fresh TimeCreated.
        if (TryGetAutoSaveHeader(user, out autosaveHeader) && TryLoadAutoSave(user, out autosaveGame))
            SaveOverwrite(new SaveGameHeader(GetAutoSaveBackupName(user), autosaveHeader), autosaveGame);
        return SaveOverwrite(new SaveGameHeader(GetAutoSaveName(user), name, gameName, user, Version, description), game);
    }

    public override bool DeleteAutoSave(string user)
    {
        return Delete(GetAutoSaveName(user));
    }

    public override bool TryGetAutoSaveHeader(string user, out ISaveGameHeader header)
    {
        header = null;
        SaveGameHeader value;
        if (headers.TryGetValue(GetAutoSaveName(user), out value))
        {
            header = value;
            return true;
        }
        return false;
    }

    public override bool TryLoadAutoSave(string user, out T value)
    {
        value = null;

        ISaveGameHeader header;
        if (TryGetAutoSaveHeader(user, out header))
        {
            return TryLoad(header, out value);
        }

        return false;
    }

    #region Console Logging
    protected void LogLoadHeadersError()
    {
        LogError("Could not load headers");
    }
    #endregion

    public override bool Exists(ISaveGameHeader header)
    {
        return headers.ContainsKey(header.Identifier);
    }
}
