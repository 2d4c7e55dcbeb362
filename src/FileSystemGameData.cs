/*
 * Stores save games as files by passing each stream, listing, existence and delete request from
 * NamedStreamGameData to PersistenceFileUtility along with gameName, so identifiers are plain file
 * names. Listing returns only names matching *.sav. Each user has one auto-save name, and its
 * previous contents are copied to a second name ending in .bak. New saves get the lowest unused
 * three-digit number.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class FileSystemGameData<T> : NamedStreamGameData<T> where T : class
{
    const string NAME = "FileSystemGameData";
    const string VERSION = "1.0";

    const string EXTENSION = ".sav";
    const string SEARCH_PATTERN = "*.sav";
    /// <summary>
    /// With user "p1" this gives "auto(p1).sav", and the backup format appends .bak, giving
    /// "auto(p1).sav.bak".
    /// </summary>
    const string AUTO_SAVE_FORMAT = "auto({0}).sav";
    const string AUTO_SAVE_BACKUP_FORMAT = AUTO_SAVE_FORMAT + ".bak";

    public FileSystemGameData(string gameName, IDataFormatter formatter) : base(gameName, formatter)
    {
    }

    protected override bool TryGetSaveGameWriteStream(string identifier, out Stream stream)
    {
        return PersistenceFileUtility.TryGetSaveGameWriteStream(gameName, identifier, out stream);
    }

    protected override bool TryGetSaveGameReadStream(string identifier, out Stream stream)
    {
        return PersistenceFileUtility.TryGetSaveGameReadStream(gameName, identifier, out stream);
    }

    protected override bool TryGetSaveGameIdentifiers(out string[] identifiers)
    {
        return PersistenceFileUtility.TryGetSaveGameNames(gameName, SEARCH_PATTERN, out identifiers);
    }

    protected override bool DeleteSave(string identifier)
    {
        return PersistenceFileUtility.DeleteSave(gameName, identifier);
    }

    protected override bool Exists(string identifier)
    {
        return PersistenceFileUtility.SaveGameExists(gameName, identifier);
    }

    protected override string GetAutoSaveIdentifier(string user)
    {
        return string.Format(AUTO_SAVE_FORMAT, user);
    }

    protected override string GetAutoSaveBackupIdentifier(string user)
    {
        return string.Format(AUTO_SAVE_BACKUP_FORMAT, user);
    }

    /// <summary>
    /// Lists the existing save names and returns the first numbered name not yet taken. If the
    /// names cannot be listed, it falls back to the base identifier with .sav appended.
    /// </summary>
    protected override string CreateIdentifier()
    {
        string[] fileNames = null;
        if (!TryGetSaveGameIdentifiers(out fileNames))
        {
            LogLoadFileNamesError();
            return base.CreateIdentifier() + EXTENSION;
        }

        HashSet<string> fileNameSet = new HashSet<string>(fileNames);
        int i = 0;
        string path;
        do
        {
            // {0:000} pads the number to three digits. With 000.sav and 001.sav present, the loop
            // tries 000 and 001 and returns 002.sav. Past 999 the name just grows, as in 1000.sav.
            path = string.Format("{0:000}{1}", i++, EXTENSION);

        } while (fileNameSet.Contains(path));

        return path;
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
}
