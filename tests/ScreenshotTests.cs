/*
 * Loads level 0 1, presses F9 and reads the first screenshot from Documents/My
 * Games/GAME_NAME/Screenshots under the run's home folder. It checks the PNG signature and the
 * size in the image header, and that exactly one file was written.
 */
using System.IO;
using Xunit;

public class ScreenshotTests
{
    [Fact]
    public void F9InALevelWritesAPngOfTheScreenshotsSize()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("level 0 1", "wait 200", "key F9", "wait 5");
        var folder = Path.Combine(run.Home, "Documents", "My Games", PersistenceManager.GAME_NAME, "Screenshots");
        var png = File.ReadAllBytes(Path.Combine(folder, "000.png"));
        // These are the eight signature bytes that begin every PNG file.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[..8]);
        // Bytes 16 to 23 are the IHDR width and then the height, each as four big-endian bytes.
        Assert.Equal(new byte[] { 0, 0, 7, 128, 0, 0, 4, 56 }, png[16..24]);
        Assert.Single(Directory.GetFiles(folder));
    }
}
