/*
 * Hides every renderer under this object at start, leaving an invisible marker that can move
 * another object to its nearest whole grid position and copy its rotation.
 */
using UnityEngine;

public class JumpTarget : Script {

	// Use this for initialization
	void Start () {
        SetInvisible();
	}


    private void SetInvisible()
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in renderers)
        {
            rend.enabled = false;
        }
    }

    public void SetToPosition(GameObject o)
    {
        o.transform.position = Grid.GetNearestWholeGridPosition(Transform.position);
        o.transform.rotation = Transform.rotation;
    }
}
