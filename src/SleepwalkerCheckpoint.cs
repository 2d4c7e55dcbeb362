/*
 * Hides every renderer on this object and its children on Awake, and moves a given object onto
 * this checkpoint's position.
 */
using UnityEngine;

public class SleepwalkerCheckpoint : Script
{

    void Awake()
    {
        SetInvisible();
    }

    void SetInvisible()
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            r.enabled = false;
        }
    }

    public void SetToPosition(GameObject o)
    {
        o.transform.position = Transform.position;
    }
}
