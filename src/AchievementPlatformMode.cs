/// <summary>
/// Lists the achievement back ends, with None as the zero default.
/// </summary>
public enum AchievementPlatformMode
{
    None,
    GooglePlay,
    GameCenter,
    Logger
}
