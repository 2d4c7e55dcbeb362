using UnityEngine;

public class XboxOneHeroStatAndPresenceManager : MonoBehaviour {
    public enum HeroStat {
        ApplesPlaced,
        DistanceSleepwalked,
        DreamsDreamt,
        TimesPortaled,
        WhaleTrainsEncountered,
    }

    public enum PresenceType {
        Dreaming,
        InMenu,
        WatchingCutscene,
        WatchingCredits,
    }

#if (UNITY_XBOXONE)
    private XSDK.UserHandle localUser;
    private XSDK.PresenceId dreamingPresenceId;
    private XSDK.PresenceId inMenuPresenceId;
    private XSDK.PresenceId watchingCutscenePresenceId;
    private XSDK.PresenceId watchingCreditsPresenceId;
#endif

    private const float SLEEPWALK_METERS_PER_SECOND = 0.74f;

    private static XboxOneHeroStatAndPresenceManager instance = null;
    public static XboxOneHeroStatAndPresenceManager Instance {
        get {
            EnsureExistence();
            return instance;
        }
    }

    static void EnsureExistence() {
        if (instance != null) {
            return;
        }

        XboxOneHeroStatAndPresenceManager manager
            = FindObjectOfType<XboxOneHeroStatAndPresenceManager>();

        if (manager == null) {
            GameObject gameObject = new GameObject(
                "XboxOneHeroStatAndPresenceManager", typeof(XboxOneHeroStatAndPresenceManager));
            manager = gameObject.GetComponent<XboxOneHeroStatAndPresenceManager>();
        }

        instance = manager;
        manager.Initialize();
    }

    void Start() {
        if (instance == null) {
            instance = this;
            Initialize();
        } else if (instance != this) {
            Debug.LogWarning("Multiple Hero Stat Managers in scene.");
            Destroy(this);
        }
    }

    private void Initialize() {
        DontDestroyOnLoad(this);

#if (UNITY_XBOXONE)
        localUser = XSDK.UserManager.Instance.GetLocalUser();

        dreamingPresenceId
            = XSDK.PresenceManager.Instance.RegisterPresence("Dreaming");
        inMenuPresenceId
            = XSDK.PresenceManager.Instance.RegisterPresence("InMenu");
        watchingCutscenePresenceId
            = XSDK.PresenceManager.Instance.RegisterPresence("WatchingCutscene");
        watchingCreditsPresenceId
            = XSDK.PresenceManager.Instance.RegisterPresence("WatchingEnding");
#endif
    }

    public void IncreaseStat(HeroStat heroStat) {
#if (UNITY_XBOXONE)

        switch (heroStat) {
            case HeroStat.ApplesPlaced:
                localUser.GetStats().IncrementNumber(
                    XboxOneTrophyUtility.ApplesPlaced);
                break;
            case HeroStat.DistanceSleepwalked:
                localUser.GetStats().IncrementNumber(
                    XboxOneTrophyUtility.DistanceSleepwalked,
                    SLEEPWALK_METERS_PER_SECOND);
                break;
            case HeroStat.DreamsDreamt:
                localUser.GetStats().IncrementNumber(
                    XboxOneTrophyUtility.DreamsDreamt);
                break;
            case HeroStat.TimesPortaled:
                localUser.GetStats().IncrementNumber(
                    XboxOneTrophyUtility.TimesPortaled);
                break;
            case HeroStat.WhaleTrainsEncountered:
                localUser.GetStats().IncrementNumber(
                    XboxOneTrophyUtility.WhaleTrainsEncountered);
                break;
        }
#endif
    }

    public void SetGameProgress(float progress) {
#if (UNITY_XBOXONE)
        localUser.GetAchievements().SetProgressPercentage(
            XboxOneTrophyUtility.CelebratorOfLife, progress);
#endif
    }

    public void SetPresenceString(PresenceType presenceType) {
#if (UNITY_XBOXONE)

        switch (presenceType) {
            case PresenceType.Dreaming:
                localUser.GetPresence().SetPresenceValue(dreamingPresenceId);
                break;
            case PresenceType.InMenu:
                localUser.GetPresence().SetPresenceValue(inMenuPresenceId);
                break;
            case PresenceType.WatchingCredits:
                localUser.GetPresence().SetPresenceValue(watchingCreditsPresenceId);
                break;
            case PresenceType.WatchingCutscene:
                localUser.GetPresence().SetPresenceValue(watchingCutscenePresenceId);
                break;
        }
#endif
    }
}
