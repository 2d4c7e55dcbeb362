/*
 * Plays a random blowSounds clip on the grandparent's AudioSource.
 */
using UnityEngine;

public class BlowSoundEventHandler : Script
{
    public AudioClip[] blowSounds;
    AudioSource audioSource;

    void Start()
    {
        audioSource = Transform.parent.parent.gameObject.GetComponent<AudioSource>();
    }

    void PlayBlowSound()
    {
        // Integer Random.Range excludes its upper bound, so each index stays valid.
        audioSource.clip = blowSounds[Random.Range(0, blowSounds.Length)];
        audioSource.Play();
    }
}
