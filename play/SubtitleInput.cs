// The host's input line for subtitles: nothing in the game calls SubtitleManager, so play calls it as a script would.
public partial class Host
{
    /// <summary>"top TEXT", "center TEXT" or "hide", then runs a frame.</summary>
    void Subtitle(string arg)
    {
        var words = arg.Split(new[] { ' ' }, 2);
        string text = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "top": SubtitleManager.ShowTopSubtitle(text); break;
            case "center": SubtitleManager.ShowCenterSubtitle(text); break;
            case "hide": SubtitleManager.HideSubtitles(); break;
            default: throw new System.FormatException();
        }
        Frame();
    }
}
