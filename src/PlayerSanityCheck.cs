/*
 * Reloads the current level and logs the position when the player goes below minimumY or beyond
 * maximumX or maximumZ.
 */
using UnityEngine;

public class PlayerSanityCheck : Script {

    public float minimumY = -50;
    public float maximumX = 50;
    public float maximumZ = 50;

    // Update is called once per frame
    void Update () {

        if (Transform.position.y < minimumY || Transform.position.x > maximumX || Transform.position.z > maximumZ) {
            Flurry.LogPlayerOutOfBoundsError(Transform.position);
            SceneManager.Instance.ReloadCurrentLevel();
        }
	}
}
