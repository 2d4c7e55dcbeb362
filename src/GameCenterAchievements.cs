/*
 * Implements IAchievementPlatform on Unity's Social API. ConnectUser authenticates the local user.
 * On success, LoadAchievements fills a per-type progress cache, and only when that response
 * arrives does connected become true, which gates granting, incrementing, setting and showing the
 * UI. Grants and increments both go through SetAchievementProgress, which clamps to 0–100, updates
 * the cached entry, reports to Social.ReportProgress and passes the result to an optional
 * callback.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterAchievements : IAchievementPlatform
{
    #region Private Members

    private const float MAX_PROGRESS = 100.0f;
    private AchievementProgress[] achievementProgresses;
    private bool connected;

    #endregion Private Members

    #region Core Methods

    public GameCenterAchievements()
    {
        // One slot per enum value, indexed by its integer value. Slots stay null until loaded from
        // the platform or first incremented.
        achievementProgresses = new AchievementProgress[Enum.GetValues(typeof(AchievementType)).Length];

        //connection status
        connected = false;
    }

    public void Initialize()
    {
        LogMessage("Initialize");
    }

    public void ConnectUser()
    {
        Social.localUser.Authenticate(ConnectUserCallback);
    }

    private void ConnectUserCallback(bool success)
    {
        if (success)
        {
            ILocalUser user = Social.localUser;

            LogMessage("Authentication successful");
            LogMessage("Username: {0}\nUser ID: {1}\nIsUnderage: {2}", user.userName, user.id, user.underage);

            // Achievements are requested only when a social platform is active. Otherwise
            // connected stays false.
            if (Social.Active != null)
            {
                LoadAchievements();
            }
        }
        else
        {
            LogMessage("Authentication failed");
        }
    }

    private void LoadAchievements()
    {
        LogMessage("Requesting achievements");
        Social.LoadAchievements(LoadAchievementsCallback);
    }

    private void LoadAchievementsCallback(IAchievement[] achievements)
    {
        LogMessage("Received achievement response");

        foreach (IAchievement achievement in achievements)
        {
            // The platform's string id is converted back to an AchievementType, and
            // percentCompleted is narrowed from double to float.
            AchievementProgress progress = new AchievementProgress(achievement.id, (float)achievement.percentCompleted);
            AddAchievementProgress(progress.AchievementType, progress);
        }

        // connected becomes true only here, so every call made before the load response fails,
        // with callback(false) where a callback exists.
        connected = true;
    }



    public void GrantAchievement(AchievementType achievement, System.Action<bool> callback = null)
    {
        // The callback is invoked immediately with false, so callers get a result even when
        // nothing is reported.
        if (!connected || !achievement.IsValid())
        {
            LogMessage("Unable to grant achievement {0}", achievement);

            if (callback != null)
            {
                callback(false);
            }

            return;
        }

        LogMessage("Activating achievement: {0} ({1})", achievement, achievement.ToIdentifier());
        SetAchievementProgress(achievement, MAX_PROGRESS, callback);
    }

    public void IncrementAchievementProgress(AchievementType achievement, float amount)
    {
        // Zero or negative amounts are rejected, and no callback exists on this path.
        if (!connected || amount <= 0.0f || !achievement.IsValid())
        {
            LogMessage("Unable to increase achievement {0} by {1}", achievement, amount);

            return;
        }

        AchievementProgress progress;

        // A missing cache entry is created at 0, so the first increment starts from zero. For
        // example, 40 + 25 sends 65, and 90 + 25 is clamped to 100 inside SetAchievementProgress.
        if (!TryGetAchievementProgress(achievement, out progress))
        {
            progress = new AchievementProgress(achievement);
            AddAchievementProgress(progress.AchievementType, progress);
        }

        float newProgress = progress.Progress + amount;
        SetAchievementProgress(achievement, newProgress);
    }

    void AddAchievementProgress(AchievementType achievement, AchievementProgress progress)
    {
        AddAchievementProgress((int)achievement, progress);
    }

    void AddAchievementProgress(int index, AchievementProgress progress)
    {
        achievementProgresses[index] = progress;
    }

    bool TryGetAchievementProgress(AchievementType achievement, out AchievementProgress progress)
    {
        return TryGetAchievementProgress((int)achievement, out progress);
    }

    /// <summary>
    /// No bounds check here, so callers must pass an index that IsValid accepts.
    /// </summary>
    bool TryGetAchievementProgress(int index, out AchievementProgress progress)
    {
        progress = null;

        if (achievementProgresses[index] != null)
        {
            progress = achievementProgresses[index];

            return true;
        }

        return false;
    }

    public void SetAchievementProgress(AchievementType achievement, float progress, Action<bool> callback = null)
    {
        if (!connected || !achievement.IsValid())
        {
            if (callback != null)
            {
                callback(false);
            }

            return;
        }

        // Example: 130 becomes 100 and -5 becomes 0, and that clamped value is both cached and
        // reported.
        progress = Mathf.Clamp(progress, 0.0f, MAX_PROGRESS);
        string achievementIdentifier = achievement.ToIdentifier();
        LogMessage("Updating achievement {0} ({1}) progress set to {2}", achievement, achievementIdentifier, progress);

        AchievementProgress previousProgress;

        // The local cache is updated before the report and whatever its outcome. A missing entry,
        // e.g. a grant before any load or increment, is only logged.
        if (TryGetAchievementProgress(achievement, out previousProgress))
        {
            previousProgress.Progress = progress;
        }
        else
        {
            LogMessage("Failed to set local achievement progress.");
        }

        Social.ReportProgress(achievementIdentifier, progress, GetSetAchievementProgressCallback(achievement, progress, callback));
    }

    /// <summary>
    /// The closure captures the type, the clamped progress and the caller's callback, logs the
    /// result and then forwards success unchanged.
    /// </summary>
    private Action<bool> GetSetAchievementProgressCallback(AchievementType achievement, float progress, Action<bool> callback)
    {
        return (success) =>
        {
            if (success)
            {
                LogMessage("Successfully set progress for {0} ({1}) to {2}", achievement, achievement.ToIdentifier(), progress);
            }
            else
            {
                LogMessage("Failed attempting to set progress for {0} ({1}) to {2}", achievement, achievement.ToIdentifier(), progress);
            }

            if (callback != null)
            {
                callback(success);
            }
        };
    }

    public void ShowAchievementsUI()
    {
        if (!connected)
        {
            return;
        }
        Social.ShowAchievementsUI();
    }

    public bool IsConnected()
    {
        return connected;
    }

    /// <summary>
    /// Arguments go through string.Format, so format strings with brace placeholders must match the
    /// number of arguments.
    /// </summary>
    private static void LogMessage(string format, params object[] args)
    {
        Log.Debug("[Game Center]" + string.Format(format, args));
    }

    #endregion Core Methods
}
