/*
 * Lazily creates the shared configuration and game data stores on first access and keeps them for
 * the rest of the run. Game data for LevelCollection is stored through PlayerPrefs on mobile
 * platforms and in the file system elsewhere, both using JSON formatting.
 */
using UnityEngine;

public static class PersistenceManager
{
    public const string GAME_NAME = "Sleepwalker";
    const string CONFIG_FILE = "config.ini";

    static Configuration configuration;
    static GameData<LevelCollection> gameData;

    public static Configuration Configuration
    {
        get
        {
            if (configuration == null)
            {
                // Built from the game name and config file name on the first read.
                configuration = new Configuration(GAME_NAME, CONFIG_FILE);
            }
            return configuration;
        }
    }

    public static GameData<LevelCollection> GameData
    {
        get
        {
            if (gameData == null)
            {
                gameData = CreateGameData();
                // Initialize runs once, straight after creation and before the store is returned.
                gameData.Initialize();
            }
            return gameData;
        }
    }

    static GameData<LevelCollection> CreateGameData()
    {
        if (Application.isMobilePlatform)
        {
            return new PlayerPrefsGameData<LevelCollection>(GAME_NAME, new JSONFormatter());
        }
        return new FileSystemGameData<LevelCollection>(GAME_NAME, new JSONFormatter());
    }
}
