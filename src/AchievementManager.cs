using UnityEngine;
using System;

public class AchievementManager : MonoBehaviour
{
	static AchievementManager instance = null;

	IAchievementPlatform platform = null;

    public AchievementPlatformMode AchievementPlatform { get; private set; }

    public static AchievementManager Instance
    {
        get { 
			EnsureExistence();
			return instance;
        }
    }

	static void EnsureExistence()
	{
		if (instance != null)
		{
			return;
		}

		AchievementManager a = FindObjectOfType<AchievementManager>();
		if (a == null)
		{
			GameObject newManager = new GameObject("AchievementManager", typeof(AchievementManager));
			a = newManager.GetComponent<AchievementManager>();
		}

		instance = a;
		a.Initialize();
	}

	void Start()
	{
		// If there is no instance, this one will become the instance
		if (instance == null)
		{
			instance = this;
			Initialize();
		}
		else if (instance != this)
		{
			Debug.LogWarning("Multiple Achievement Managers in scene.");
			Destroy(this);
		}
	}

    private bool CheckPlatform()
    {
        if (platform == null)
        {
            LogMessage("No Platform active!");
            return false;
        }

        return true;
    }

    private static void LogMessage(string format, params object[] args)
    {
        Log.Debug("[AchievementManager] " + string.Format(format, args));
    }

    public void ConnectUser()
    {
        if (CheckPlatform())
        {
            platform.ConnectUser();
        }
    }

    public void ActivateAchievement(AchievementType achievement, Action<bool> callback = null)
    {
        if (CheckPlatform())
        {
            platform.GrantAchievement(achievement, callback);
        }
    }

    public void IncreaseAchievementProgress(AchievementType achievement, float amount)
    {
        if (CheckPlatform())
        {
            platform.IncrementAchievementProgress(achievement, amount);
        }
    }

    public void SetAchievementProgress(AchievementType achievement, float progress)
    {
        if (CheckPlatform())
        {
            platform.SetAchievementProgress(achievement, progress);
        }
    }

    public void ShowAchievementsUI()
    {
        if (CheckPlatform())
        {
            platform.ShowAchievementsUI();
        }
    }

    public bool IsConnected()
    {
        if (CheckPlatform())
        {
            return platform.IsConnected();
        }

        return false;
    }

    private void Initialize()
    {
        platform = null;
        AchievementPlatform = AchievementPlatformMode.None;

#if UNITY_ANDROID && !AMAZON
        platform = new GooglePlayGameServicesAchievements();
        AchievementPlatform = AchievementPlatformMode.GooglePlay;
#elif UNITY_IOS || UNITY_TVOS
        platform = new GameCenterAchievements();
        AchievementPlatform = AchievementPlatformMode.GameCenter;
#else
        AchievementPlatform = AchievementPlatformMode.Logger;
#endif

        if (platform == null)
        {
            platform = new LogAchievements();
            AchievementPlatform = AchievementPlatformMode.Logger;
        }
        DontDestroyOnLoad(this);
        platform.Initialize();
    }
}
