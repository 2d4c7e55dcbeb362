/*
 * Defines an axis-aligned box centred on the object's position, with full edge lengths given by
 * size, and picks random points inside it. Awake must create the random source before
 * GetRandomPosition is called. OnDrawGizmos computes the eight corners into the fields and draws
 * them, along with the box's twelve edges, in the editor.
 */
using UnityEngine;
using System;

public class ObjectRandomFlyingBounds : Script
{
    public Vector3 size;
    public int randomSeed = 0;

    Vector3 backUpperLeft;
    Vector3 frontUpperLeft;
    Vector3 backLowerLeft;
    Vector3 frontLowerLeft;
    Vector3 backUpperRight;
    Vector3 frontUpperRight;
    Vector3 backLowerRight;
    Vector3 frontLowerRight;

    private System.Random random;
	
	void Awake ()
	{
	    // A seed of 0 gives an unseeded System.Random; any other seed gives a sequence that
	    // repeats from run to run.
	    if (randomSeed == 0)
	    {
            random = new System.Random();
        }
        else
        {
            random = new System.Random(randomSeed);
        }
        
    }

    private float RandomFloat(float minInclusive, float maxInclusive)
    {
        int randomInt = random.Next();
        // Next returns a non-negative int below int.MaxValue, so this division scales it to
        // roughly 0 to 1 before spreading it across the range.
        float randomPercentage = randomInt / (float)int.MaxValue; //0f - 1f
        float range = maxInclusive - minInclusive;
        return minInclusive + randomPercentage * range;
    }

    public Vector3 GetRandomPosition()
    {
        // Each axis is drawn from minus to plus the full size and then halved: a size of (4, 2, 6)
        // gives offsets within ±2, ±1 and ±3. The object's rotation is ignored.
        Vector3 offset = new Vector3(RandomFloat(-size.x, size.x), RandomFloat(-size.y, size.y), RandomFloat(-size.z, size.z)) * 0.5f;
        return Transform.position + offset;
    }

    void OnDrawGizmos()
    {
        Vector3 halfSize = new Vector3(size.x / 2, size.y / 2, size.z / 2);
        // The corner fields are set only here, from the current position and size.
        frontUpperRight = Transform.position + Vector3.Scale(halfSize, new Vector3(1, 1, 1));
        frontUpperLeft = Transform.position + Vector3.Scale(halfSize, new Vector3(-1, 1, 1));
        frontLowerRight = Transform.position + Vector3.Scale(halfSize, new Vector3(1, -1, 1));
        frontLowerLeft = Transform.position + Vector3.Scale(halfSize, new Vector3(-1, -1, 1));
        backUpperRight = Transform.position + Vector3.Scale(halfSize, new Vector3(1, 1, -1));
        backUpperLeft = Transform.position + Vector3.Scale(halfSize, new Vector3(-1, 1, -1));
        backLowerRight = Transform.position + Vector3.Scale(halfSize, new Vector3(1, -1, -1));
        backLowerLeft = Transform.position + Vector3.Scale(halfSize, new Vector3(-1, -1, -1));

        //Draw points
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(frontUpperRight, 0.2f);
        Gizmos.DrawSphere(frontUpperLeft, 0.2f);
        Gizmos.DrawSphere(frontLowerRight, 0.2f);
        Gizmos.DrawSphere(frontLowerLeft, 0.2f);
        Gizmos.DrawSphere(backUpperRight, 0.2f);
        Gizmos.DrawSphere(backUpperLeft, 0.2f);
        Gizmos.DrawSphere(backLowerRight, 0.2f);
        Gizmos.DrawSphere(backLowerLeft, 0.2f);

        //Draw lines
        Gizmos.color = Color.green;
        // Front face, then back face, then the four edges joining them.
        Gizmos.DrawLine(frontUpperRight, frontUpperLeft);
        Gizmos.DrawLine(frontUpperLeft, frontLowerLeft);
        Gizmos.DrawLine(frontLowerLeft, frontLowerRight);
        Gizmos.DrawLine(frontLowerRight, frontUpperRight);

        Gizmos.DrawLine(backUpperRight, backUpperLeft);
        Gizmos.DrawLine(backUpperLeft, backLowerLeft);
        Gizmos.DrawLine(backLowerLeft, backLowerRight);
        Gizmos.DrawLine(backLowerRight, backUpperRight);

        Gizmos.DrawLine(backUpperRight, frontUpperRight);
        Gizmos.DrawLine(backUpperLeft, frontUpperLeft);
        Gizmos.DrawLine(backLowerLeft, frontLowerLeft);
        Gizmos.DrawLine(backLowerRight, frontLowerRight);

    }
}
