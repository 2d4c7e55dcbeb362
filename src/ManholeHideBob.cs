/*
 * Pushes any collider tagged Sleepwalker 100 units straight down when it enters this trigger.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ManholeHideBob : Script
{
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Sleepwalker")
        {
            //push down
            collider.transform.position += new Vector3(0, -100, 0);
        }
    }
}
