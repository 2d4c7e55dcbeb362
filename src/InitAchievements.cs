/*
 * Connects the user for achievements, then loads the menu scene.
 */
using UnityEngine;

public class InitAchievements : MonoBehaviour {

	void Start () {
		AchievementManager.Instance.ConnectUser();
		SceneManager.Instance.LoadMenu();
	}
}
