/*
 * Global sound on/off switch: muting sets the AudioListener volume to zero, and only ToggleSound
 * saves the new state to configuration.
 */
using UnityEngine;

public static class AudioManager
{
    public static bool active = true; 

    public static void ToggleSound()
    {
        active = !active; // toggle the value
        AudioListener.volume = active ? 1 : 0;
        PersistenceManager.Configuration.SetBool(InitializeGame.AUDIO_KEY, active);
    }

    public static void SetSound(bool active)
    {
        AudioManager.active = active;
        AudioListener.volume = active ? 1 : 0;
    }
}
