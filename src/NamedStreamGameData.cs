/*
 * Implements saving, loading, listing and deleting on top of named streams, so subclasses supply
 * only the stream, listing, existence and naming hooks. Each save is stored as a SaveGame that
 * holds a header and the data, and the shared formatter writes and reads it. To find headers, the
 * code lists every identifier, fully deserializes each save and keeps those whose User matches.
 * Each new auto-save first copies the user's existing auto-save to a backup identifier.
 */
using System;
using System.Collections.Generic;
using System.IO;

public abstract class NamedStreamGameData<T> : GameData<T> where T : class
{
    protected abstract bool TryGetSaveGameWriteStream(string identifier, out Stream stream);
    protected abstract bool TryGetSaveGameReadStream(string identifier, out Stream stream);
    protected abstract bool TryGetSaveGameIdentifiers(out string[] identifiers);
    protected abstract bool DeleteSave(string identifier);
    protected abstract string GetAutoSaveIdentifier(string user);
    protected abstract string GetAutoSaveBackupIdentifier(string user);
    protected abstract bool Exists(string identifier);

    public NamedStreamGameData(string gameName, IDataFormatter formatter) : base(gameName, formatter)
    {
    }

    /// <summary>
    /// Writes the header and the game together as one SaveGame to the identifier's write stream.
    /// The using block closes the stream even when serialization fails.
    /// </summary>
    protected override bool SaveOverwrite(SaveGameHeader header, T game)
    {
        Stream stream = null;
        if (!TryGetSaveGameWriteStream(header.Identifier, out stream))
        {
            LogSaveError();
            return false;
        }

        using (stream)
        {
            SaveGame<T> saveGame = new SaveGame<T>(header, game);
            return formatter.Serialize(stream, saveGame);
        }
    }

    /// <summary>
    /// Load succeeds only when the stream opens, the formatter succeeds, and the SaveGame has both
    /// a header and data. Otherwise value stays null.
    /// </summary>
    public override bool TryLoad(ISaveGameHeader header, out T value)
    {
        // default as fail
        value = null;

        Stream stream = null;
        if (!TryGetSaveGameReadStream(header.Identifier, out stream))
        {
            return false;
        }

        using (stream)
        {
            SaveGame<T> saveGame;
            if (formatter.TryDeserialize(stream, out saveGame) && saveGame.IsValid())
            {
                value = saveGame.Data;
                return true;
            }
        }

        return false;
    }

    public override bool DeleteAll(string user)
    {
        // &= does not short-circuit, so the remaining saves are still deleted after one fails, and
        // the result is false if any delete failed.
        bool result = true;
        foreach (SaveGameHeader header in GetHeaders(user))
        {
            result &= Delete(header);
        }

        return result;
    }

    public override bool Delete(ISaveGameHeader header)
    {
        return Delete(header.Identifier);
    }

    bool Delete(string identifier)
    {
        return DeleteSave(identifier);
    }

    public override bool Initialize()
    {
        return true;
    }

    public override ISaveGameHeader[] GetHeaders(string user)
    {
        string[] identifiers = null;

        if (!TryGetSaveGameIdentifiers(out identifiers))
        {
            LogLoadHeaderError();
            return new ISaveGameHeader[]{};
        }

        List<ISaveGameHeader> headers = new List<ISaveGameHeader>(identifiers.Length);
        foreach (string identifier in identifiers)
        {
            ISaveGameHeader header = null;
            // Identifiers that cannot be opened or deserialized, or that belong to another user,
            // are skipped, so the result can be shorter than the listing.
            if (TryGetHeader(identifier, out header) && header.User == user)
            {
                headers.Add(header);
            }
        }

        return headers.ToArray();
    }

    /// <summary>
    /// Reads a whole save just to get its header. If the stored Identifier differs from the name
    /// the save was found under, the header is rebuilt with that name, and the save is loaded and
    /// passed to Save with the corrected header.
    /// </summary>
    bool TryGetHeader(string fileName, out ISaveGameHeader header)
    {
        header = null;
        bool isMismatchedHeader = false;

        Stream stream = null;
        if (TryGetSaveGameReadStream(fileName, out stream))
        {
            using (stream)
            {
                SaveGame<T> saveGame;
                if (!formatter.TryDeserialize(stream, out saveGame) || !saveGame.IsValid())
                {
                    LogLoadError(fileName);
                    return false;
                }
                header = saveGame.Header;

                if (header.Identifier != fileName)
                {
                    LogHeaderIdentifierMismatchWarning(fileName, header.Identifier);
                    header = new SaveGameHeader(fileName, header);
                    isMismatchedHeader = true;
                }
            }

            // This step sits outside the using block, so the first read stream is already closed
            // before TryLoad opens the same save again.
            T data;
            if (isMismatchedHeader && TryLoad(header, out data))
            {
                Save(header, data);
            }

            return true;
        }

        return false;
    }

    protected void LogLoadFileNamesError()
    {
        LogError("Could not read file names");
    }

    protected void LogSerializeError<U>(U obj)
    {
        LogError("Could not serialize {0}", obj);
    }

    protected void LogDeserializeError<U>()
    {
        LogError("Could not deserialize {0}", typeof(U));
    }

    public override bool AutoSave(string user, string name, string description, T game)
    {
        ISaveGameHeader autosaveHeader;
        T autosaveGame;
        // A backup is made only when both the header and the data of the current auto-save load.
        // The backup's outcome is ignored, and the new auto-save is written either way.
        if (TryGetAutoSaveHeader(user, out autosaveHeader) && TryLoadAutoSave(user, out autosaveGame))
        {
            SaveOverwrite(new SaveGameHeader(GetAutoSaveBackupIdentifier(user), autosaveHeader), autosaveGame);
        }

        // The short header constructor stamps TimeCreated with DateTime.Now and records this
        // object's Version.
        return SaveOverwrite(new SaveGameHeader(GetAutoSaveIdentifier(user), name, gameName, user, Version, description), game);
    }

    public override bool DeleteAutoSave(string user)
    {
        return Delete(GetAutoSaveIdentifier(user));
    }

    public override bool TryGetAutoSaveHeader(string user, out ISaveGameHeader header)
    {
        header = null;

        return Exists(GetAutoSaveIdentifier(user)) && TryGetHeader(GetAutoSaveIdentifier(user), out header);
    }

    public override bool TryLoadAutoSave(string user, out T value)
    {
        value = null;

        ISaveGameHeader header;
        return Exists(GetAutoSaveIdentifier(user)) && TryGetAutoSaveHeader(user, out header) && TryLoad(header, out value);
    }

    public override bool Exists(ISaveGameHeader header)
    {
        return Exists(header.Identifier);
    }
}
