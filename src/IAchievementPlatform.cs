/*
 * Contract for an achievement service: set up, connect a user, grant or advance achievements with
 * optional success callbacks, show its UI, and report connection.
 */
using System;

public interface IAchievementPlatform
{
    void Initialize();
    void ConnectUser();
    void GrantAchievement(AchievementType achievement, Action<bool> callback = null);
    void IncrementAchievementProgress(AchievementType achievement, float amount);
    void SetAchievementProgress(AchievementType achievement, float progress, Action<bool> callback = null);
    void ShowAchievementsUI();
    bool IsConnected();
}
