/*
 * Builds and acts on file paths under the user's Documents folder. Saves live in My
 * Games/<gameName>/Saves/<fileName>, and config files sit directly in My
 * Games/<gameName>/<fileName>. Public methods report success as a bool and set null streams or
 * data on failure, and most file-system exceptions are caught and logged through Unity. Writes
 * copy a source stream into a file opened with FileMode.Create after any missing folders are
 * created, so an existing file is replaced. Reads return open FileStreams that the caller must
 * dispose.
 */
using System;
using System.IO;
using System.Text;

public static class PersistenceFileUtility
{
    const string GAME_FOLDER = "My Games";
    const string SAVE_FOLDER = "Saves";
    /// <summary>
    /// Used for every string-to-byte conversion in config and save writes, and for reading configs
    /// back.
    /// </summary>
    static Encoding STRING_ENCODING = Encoding.UTF8;

    #region Read Methods

    /// <summary>
    /// Reads a whole config file as text. A missing file is not a failure: it yields an empty
    /// stream, so data becomes an empty string and the method returns true.
    /// </summary>
    public static bool TryReadConfig(string gameName, string fileName, out string data)
    {
        data = null;

        Stream stream = null;
        if (TryGetConfigReadStream(gameName, fileName, out stream))
        {
            try
            {
                // Disposing the reader also closes the underlying file stream.
                using (StreamReader reader = new StreamReader(stream, STRING_ENCODING))
                {
                    data = reader.ReadToEnd();
                }
                return true;
            }
            catch (Exception)
            {
                LogError("Error reading config");
            }
        }

        return false;
    }

    public static bool TryGetConfigReadStream(string gameName, string fileName, out Stream stream)
    {
        stream = null;

        string path = GetConfigPath(gameName, fileName);

        if (path == null)
        {
            LogConfigPathError();
            return false;
        }

        // just in-time create a blank stream
        if (!File.Exists(path))
        {
            // An empty MemoryStream lets readers treat a config that does not exist yet as empty
            // content rather than an error. Nothing is written to disk.
            stream = new MemoryStream();
            return true;
        }

        return TryGetFileReadStream(path, out stream);
    }

    #endregion

    #region Write Methods

    public static bool WriteConfig(string gameName, string fileName, byte[] data)
    {
        // The MemoryStream is created non-writable and starts at position 0, so the whole array is
        // copied.
        return WriteConfig(gameName, fileName, new MemoryStream(data, false));
    }

    public static bool WriteConfig(string gameName, string fileName, string data)
    {
        return WriteConfig(gameName, fileName, STRING_ENCODING.GetBytes(data));
    }

    /// <summary>
    /// Copies from the stream's current position to its end. The stream is not disposed here, so
    /// the caller still owns it.
    /// </summary>
    public static bool WriteConfig(string gameName, string fileName, Stream stream)
    {
        string path = GetConfigPath(gameName, fileName);

        if (path == null)
        {
            LogConfigPathError();
            return false;
        }

        return Write(path, stream);
    }

    #endregion

    #region Save Methods

    public static bool SaveGameExists(string gameName, string fileName)
    {
        string path = GetSaveGamePath(gameName, fileName);

        if (path == null)
        {
            LogSaveGamePathError(fileName);
            return false;
        }

        return File.Exists(path);
    }

    /// <summary>
    /// Out parameters cannot be passed as a base type, so this overload opens the FileStream and
    /// returns it typed as Stream.
    /// </summary>
    public static bool TryGetSaveGameReadStream(string gameName, string fileName, out Stream stream)
    {
        stream = null;

        FileStream fileStream;
        if (TryGetSaveGameReadStream(gameName, fileName, out fileStream))
        {
            stream = fileStream;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns an open read-only FileStream that the caller must dispose. A missing file is logged
    /// and reported as false.
    /// </summary>
    public static bool TryGetSaveGameReadStream(string gameName, string fileName, out FileStream stream)
    {
        stream = null;

        string path = GetSaveGamePath(gameName, fileName);

        if (path == null)
        {
            LogSaveGamePathError(fileName);
            return false;
        }

        return TryGetFileReadStream(path, out stream);
    }

    public static bool TryGetSaveGameWriteStream(string gameName, string fileName, out Stream stream)
    {
        stream = null;

        FileStream fileStream;
        if (TryGetSaveGameWriteStream(gameName, fileName, out fileStream))
        {
            stream = fileStream;
            return true;
        }

        return false;
    }

    /// <summary>
    /// FileMode.Create truncates an existing save as soon as the stream opens, before anything is
    /// written. The Saves folder is created if needed.
    /// </summary>
    public static bool TryGetSaveGameWriteStream(string gameName, string fileName, out FileStream fileStream)
    {
        fileStream = null;

        string path = GetSaveGamePath(gameName, fileName);

        if (path == null)
        {
            LogSaveGamePathError(fileName);
            return false;
        }

        return TryGetFileWriteStream(path, out fileStream);
    }

    /// <summary>
    /// Returns bare file names such as 000.sav rather than full paths, because the other save
    /// methods rebuild the path from gameName and the name. A missing Saves folder gives an empty
    /// array and true, so having no saves yet is not an error.
    /// </summary>
    public static bool TryGetSaveGameNames(string gameName, string searchPattern, out string[] saveGames)
    {
        saveGames = null;

        string savesPath = GetSaveGamesPath(gameName);
        if (savesPath == null)
        {
            LogPathError("save games");
            return false;
        }

        string[] filePaths;
        if (TryGetDirectoryFileNames(savesPath, searchPattern, out filePaths))
        {
            saveGames = new string[filePaths.Length];
            for (int i = 0; i < saveGames.Length; i++)
            {
                saveGames[i] = Path.GetFileName(filePaths[i]);
            }
            return true;
        }

        return false;
    }

    #endregion

    static bool TryGetFileReadStream(string path, out Stream stream)
    {
        stream = null;
        FileStream fileStream;

        if (TryGetFileReadStream(path, out fileStream))
        {
            stream = fileStream;
            return true;
        }

        return false;
    }

    static bool TryGetFileReadStream(string path, out FileStream stream)
    {
        stream = null;
        try
        {
            // FileMode.Open throws when the file does not exist. That exception is caught and
            // turned into false.
            stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            return true;
        }
        catch (Exception)
        {
            LogError("Could not open file {0}", path);
        }

        return false;
    }

    public static bool WriteSaveGame(string gameName, string fileName, string data)
    {
        return WriteSaveGame(gameName, fileName, STRING_ENCODING.GetBytes(data));
    }

    public static bool WriteSaveGame(string gameName, string fileName, byte[] data)
    {
        return WriteSaveGame(gameName, fileName, new MemoryStream(data, false));
    }

    /// <summary>
    /// Follows the same path rules as the config writer, but the file goes into the Saves folder.
    /// </summary>
    public static bool WriteSaveGame(string gameName, string fileName, Stream stream)
    {
        string path = GetSaveGamePath(gameName, fileName);

        if (path == null)
        {
            LogSaveGamePathError(fileName);
            return false;
        }

        return Write(path, stream);
    }

    #region File Manipulation

    static bool TryGetDirectoryFileNames(string directory, string searchPattern, out string[] filePaths)
    {
        filePaths = null;
        try
        {
            if (!Directory.Exists(directory))
            {
                filePaths = new string[] { };
                return true;
            }

            // Directory.GetFiles applies searchPattern and returns full paths.
            filePaths = Directory.GetFiles(directory, searchPattern);
            return true;
        }
        catch (Exception)
        {
            LogError("Could not access directory {0}", directory);
        }

        return false;
    }

    /// <summary>
    /// Returns true only after the whole source has been copied and the using block has closed the
    /// file stream.
    /// </summary>
    static bool Write(string path, Stream stream)
    {
        try
        {
            FileStream fileStream;
            if (TryGetFileWriteStream(path, out fileStream))
            {
                using (fileStream)
                {
                    CopyStream(stream, fileStream);
                }
            }
            else
            {
                return false;
            }
        }
        catch (Exception)
        {
            LogError("Could not write file to path {0}", path);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Creates the file's parent folders first, because FileStream cannot create missing
    /// directories.
    /// </summary>
    static bool TryGetFileWriteStream(string path, out FileStream fileStream)
    {
        fileStream = null;

        if (!EnsureDirectoryExists(path))
        {
            return false;
        }

        try
        {
            fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
        }
        catch (Exception)
        {
            LogError("Could not create file stream to path {0}", path);
            return false;
        }

        return true;
    }

    #endregion

    #region Deletion

    /// <summary>
    /// &amp;= keeps deleting after a failure, so every matching file is attempted, and false means
    /// at least one delete failed.
    /// </summary>
    public static bool DeleteSaves(string gameName, string searchPattern)
    {
        string[] fileNames;
        if (!TryGetSaveGameNames(gameName, searchPattern, out fileNames))
        {
            return false;
        }

        bool result = true;
        foreach (string fileName in fileNames)
        {
            result &= DeleteSave(gameName, fileName);
        }
        return result;
    }

    public static bool DeleteSave(string gameName, string fileName)
    {
        string path = GetSaveGamePath(gameName, fileName);

        if (path == null)
        {
            LogSaveGamePathError(fileName);
            return false;
        }

        return DeleteFile(path);
    }

    public static bool DeleteConfig(string gameName, string fileName)
    {
        string path = GetConfigPath(gameName, fileName);

        if (path == null)
        {
            LogConfigPathError();
            return false;
        }

        return DeleteFile(path);
    }

    /// <summary>
    /// A file that does not exist returns false without logging, so deleting an absent save or
    /// config counts as a failure.
    /// </summary>
    static bool DeleteFile(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                File.Delete(path);
                return true;
            }
        }
        catch (Exception)
        {
            LogError("Could not delete file {0}", path);
        }

        return false;
    }

    #endregion

    static void CopyStream(Stream source, Stream destination)
    {
        // Copies in 32 KB chunks until Read returns 0, writing only the bytes actually read on
        // each pass.
        byte[] buffer = new byte[32768];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            destination.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// Takes a file path, not a folder. It strips the file name and creates the containing folder
    /// along with any missing parent folders.
    /// </summary>
    static bool EnsureDirectoryExists(string path)
    {
        string directory = path;
        try
        {
            directory = Path.GetDirectoryName(directory);
            DirectoryInfo directoryInfo = new DirectoryInfo(directory);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
        }
        catch (Exception)
        {
            LogError("Could not create directory {0}", directory);
            return false;
        }

        return true;
    }


    static string GetSaveGamePath(string gameName, string fileName)
    {
        string savesPath = GetSaveGamesPath(gameName);

        // A null or empty saves folder makes every save operation log a path error and fail.
        if (string.IsNullOrEmpty(savesPath))
        {
            return null;
        }

        return CombinePaths(savesPath, fileName);
    }

    static string GetSaveGamesPath(string gameName)
    {
        // If MyDocuments resolves to an empty string, no path is produced and callers fail.
        string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        if (string.IsNullOrEmpty(documents))
        {
            return null;
        }

        return CombinePaths(documents, GAME_FOLDER, gameName, SAVE_FOLDER);
    }

    static string GetConfigPath(string gameName, string fileName)
    {
        string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        if (String.IsNullOrEmpty(documents))
        {
            return null;
        }

        return CombinePaths(documents, GAME_FOLDER, gameName, fileName);
    }

    /// <summary>
    /// Folds Path.Combine over all parts, so (docs, My Games, Chess, Saves) becomes docs/My
    /// Games/Chess/Saves with the platform's separator. No parts gives an empty string.
    /// </summary>
    static string CombinePaths(params string[] paths)
    {
        if (paths.Length < 1)
        {
            return String.Empty;
        }

        string path = paths[0];
        for (int i = 1; i < paths.Length; i++)
        {
            path = Path.Combine(path, paths[i]);
        }

        return path;
    }

    static void LogConfigPathError()
    {
        LogPathError("config");
    }

    static void LogSaveGamePathError(string fileName)
    {
        LogPathError(string.Format("save game: \"{0}\"", fileName));
    }

    static void LogPathError(string destination)
    {
        LogError("Could not retrieve {0} path", destination);
    }

    static void LogError(string format, params object[] args)
    {
        UnityEngine.Debug.LogError("[FileUtility] " + string.Format(format, args));
    }
}
