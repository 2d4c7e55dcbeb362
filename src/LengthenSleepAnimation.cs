/*
 * Sets the Sleepy clip's speed so one play lasts 12.5 seconds; for example, a 5 second clip runs
 * at 0.4.
 */
using UnityEngine;

public class LengthenSleepAnimation : Script {
    private const float targetLength = 12.5f;

    private void Start()
    {
        Animation["Sleepy"].speed = Animation["Sleepy"].length / targetLength;
    }
}
