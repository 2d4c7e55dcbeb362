/*
 * Runs the platform's GameData store through save, list, load, delete and autosave, once for the
 * file store on Linux and once for the PlayerPrefs store on Android. The saved collections differ
 * only in how many levels are complete, so each load is identified by that count. The backup
 * identifier for each platform is passed in with the platform.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class SaveGameTests
{
    /// <summary>
    /// Builds one world of three levels with the first `completed` marked complete, so 0 to 3 are
    /// valid counts.
    /// </summary>
    static LevelCollection Collection(int completed)
    {
        var levels = Enumerable.Range(0, 3).Select(i => new Level(0, i, "L" + i)).ToArray();
        for (int i = 0; i < completed; i++) levels[i].State = Level.LevelState.Complete;
        return new LevelCollection { Worlds = new[] { new World(0, "World") { Levels = levels } } };
    }

    static int Completed(LevelCollection c) { return c.GetLevels().Count(l => l.IsComplete); }

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer, typeof(FileSystemGameData<LevelCollection>), "auto(default_user).sav.bak")]
    [InlineData(RuntimePlatform.Android, typeof(PlayerPrefsGameData<LevelCollection>), "Autosave [backup] (default_user)")]
    public void SavesAreWrittenListedLoadedAndDeleted(RuntimePlatform platform, Type kind, string backup)
    {
        using var run = new GameRun();
        Application.platform = platform;
        run.Start();
        var data = PersistenceManager.GameData;
        Assert.IsType(kind, data);

        Assert.True(data.Save("anna", "first", Collection(1)));
        // This keeps the two saves of the same user apart in time before GetLatestSave is asked
        // for the newer one.
        Thread.Sleep(20);
        Assert.True(data.Save("anna", "second", Collection(2)));
        Assert.True(data.Save("ben", "other", Collection(3)));
        var headers = data.GetHeaders("anna");
        // Headers are listed per user, so the other user's save is missing. The names are sorted
        // because no order is assumed.
        Assert.Equal(new[] { "first", "second" }, headers.Select(h => h.Name).OrderBy(n => n));
        LevelCollection loaded;
        Assert.True(data.TryLoad(headers.Single(h => h.Name == "first"), out loaded));
        Assert.Equal(1, Completed(loaded));
        Assert.Equal(2, Completed(data.GetLatestSave("anna")));

        Assert.True(data.Delete(headers.Single(h => h.Name == "first")));
        Assert.Equal(new[] { "second" }, data.GetHeaders("anna").Select(h => h.Name));
        // DeleteAll clears one user only, so the other user's save still loads below.
        Assert.True(data.DeleteAll("anna"));
        Assert.Empty(data.GetHeaders("anna"));
        Assert.True(data.TryLoad(data.GetHeaders("ben").Single(), out loaded));
        Assert.Equal(3, Completed(loaded));

        Assert.True(data.AutoSave(Collection(1)));
        Assert.True(data.AutoSave(Collection(2)));
        // The second autosave replaces the first one.
        Assert.True(data.TryLoadAutoSave(out loaded));
        Assert.Equal(2, Completed(loaded));
        var backupHeader = new SaveGameHeader { Identifier = backup };
        // The earlier autosave, with one level complete, is still kept under the backup
        // identifier.
        Assert.True(data.Exists(backupHeader));
        Assert.True(data.TryLoad(backupHeader, out loaded));
        Assert.Equal(1, Completed(loaded));
    }
}
