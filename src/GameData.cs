/*
 * Provides a storage-independent save-game API for a game object of type T. Concrete stores supply
 * the abstract persistence members, while the shared overloads here build a SaveGameHeader and
 * funnel into SaveOverwrite or AutoSave. When no user, name or description is given, these
 * overloads fill in DEFAULT_USER, DEFAULT_GAME_NAME or an empty string. Loading and deleting go
 * through a header's identifier, and messages go to the Unity console tagged with the store's
 * Name.
 */
using System;

public abstract class GameData<T> where T : class
{
    public const string DEFAULT_USER = "default_user";
    public const string DEFAULT_GAME_NAME = "game";

    /// <summary>
    /// Stamped into the GameName of headers made by the user-based Save overloads; the header-based
    /// overloads keep the header's own GameName instead.
    /// </summary>
    protected string gameName;
    protected IDataFormatter formatter;

    public ISaveGameHeader CurrentHeader
    {
        get; 
        protected set;
    }

    public T CurrentGame
    {
        get;
        protected set;
    }

    public abstract string Name
    {
        get;
    }

    public abstract string Version
    {
        get;
    }

    public GameData(string gameName, IDataFormatter formatter)
    {
        this.gameName = gameName;
        this.formatter = formatter;
    }

    /// <summary>
    /// Every Save overload ends here with a complete header; the header-based overloads pass an
    /// existing identifier, so a store can replace that entry.
    /// </summary>
    protected abstract bool SaveOverwrite(SaveGameHeader header, T game);
    public abstract bool AutoSave(string user, string name, string description, T game);
    public abstract bool TryLoad(ISaveGameHeader header, out T value);
    public abstract bool DeleteAll(string user);
    public abstract bool Delete(ISaveGameHeader header);
    public abstract bool DeleteAutoSave(string user);
    public abstract bool Initialize();
    public abstract bool TryGetAutoSaveHeader(string user, out ISaveGameHeader header);
    public abstract bool TryLoadAutoSave(string user, out T value);
    public abstract ISaveGameHeader[] GetHeaders(string user);
    public abstract bool Exists(ISaveGameHeader header);

    public virtual bool DeleteAll()
    {
        return DeleteAll(DEFAULT_USER);
    }

    public virtual bool DeleteAutoSave()
    {
        return DeleteAutoSave(DEFAULT_USER);
    }

    public virtual bool TryGetAutoSaveHeader(out ISaveGameHeader header)
    {
        return TryGetAutoSaveHeader(DEFAULT_USER, out header);
    }

    public virtual bool TryLoadAutoSave(out T value)
    {
        return TryLoadAutoSave(DEFAULT_USER, out value);
    }

    public virtual ISaveGameHeader[] GetHeaders()
    {
        return GetHeaders(DEFAULT_USER);
    }

    /// <summary>
    /// The default identifier is a fresh GUID string; a store can override this to produce readable
    /// keys.
    /// </summary>
    protected virtual string CreateIdentifier()
    {
        return Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Keeps the identifier, game name and user from the given header but takes Version from this
    /// store. The six-argument SaveGameHeader constructor gives it a new TimeCreated of
    /// DateTime.Now, so an overwritten save becomes the newest for GetLatestHeader.
    /// </summary>
    public bool Save(ISaveGameHeader header, string name, string description, T game)
    {
        return SaveOverwrite(new SaveGameHeader(header.Identifier, name, header.GameName, header.User, Version, description), game);
    }

    public bool Save(ISaveGameHeader header, string name, T game)
    {
        return Save(header, name, header.Description, game);
    }

    public bool Save(ISaveGameHeader header, T game)
    {
        return Save(header, header.Name, game);
    }

    /// <summary>
    /// CreateIdentifier is called on every call, so repeated calls create separate saves instead of
    /// overwriting one.
    /// </summary>
    public bool Save(string user, string name, string description, T game)
    {
        return SaveOverwrite(new SaveGameHeader(CreateIdentifier(), name, gameName, user, Version, description), game);
    }

    public bool Save(string user, string name, T game)
    {
        return Save(user, name, string.Empty, game);
    }

    public virtual bool Save(string user, T game)
    {
        return Save(user, DEFAULT_GAME_NAME, game); 
    }

    /// <summary>
    /// Unlike Save(user, game), this passes an empty name rather than DEFAULT_GAME_NAME, and the
    /// description ends up empty too.
    /// </summary>
    public virtual bool Save(T game)
    {
        return Save(DEFAULT_USER, string.Empty, game);
    }

    public bool AutoSave(string user, string name, T game)
    {
        return AutoSave(user, name, string.Empty, game);
    }

    public bool AutoSave(string user, T game)
    {
        return AutoSave(user, DEFAULT_GAME_NAME, game);
    }

    public virtual bool AutoSave(T game)
    {
        return AutoSave(DEFAULT_USER, game);
    }

    /// <summary>
    /// Linear scan for the greatest TimeCreated; the strict comparison keeps the first of equal
    /// timestamps, and null is returned when the user has no headers.
    /// </summary>
    public ISaveGameHeader GetLatestHeader(string user)
    {
        DateTime latestHeaderTime = DateTime.MinValue;
        SaveGameHeader latestHeader = null;
        foreach (SaveGameHeader header in GetHeaders(user))
        {
            if (header.TimeCreated > latestHeaderTime)
            {
                latestHeaderTime = header.TimeCreated;
                latestHeader = header;
            }
        }
        return latestHeader;

    }

    /// <summary>
    /// Returns null only when no header exists; after a failed load it logs and returns whatever
    /// TryLoad left in its out value.
    /// </summary>
    public T GetLatestSave(string user)
    {
        ISaveGameHeader latestHeader = GetLatestHeader(user);
        if (latestHeader == null)
        {
            return null;
        }

        return Load(latestHeader);
    }

    T Load(ISaveGameHeader header)
    {
        T game = default(T);
        if (!TryLoad(header, out game))
        {
            LogLoadError(header.Identifier);
        }

        return game;
    }

    #region Console Logging

    protected void LogSaveHeadersError()
    {
        LogError("Could not save headers");
    }

    protected void LogSaveError()
    {
        LogError("Could not save game");
    }

    protected void LogLoadHeaderError()
    {
        LogError("Could not load header");
    }

    protected void LogLoadError(string name)
    {
        LogError("Could not load {0}", name);
    }

    protected void LogHeaderIdentifierMismatchWarning(string identifier, string mismatchedIdentifier)
    {
        LogWarning("Header identifier mismatch. Expected {0} got {1}", identifier, mismatchedIdentifier);
    }

    protected void LogVersionWarning(ISaveGameHeader header)
    {
        LogWarning("{0} has version {1}", header, header.Version);
    }

    /// <summary>
    /// Formats the message, then prefixes the store's Name; for example, LogLoadError("Save 003")
    /// on a PlayerPrefsGameData store prints [PlayerPrefsGameData] Could not load Save 003.
    /// </summary>
    protected void LogError(string format, params object[] args)
    {
        UnityEngine.Debug.LogError(string.Format("[{0}] {1}", Name, string.Format(format, args)));
    }

    protected void LogWarning(string format, params object[] args)
    {
        UnityEngine.Debug.LogWarning(string.Format("[{0}] {1}", Name, string.Format(format, args)));
    }

    #endregion
}
