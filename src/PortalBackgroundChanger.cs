/*
 * On its first Update, gives this object's renderer the backgroundEye material from the
 * CameraDanger component on the Main Camera object.
 */
using UnityEngine;

public class PortalBackgroundChanger : Script {

    private bool materialSet;
    private CameraDanger danger;

    private void Update() {
        if (!materialSet) {
            materialSet = true;
            danger = GameObject.Find("Main Camera").GetComponent<CameraDanger>();
            Transform.GetComponent<Renderer>().material = danger.backgroundEye;
        }
    }
}
