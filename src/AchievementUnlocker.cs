/*
 * Watches gameplay conditions for individual achievements and asks AchievementManager.Instance to
 * activate them or advance their progress. OnLevelWasLoaded resets per-level flags and counters,
 * updates the speedrun and retry bookkeeping from the previous and current Level, and subscribes
 * the fall handler to SleepwalkerState.StateChanged. Update polls the time-based checks every
 * frame. Much of the state is static, so the public static methods can change it without an
 * instance, and it outlives any one component.
 */
using UnityEngine;
using System;

public class AchievementUnlocker : MonoBehaviour
{
    #region Achievement TestCase

    private EventHandler<SleepwalkerStateChangedEventArgs> handler;

    private void Start()
    {
        // The delegate is built once and kept so that the exact same instance can later be removed
        // and re-added. OnLevelWasLoaded and OnDestroy only touch the event when this is non-null.
        handler = new EventHandler<SleepwalkerStateChangedEventArgs>(SleepwalkerStateChanged);
    }

    private void OnLevelWasLoaded(int level)
    {
        //get current level, and check which it is
        isLevel = SceneManager.Instance.CurrentLevel != null;

        // When no level is current, the speedrun and retry bookkeeping is skipped, but the
        // per-level resets further down still run.
        if (isLevel)
        {
            //speedrun achievement
            if (SceneManager.Instance.CurrentLevel.WorldID == 0 && SceneManager.Instance.CurrentLevel.ID == 0)
            {
                //enabled speedrun achievement
                Log.Debug("Speedrun enabled");
                // Loading world 0, level 0 arms the speedrun and restarts its timer.
                // realtimeSinceStartup ignores Time.timeScale, so CheckSpeedrun measures
                // wall-clock seconds.
                unlockSpeedrun = true;
                speedrunStartTime = Time.realtimeSinceStartup;
            }

            //check if we have retried the level
            if (previousLevel == null)
            {
                // The first level seen becomes its own predecessor, so it is treated as a repeat
                // and does not disable the speedrun.
                previousLevel = SceneManager.Instance.CurrentLevel;
            }
            // Reloading the same level counts as a retry and keeps retryAmount. Any other level
            // resets the count, so IncreaseRetryAmount needs 5 retries of one level in a row.
            bool currentLevelIsPreviousLevel = previousLevel == SceneManager.Instance.CurrentLevel;
            if (!currentLevelIsPreviousLevel)
            {
                retryAmount = 0;
            }

            //get current level, and check if it's next to previous level to make sure we didn't go back to main menu
            bool levelProgressed = SceneManager.Instance.CurrentLevel.WorldID == 0 && SceneManager.Instance.CurrentLevel.ID == 0;

            // When the previous ID is 14, only world 0 → world 1, level 0 counts as progress, and
            // the same-world check below is not tried. Otherwise the level must be the next ID in
            // the same world, e.g. (0,3) → (0,4) progresses, while (0,3) → (0,6) neither
            // progresses nor repeats.
            if (previousLevel.ID == 14)
            {
                if (previousLevel.WorldID == 0 && SceneManager.Instance.CurrentLevel.WorldID == 1 && SceneManager.Instance.CurrentLevel.ID == 0)
                {
                    levelProgressed = true;
                }
            }
            else if (previousLevel.WorldID == SceneManager.Instance.CurrentLevel.WorldID && previousLevel.ID + 1 == SceneManager.Instance.CurrentLevel.ID)
            {
                levelProgressed = true;
            }

            //we didn't progress, and we did not start over the level, disable speedrun
            if (!levelProgressed && !currentLevelIsPreviousLevel)
            {
                //disable speedrun achievement
                Log.Debug("Speedrun disabled");
                // Once cleared, the speedrun stays off until world 0, level 0 is loaded again.
                unlockSpeedrun = false;
            }

            //update previous
            previousLevel = SceneManager.Instance.CurrentLevel;
        }

        //(re)set for apple achievement
        unlockConservingYourResources = true;

        //(re)set for smart guy achievement
        smartGuyAchievement = true;

        // Clearing the apple lets the next UpdateConservingYourResourcesApple call record a fresh
        // first apple for this level.
        conservingYourResourcesApple = null;

        // The fall count is per level load, so GroundhogNight needs 10 falls without a reload in
        // between.
        fallsToDeath = 0;

        // Time.timeSinceLevelLoad restarts with each load, so zero makes CheckElitist test again
        // on the first Update.
        timeToCheckForElitist = 0;

        if (handler != null)
        {
            // Removing before adding keeps one subscription for this handler across repeated level
            // loads.
            SleepwalkerState.StateChanged -= handler;
            SleepwalkerState.StateChanged += handler;
        }
    }

    Level previousLevel = null;
    private bool grownAttachedTriggered = false;

    /// <summary>
    /// Static, so the count survives reloads of the same level. It is cleared only when a different
    /// level loads.
    /// </summary>
    private static System.UInt16 retryAmount = 0;

    private static System.Single lastFastforwardTime = 0;
    private static System.Single fastforwardBuffer = 0;
    /// <summary>
    /// IncreaseFastforwardAmount divides the fast-forward duration by this to get a percentage of
    /// TheButtonIsStuck.
    /// </summary>
    private static System.UInt32 neededFastforwardTimeForAchievement = 300; //5 mins

    private static System.UInt32 neededSecondsForGrownAttachedAchievement = 600;

    /// <summary>
    /// Minimum gap between fast-forward start times before the accumulated progress is sent.
    /// </summary>
    private static System.UInt32 secondsbetweenUpdates = 5;

    private static System.Boolean unlockSpeedrun = false;
    private static System.Single speedrunStartTime = 0;
    private static System.UInt32 speedrunTimelimit = 2700; //45mins

    /// <summary>
    /// Bit set built by ORing ADogAWhaleAchievementType values. It reaching 15 triggers ADogAWhale.
    /// </summary>
    private static System.Int32 aDogAWhaleProgress;

    private ushort fallsToDeath = 0;

    private static System.Single timeToCheckForElitist = 0;
    private static System.Boolean elitistTriggered = false;
    private static System.UInt32 secondsBetweenElitistCheck = 5; //in seconds

    private static UnityEngine.GameObject conservingYourResourcesApple;

    private static System.Boolean unlockConservingYourResources = true;

    private static System.Boolean smartGuyAchievement = true;

    #endregion Achievement TestCase

    private System.Boolean isLevel = false;

    void Update()
    {
        CheckGrownAttached();

        CheckElitist();
    }

    private void OnDestroy()
    {
        if (handler != null)
        {
            SleepwalkerState.StateChanged -= handler;
        }
    }

    /// <summary>
    /// Clears the one-shot flags, the ADogAWhale bits and buffered fast-forward progress, so those
    /// achievements can fire again. The retry and fall counters are not touched here.
    /// </summary>
    public void ResetAchievementProgress()
    {
        grownAttachedTriggered = false;
        unlockSpeedrun = false;
        aDogAWhaleProgress = 0;
        elitistTriggered = false;
        fastforwardBuffer = 0;
    }

    private void SleepwalkerStateChanged(object sender, SleepwalkerStateChangedEventArgs e)
    {
        if (e.CurrentState == SleepwalkerState.State.FallingToDeath)
        {
            fallsToDeath++;

            // The exact-equality test fires once per level load, because later falls move past 10
            // without firing again.
            if (fallsToDeath == 10)
            {
                AchievementManager.Instance.ActivateAchievement(AchievementType.GroundhogNight);
            }
        }
    }

    public static void IncreaseRetryAmount()
    {
        retryAmount++;
        // Fires only on the fifth consecutive retry. Further retries keep counting but do not fire
        // again.
        if (retryAmount == 5)
        {
            AchievementManager.Instance.ActivateAchievement(AchievementType.IfAtFirstYouDontSucceed);
        }
    }

    public static void IncreaseFastforwardAmount(System.Single startTime)
    {
        System.Single ffTime = Time.realtimeSinceStartup - startTime;
        // Example: a fast-forward started 30 s ago gives 30 / 300 × 100 = 10 percent.
        System.Single relativeAmount = ffTime / neededFastforwardTimeForAchievement * 100;
        
        // Sends progress only if this fast-forward started more than 5 s after the last reported
        // one, adding anything buffered since. Otherwise the amount is held back, e.g. a report at
        // start 100, a call at 103 that is buffered, and a call at 110 that sends both.
        if (startTime - lastFastforwardTime > secondsbetweenUpdates)
        {
            AchievementManager.Instance.IncreaseAchievementProgress(AchievementType.TheButtonIsStuck, relativeAmount + fastforwardBuffer);
            fastforwardBuffer = 0;
            lastFastforwardTime = startTime;
        }
        else
        {
            fastforwardBuffer += relativeAmount;
        }
    }

    private void CheckElitist()
    {
        // This flag is set only by a successful activation callback, so a failed grant keeps the
        // check running.
        if (elitistTriggered)
        {
            return;
        }

        // The clock is checked at most once every secondsBetweenElitistCheck seconds of level
        // time, not on every frame.
        if (Time.timeSinceLevelLoad > timeToCheckForElitist)
        {
            // Compares the device's local clock against a fixed hour and minute.
            if (DateTime.Now.Hour == 13 && DateTime.Now.Minute == 37)
            {
                AchievementManager.Instance.ActivateAchievement(AchievementType.Elitist, GetSetAchievementActivatedCallback(AchievementType.Elitist));
            }

            timeToCheckForElitist = Time.timeSinceLevelLoad + secondsBetweenElitistCheck;
        }
    }

    /// <summary>
    /// Only Elitist results are acted on, and only a success marks it as triggered. Results for
    /// other types are ignored.
    /// </summary>
    private static Action<bool> GetSetAchievementActivatedCallback(AchievementType achievement)
    {
        return (success) =>
        {

            if (achievement == AchievementType.Elitist)
            {

                if (success)
                {
                    elitistTriggered = true;
                }

                Log.Debug("Received achievement callback for achievement '" + achievement + "'. Success = " + success);
            }
        };
    }

    private void CheckGrownAttached()
    {
        // Needs more than 600 s in one level load. The flag is set before activation, so it fires
        // once per component until ResetAchievementProgress, whatever the grant result.
        if (isLevel && !grownAttachedTriggered && Time.timeSinceLevelLoad > neededSecondsForGrownAttachedAchievement)
        {
            grownAttachedTriggered = true;
            AchievementManager.Instance.ActivateAchievement(AchievementType.GrownAttached);
        }
    }

    public static void CheckSpeedrun()
    {
        if (unlockSpeedrun)
        {
            // Wall-clock seconds since world 0, level 0 was last loaded, compared against the 2700
            // s limit.
            float time = (Time.realtimeSinceStartup - speedrunStartTime);
            if (time < speedrunTimelimit)
            {
                Log.Debug("Unlocked achievement with runtime of " + time);
                AchievementManager.Instance.ActivateAchievement(AchievementType.Speedrunner);
            }
        }

    }

    public static void UpdateADogAWhaleAchievement(ADogAWhaleAchievementType type)
    {
        // Skips once all four low bits are set. Repeating a value already present leaves the total
        // unchanged, e.g. values 1, 2, 4 and 8 reach 15 in any order.
        if(aDogAWhaleProgress != 15)
        {
            aDogAWhaleProgress |= (int)type;

            if(aDogAWhaleProgress == 15)
            {
                AchievementManager.Instance.ActivateAchievement(AchievementType.ADogAWhale);
            }
        }
    }

    public static void UpdateConservingYourResourcesApple(GameObject apple)
    {
        // The first apple reported after a level load becomes the reference. Any different
        // GameObject clears the achievement for that level.
        if (conservingYourResourcesApple == null)
        {
            conservingYourResourcesApple = apple;
        }
        else
        {
            if (conservingYourResourcesApple != apple)
            {
                unlockConservingYourResources = false;
            }
        }
    }

    public static void CheckConservingYourResourcesAchievement()
    {
        // Grants only at world 0, level 7, with CurrentLevel non-null, and only if one apple at
        // most was used since the load.
        if (SceneManager.Instance.CurrentLevel.WorldID == 0 && SceneManager.Instance.CurrentLevel.ID == 7 && unlockConservingYourResources)
        {
            AchievementManager.Instance.ActivateAchievement(AchievementType.ConservingYourResources);
        }
    }

    public static void DisableSmartGuyAchievement()
    {
        smartGuyAchievement = false;
    }

    public static void CheckSmartGuyAchievement()
    {
        // Grants at world 1, level 7 unless DisableSmartGuyAchievement ran after the last level
        // load, which sets the flag back to true.
        if(SceneManager.Instance.CurrentLevel.WorldID == 1 && SceneManager.Instance.CurrentLevel.ID == 7 && smartGuyAchievement)
        {
            AchievementManager.Instance.ActivateAchievement(AchievementType.SmartGuyHuh);
        }
    }
}
