using UnityEngine;

/// <summary>
/// Preload the next level.
/// </summary>
public class LoadNextLevel : MonoBehaviour
{
    /// <summary>Indicates the current state of the loading operation.</summary>
    private enum LoadState
    {
        None,
        Loading,
        Delaying,
        Done
    }

    /// <summary>Maximum load time including delay time. On timeout, an error will be logged and
    ///       the loading screen closed to proceed with the current level.</summary>
    private const float FAIL_SAFE_TIMEOUT = 10.0f;

    /// <summary>Indicates progress to be assumed when timing out to make sure the progress bar
    ///       is full when switching to the next level.</summary>
    private const float FAIL_SAFE_PROGRESS_ASSUMPTION = 0.975f;

    /// <summary>Timeout for waiting for load operation to complete after an error occurred.</summary>
    private const float ERROR_TIMEOUT = 20.0f;

    /// <summary>
    /// Raw load progress that counts as complete. Adding 1 - 0.9 to the raw value maps 0.9 to a
    /// full bar.
    /// </summary>
    private const float PROGRESS_DONE = 0.9f;

    /// <summary>The delay in seconds to prevent level transitions from happening too early.
    ///       This gives the progress bar a chance to reach 100% without showing a fake progress.</summary>
    public float delayForSeconds = 0.5f;

    /// <summary>State indicating whether the level is loading, loaded or about to be activated.</summary>
    private LoadState state;

    /// <summary>Timeout to wait until the level should be activated, if the global game timer when
    ///       this applies.</summary>
    private float timeout;

    /// <summary>Asynchronous operation object corresponding to the current level load.</summary>
    private AsyncOperation loadOperation;

    /// <summary>Progress bar to show the actual or simulated progress, if it exists.</summary>
    private ProgressBar progressBar;

    /// <summary>Indicates whether the cursor was visible before the loading screen took control.</summary>
    private bool showCursor;

    /// <summary>
    /// Invoked when the script instance is being loaded.
    /// </summary>
    private void Start()
    {
        // Remembered so OnDestroy can restore the cursor; it is re-shown only if it was visible
        // before this screen hid it.
        showCursor = Cursor.visible;
        Cursor.visible = false;

        state = LoadState.Loading;
        timeout = GetTime() + FAIL_SAFE_TIMEOUT;

        // LoadNextLevel must run before LoadOperation is read. The operation may be null, and
        // UpdateProgress handles that case.
        SceneManager.Instance.LoadNextLevel();
        loadOperation = SceneManager.Instance.LoadOperation;
        progressBar = GetComponent<ProgressBar>();
    }

    /// <summary>
    /// Determines whether the configured timeout is over.
    /// </summary>
    private bool IsTimedOut()
    {
        return GetTime() >= timeout;
    }

    /// <summary>
    /// Makes the game engine update the progress and check the load state.
    /// </summary>
    private void Update()
    {
        switch (state)
        {
            case LoadState.Loading:

                UpdateProgress();
                break;

            case LoadState.Delaying:

                if (IsTimedOut())
                {
                    if (loadOperation != null)
                    {
                        loadOperation.allowSceneActivation = true;
                    }

                    // After activation is allowed, this object is expected to be gone within
                    // ERROR_TIMEOUT. If it still exists then, the Done branch treats the load as
                    // stuck.
                    timeout = GetTime() + ERROR_TIMEOUT;
                    state = LoadState.Done;
                }

                break;

            case LoadState.Done:

                if (IsTimedOut())
                {
                    // If the activation flag was reset to false, this retries once more with a
                    // fresh ERROR_TIMEOUT window. Otherwise the load counts as failed and the
                    // application quits.
                    if (loadOperation != null && !loadOperation.allowSceneActivation)
                    {
                        Debug.LogError(string.Format("Scene activation for {0} failed.", GetTarget()));
                        loadOperation.allowSceneActivation = true;
                        timeout = GetTime() + ERROR_TIMEOUT;
                    }
                    else
                    {
                        Debug.LogError(string.Format("Loading {0} failed.", GetTarget()));
                        Application.Quit();
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Gets the descriptive name of the currently configured target.
    /// </summary>
    private static string GetTarget()
    {
        // Prefers the scene name, then the level, then a fixed text, so the error log always names
        // something.
        return SceneManager.Instance.TargetScene
               ?? (SceneManager.Instance.TargetLevel == null
                   ? "unknown scene"
                   : SceneManager.Instance.TargetLevel.ToString());
    }

    /// <summary>
    /// Reads the current progress from the load operation.
    /// </summary>
    private void UpdateProgress()
    {
        if (loadOperation != null)
        {
            // Shifts the raw progress up by 0.1. For example, raw 0.5 shows as 0.6 and raw 0.9
            // shows as 1.0, so the bar never starts empty.
            var progress = loadOperation.progress + 1.0f - PROGRESS_DONE;

            if (progress >= 1.0f || loadOperation.isDone || IsTimedOut())
            {
                // On finishing or timing out, the bar shows at least 0.975. For example, a timeout
                // at raw 0.3 shows 0.975 instead of 0.4.
                progress = Mathf.Clamp01(Mathf.Max(progress, FAIL_SAFE_PROGRESS_ASSUMPTION));
                state = LoadState.Delaying;
            }

            if (progressBar != null)
            {
                progressBar.targetProgress = progress;
            }
        }
        else
        {
            // Without a load operation there is nothing to track, so this goes straight to the
            // activation delay.
            state = LoadState.Delaying;
        }

        if (state == LoadState.Delaying)
        {
            // Replaces the fail-safe deadline with the short delay. This runs only on the call
            // that switched to Delaying.
            timeout = GetTime() + delayForSeconds;
        }
    }

    /// <summary>
    /// Returns the current global game time without respecting time scale changes.
    /// </summary>
    private float GetTime()
    {
        // Uses real time so the timeouts still fire when Time.timeScale is 0.
        return Time.realtimeSinceStartup;
    }

    private void OnDestroy()
    {
        if (showCursor)
        {
            Cursor.visible = true;
        }
    }
}
