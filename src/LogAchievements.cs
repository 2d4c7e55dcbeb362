using System;
using UnityEngine;

public class LogAchievements: IAchievementPlatform {

    /// <summary>
    /// Shown in the log in place of the identifier when AchievementUtility.ToIdentifier returns
    /// null.
    /// </summary>
    const string NO_IDENTIFIER = "NO IDENTIFIER";

    public LogAchievements() {
    }

    public void Initialize() {
        LogMessage("Initialize");
    }

    public void ConnectUser() {
        LogMessage("Connect User");
    }

    /// <summary>
    /// Unlike the Play Games version, this does not check AchievementUtility.IsValid, so any
    /// achievement value is reported as granted.
    /// </summary>
    public void GrantAchievement(AchievementType achievement, Action<bool> 
                                  callback = null) {
        string identifier = AchievementUtility.ToIdentifier(achievement) 
            ?? NO_IDENTIFIER;
        if (callback != null) {
            callback(true);
        }

        LogMessage("Grant achievement: {0} ({1})", achievement, identifier);
    }

    /// <summary>
    /// Only logs the amount. No clamping or step conversion is done, and nothing is tracked.
    /// </summary>
    public void IncrementAchievementProgress(AchievementType achievement, 
                                             float amount) {
        string identifier = AchievementUtility.ToIdentifier(achievement)
            ?? NO_IDENTIFIER;
        LogMessage(
            "Increase Achievement Progress for {0} ({1}) by {2}", 
            achievement,
            identifier,
            amount);
    }

    public void SetAchievementProgress(AchievementType achievement, 
                                       float progress, 
                                       Action<bool> callback = null) {
        string identifier = AchievementUtility.ToIdentifier(achievement)
            ?? NO_IDENTIFIER;
        // Reports success for any progress value, including values outside 0 to 100.
        if (callback != null) {
            callback(true);
        }

        LogMessage(
            "Set Achievement Progress for {0} ({1}) by {2}", 
            achievement,
            identifier,
            progress);
    }
    public void ShowAchievementsUI() {
        Log.Debug("Show Achievements UI");
    }

    public bool IsConnected() {
        Log.Debug("Check Achievements Connection");
        // Always true, so callers never see a disconnected state with this platform.
        return true;
    }

    static void LogMessage(string format, params object[] args) {
        Log.Debug("[Log Achievements] " + String.Format(format, args));
    }
}
