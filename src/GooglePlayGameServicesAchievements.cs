/*
 * Implements the achievement platform on Google Play Games Services by going through Unity's
 * Social API. Initialize must run first: it activates the Play Games platform as Unity's active
 * social platform. ConnectUser then starts authentication, and only its asynchronous callback sets
 * the connected flag and caches the platform instance. Until that happens, every grant, progress
 * and UI call logs a message and does nothing; callers that passed a callback receive false.
 * Progress values are percentages from 0 to 100. Grants set progress to 100, and increments are
 * turned into whole steps on the cached platform instance.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayGameServicesAchievements : IAchievementPlatform {

    /// <summary>
    /// Percentage that counts as fully unlocked, and also the factor that turns increment amounts
    /// into steps.
    /// </summary>
    const float MAX_PROGRESS = 100f;
    /// <summary>
    /// Becomes true only after a successful authentication that finds Play Games as the active
    /// platform. Every public operation except Initialize and ConnectUser checks it first.
    /// </summary>
    bool connected;
    /// <summary>
    /// Set in the same place as connected. IncrementAchievement is called on it directly, so it
    /// must be non-null whenever connected is true.
    /// </summary>
    GooglePlayGames.PlayGamesPlatform playgamesPlatform;

    public GooglePlayGameServicesAchievements() {
        this.connected = false;
    }

    public void Initialize() {
        LogMessage("Initialize");

        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    public void ConnectUser() {
        Social.localUser.Authenticate(ConnectUserCallback);
    }

    void ConnectUserCallback(bool success) {
        if (success) {
            ILocalUser user = Social.localUser;
            LogMessage("Authentication successful");
            LogMessage(
                "Username: {0}\nUser ID: {1}\nIsUnderage: {2}",
                user.userName,
                user.id,
                user.underage);

            // If the active social platform is not Play Games, the cast yields null, and connected
            // stays false even though authentication succeeded.
            playgamesPlatform = (Social.Active as GooglePlayGames.PlayGamesPlatform);
            connected = (playgamesPlatform != null);

        } else {
            // connected is not reset here, so a failed retry leaves any earlier connected state in
            // place.
            LogMessage("Authentication failed");
        }
    }

    public void GrantAchievement(AchievementType achievement, Action<bool> 
                                  callback = null) {
        if (!(connected && AchievementUtility.IsValid(achievement))) {
            LogMessage("Unable to grant achievement {0}", achievement);
            if (callback != null) {
                callback(false);
            }
            return;
        }

        LogMessage("Activating achievement: {0} ({1})",
                  achievement,
                  AchievementUtility.ToIdentifier(achievement));

        // Granting reuses the progress path with 100%, so validation, logging and the caller's
        // callback all happen there.
        SetAchievementProgress(achievement, MAX_PROGRESS, callback);
    }

    public void IncrementAchievementProgress(AchievementType achievement, 
                                             float amount) {
        // Zero or negative amounts are rejected here. Unlike grant and set, this method takes no
        // caller callback, so rejections and server results only show up in the log.
        if (!(connected && amount > 0 
              && AchievementUtility.IsValid(achievement))) {
            LogMessage(
                "Unable to increase achievement {0} by {1}",
                achievement,
                amount);
            return;
        }
        
        amount = Mathf.Clamp(amount, 0, MAX_PROGRESS);
        // Example: an amount of 2.5 clamps to 2.5 and becomes 250 steps. A tiny amount such as
        // 0.004 becomes 0.4, which rounds to 0 steps, so no request is sent.
        int stepsToIncrease = ConvertProgress(amount);
        if (stepsToIncrease > 0) {

            playgamesPlatform.IncrementAchievement
                           (AchievementUtility.ToIdentifier(achievement), 
                            stepsToIncrease,
                            GetIncrementAchievementProgressCallback
                            (achievement, stepsToIncrease));
        }
    }

    /// <summary>
    /// Captures the achievement and step count so the log message for the asynchronous result can
    /// name them.
    /// </summary>
    static Action<bool> GetIncrementAchievementProgressCallback(
                                             AchievementType achievement, 
                                             int stepsToIncrease) {
        return delegate(bool success) {
            if (success) {
                LogMessage("Successfully increased {0} ({1}) by {2}",
                           achievement,
                           AchievementUtility.ToIdentifier(achievement),
                           stepsToIncrease);
            } else {
                LogMessage("Failed attempting to increase {0} ({1}) by {2}",
                           achievement,
                           AchievementUtility.ToIdentifier(achievement),
                           stepsToIncrease);
            }
        };
    }

    static int ConvertProgress(float progress) {
        // Scales by 100 and rounds to a whole step count, because Play Games increments take
        // integers. The maximum clamped amount of 100 gives 10000 steps.
        return Mathf.RoundToInt(progress * MAX_PROGRESS);
    }

    public void SetAchievementProgress(AchievementType achievement, 
                                       float progress, 
                                       Action<bool> callback = null) {
        if (!(connected && AchievementUtility.IsValid(achievement))) {
            LogMessage(
                "Unable to set progress for {0} to {1}", 
                achievement, 
                progress);
            if (callback != null) {
                callback(false);
            }
            return;
        }

        // Out-of-range values are clamped, not rejected. For example, 150 reports 100 (unlocked)
        // and -5 reports 0.
        progress = Mathf.Clamp(progress, 0, MAX_PROGRESS);
        string achievementIdentifier = AchievementUtility.ToIdentifier(achievement);

        LogMessage("Updating achievement {0} ({1}) progress set to {2}",
                    achievement,
                    achievementIdentifier,
                    progress);

        Social.ReportProgress(achievementIdentifier, 
                              progress,
                              GetSetAchievementProgressCallback(
                                  achievement,
                                  progress,
                                  callback));       
    }

    static Action<bool> GetSetAchievementProgressCallback(
                                             AchievementType achievement, 
                                             float progress,
                                             Action<bool> callback) {
        // Logs the outcome first, then passes the same success flag on to the caller's optional
        // callback.
        return delegate(bool success) {
            if (success) {
                LogMessage("Successfully set progress for {0} ({1}) to {2}",
                           achievement,
                           AchievementUtility.ToIdentifier(achievement),
                           progress);
            } else {
                LogMessage("Failed attempting to set progress for {0} ({1}) to {2}",
                           achievement,
                           AchievementUtility.ToIdentifier(achievement),
                           progress);
            }

            if (callback != null) {
                callback(success);
            }
        };
    }

    public void ShowAchievementsUI() {
        // When not connected, the call returns silently and no UI is shown.
        if (!connected) {
            return;
        }

        Social.ShowAchievementsUI();
    }

    public bool IsConnected() {
        return this.connected;
    }

    static void LogMessage(string format, params object[] args) {
        Log.Debug("[Google Play Game Services]" + String.Format(format, args));
    }
}
