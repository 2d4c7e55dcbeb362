/*
 * Flies this object between random points taken from its bounds. Each frame it turns toward the
 * target at a capped angular speed and then moves forward, picking a new target once it is close
 * enough. Targets nearer than a minimum distance are pushed farther out so the object has room to
 * turn before it arrives.
 */
using UnityEngine;

public class ObjectRandomFlying : Script
{
    public FowlType fowlType;

    public ObjectRandomFlyingBounds bounds;
    private Vector3 target;
    private Quaternion targetRotation;
    public float rotationSpeed = 300;
    public float speed = 2f;
    private float minimumDistance = 1f;
    private float halfTargetPrecision = 0.08f;
	
	// Use this for initialization
	void Start ()
	{
	    SetTarget();
	    minimumDistance = MinimumDistance();
	}
	
	// Update is called once per frame
	void Update ()
	{
        CoolMove();
    }
    private void SetTarget()
    {

        // Recomputed here so changes to speed or rotationSpeed apply from the next target on.
        minimumDistance = MinimumDistance(); 

	    target = bounds.GetRandomPosition();
        Vector3 deltaPosition = target - Transform.position;
	    if (deltaPosition.magnitude < minimumDistance)
	    {
	        // Keeps the direction but stretches the distance to exactly the minimum.
	        target = Transform.position + deltaPosition.normalized * minimumDistance;
	    }
    }

    private void SetTargetRotation()
    {
        Vector3 deltaPosition = target - Transform.position;
        targetRotation = Quaternion.LookRotation(deltaPosition.normalized, Vector3.up);
    }

    private void MoveForward()
    {
        Transform.position += Transform.forward * speed * Time.deltaTime;
        // Compares the squared distance with halfTargetPrecision, so 0.08 gives an arrival radius
        // of about 0.28 units.
        if((target - Transform.position).sqrMagnitude < halfTargetPrecision)
        {
            SetTarget();
        }
        
    }

    private void CoolMove()
    {
        SetTargetRotation();
        Rotate();
        MoveForward();

    }

    private void Rotate()
    {
        // Skips rotating while time is paused.
        if (Time.deltaTime <= 0) return;

        Transform.rotation = Quaternion.RotateTowards(Transform.rotation, targetRotation,
            rotationSpeed * Time.deltaTime);
		
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(target, 0.5f);
    }

    private float MinimumDistance()
    {
        // 180 / rotationSpeed is the time for a half turn, and multiplying by speed gives the
        // distance flown meanwhile. With the defaults: 180 / 300 * 2 + 0.08 = 1.28.
        return (180.0f/rotationSpeed)*speed+halfTargetPrecision;
    }
}
