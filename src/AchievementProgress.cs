/// <summary>
/// Holds one achievement's progress paired with its AchievementType, defaulting to 0. The string
/// constructor resolves an identifier through AchievementUtility.ToAchievementType, and
/// AchievementIdentifer maps the type back to its identifier on every read.
/// </summary>
public class AchievementProgress
{
    public AchievementProgress(AchievementType achievementIdentifer)
        : this(achievementIdentifer, 0f)
    { }

    public AchievementProgress(string achievementIdentifer, float progress)
        : this(AchievementUtility.ToAchievementType(achievementIdentifer), progress)
    { }

    public AchievementProgress(AchievementType achievementIdentifer, float progress)
    {
        Progress = progress;
        AchievementType = achievementIdentifer;
    }

    #region Public Members

    public float Progress { get; set; }
    public AchievementType AchievementType { get; set; }
    public string AchievementIdentifer { get { return AchievementType.ToIdentifier(); } }
    #endregion Public Members
}
