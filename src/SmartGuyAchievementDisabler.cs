/*
 * Disables the smart guy achievement when a collider tagged Sleepwalker enters this object's
 * trigger.
 */
using UnityEngine;

public class SmartGuyAchievementDisabler : MonoBehaviour
{
	string sleepWalkerTag = "Sleepwalker";
	
	void OnTriggerEnter(Collider other) 
	{
		if (other.tag == sleepWalkerTag) {
			AchievementUnlocker.DisableSmartGuyAchievement();
		}
	}	
}
