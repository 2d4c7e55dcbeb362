/*
 * Predicts the sleepwalker's route as straight line segments and draws them as editor gizmos.
 * Every updateTimeSec, Update clears the paired start and end lists and calls DrawPath from half a
 * unit below the walker along its model's forward axis. DrawPath moves forward until it reaches a
 * floor gap or an object on its mask, records segments, and calls itself with the remaining
 * distance after drops, turns, trampolines and fan blowers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Path renderer.
/// </summary>

public class SleepwalkerPathRenderer : Script 
{
	public GameObject footStep;
	public bool debug = true;
	float previewDistance = 100f;
	float updateTimeSec = 0.1f;
	float checkInterval = 0.5f;
	float modelRadius = 0.5f;
	private float timer;
	private Transform modelTransform;
	
	/// <summary>
	/// Kept parallel to end: each Add to one list is paired with an Add to the other, so segment i
	/// runs from start[i] to end[i].
	/// </summary>
	private List<Vector3> start;
	private List<Vector3> end;

	private int objectMask;
	private EntityMovement movement;
	
	void Awake()
	{
		start = new List<Vector3>();
		end = new List<Vector3>();
		movement = Transform.GetComponent<EntityMovement>();
	}
	
	void Start () 
	{
		timer = Time.time;
		modelTransform = Transform.FindChild("Model");
		// Combines the three named layers into the mask for the forward ray.
		objectMask = 1 << LayerMask.NameToLayer("Solid Object");
		objectMask += 1 << LayerMask.NameToLayer("AirCollider");
		objectMask += 1 << LayerMask.NameToLayer("GadgetTrigger");
	}
	
	void Update () 
	{
		// rebuild the step prediction at a given time interval
		if (Time.time - timer >= updateTimeSec)
		{
			start.Clear();
			end.Clear();
			
			timer = Time.time;
			
			Vector3 position = Transform.position;
			position.y -= 0.5f;
			DrawPath(position, modelTransform.forward, previewDistance);
		}
	}
	
	void OnDrawGizmos()
	{
		// The lists are created in Awake, so there is nothing to draw before it runs.
		if (!debug || start == null) return;
		
		for (int i = 0; i < start.Count; i++)
		{
			Gizmos.DrawLine(start[i], end[i]);
		}
	}
	
	private void DrawPath(Vector3 position, Vector3 forward, float distance)
	{
		// Each recursive call passes a smaller remaining distance, and recursion stops once none
		// is left.
		if (distance <= 0) return;

		RoundVector(ref forward);
		
		float distanceTravelled = distance;
		RaycastHit forwardInfo;
		bool objectHit = Physics.Raycast(position, forward, out forwardInfo, distance, objectMask);
		if(objectHit)
		{
			distanceTravelled = forwardInfo.distance;
		}

		bool hasSearchedPath = false;
		const float verticalTolerance = 1f;
		// Samples one point per checkInterval up to the first object. For example, 3.2 units gives
		// 6 samples, from 0 to 2.5.
		int totalIterations = (int) (distanceTravelled / checkInterval);
		RaycastHit floorInfo, downInfo;
		for (int i = 0; i < totalIterations; i++)
		{
			Vector3 forwardSearchPoint = position + (forward * checkInterval * i);
			Vector3 groundedSearchPoint = Grid.GetNearestWholeGridPosition (forwardSearchPoint);

			
			
			// A missing floor within two units below a snapped sample marks a drop.
			if (!Physics.Raycast(groundedSearchPoint, -modelTransform.up, out floorInfo, verticalTolerance * 2))
			{
				hasSearchedPath = true;

				Vector3 originalProjectalPoint = groundedSearchPoint - (forward * 1f);
				start.Add (position);
				end.Add (originalProjectalPoint);
										
				bool hasHitFloor = Physics.Raycast(groundedSearchPoint, -modelTransform.up, out downInfo);
				if(hasHitFloor)
				{
					Vector3 floorPoint = downInfo.point + modelTransform.up;
					start.Add (position);
					end.Add (groundedSearchPoint);
					start.Add (groundedSearchPoint);
					end.Add (floorPoint);
					
					// Continues from one unit above the landing point, after subtracting the
					// distance to the tile before the gap.
					DrawPath(floorPoint, forward, distance - Vector3.Distance(originalProjectalPoint, position));
				}
				break;
			}
		}

		if (!hasSearchedPath)
		{
			if(objectHit)
			{
				string colliderName = forwardInfo.collider.name.ToLower ();
				string objectHitTag = forwardInfo.collider.tag.ToLower();

				//fix for plank
				if(colliderName == "plank" )
				{
					start.Add(position);
					end.Add(position + (forward * distance));
				}
				else if(objectHitTag == "solidobject" || objectHitTag == "usableobject"  )
				{
					// The segment stops modelRadius short of the hit, and the path continues along
					// forward.Right() with the remaining distance.
					Vector3 hitPoint = forwardInfo.point - forward * modelRadius;
					start.Add (position);
					end.Add (hitPoint);
					DrawPath(hitPoint, forward.Right(), distance - forwardInfo.distance);
				}
				else if(objectHitTag == "trampoline")
				{
					Trampoline trampoline = forwardInfo.transform.GetComponent<Trampoline>();
					Vector3 trampolineStart = trampoline.StartPosition;
					trampolineStart.y = position.y;
					start.Add (position);
					end.Add (trampolineStart);
					
					Vector3 trampolineEnd = trampoline.EndPosition;
					trampolineEnd.y = position.y;
					// The segment across the trampoline is skipped; the path continues one tile
					// past its end at the same height.
					start.Add (trampolineEnd);
					end.Add (trampolineEnd + forward);
					
					DrawPath(trampolineEnd + forward, forward, distance - forwardInfo.distance);
				}
				else if(objectHitTag == "fanblower")
				{
					// Follows the blower's start-to-end span, then continues along BlowDirection.
					FanBlower fanBlower = forwardInfo.collider.transform.parent.GetComponent<FanBlower>();

					BlowInformation blowInfo = fanBlower.GetBlowInformation(forwardInfo.point, movement.entityHeight);

					Vector3 blowerStart = blowInfo.BlowerStartPosition;
					Vector3 blowerEnd = blowInfo.BlowerEndPosition;
					
					blowerStart.y = position.y;
					blowerEnd.y = position.y;
					
					start.Add (position);
					end.Add (blowerStart);
					start.Add (blowerStart);
					end.Add (blowerEnd);
					
					DrawPath(blowerEnd, fanBlower.BlowDirection, distance - forwardInfo.distance);
				}
			}
			else
			{
				start.Add (position);
				end.Add (position + (forward * distance));
			}
		}
	}

	private void RoundVector(ref Vector3 vector)
	{
		// Snaps the x-z heading to the nearest multiple of 90°. For example, (0.7,0,0.71) gives
		// about 45.4°, which rounds to 90°, so the heading becomes (0,0,1).
		float angle = Mathf.Atan2 (vector.z, vector.x) * Mathf.Rad2Deg;
		angle = Mathf.RoundToInt(angle / 90f) * 90;
		angle *= Mathf.Deg2Rad;
		
		vector.x = Mathf.Cos (angle);
		vector.z = Mathf.Sin (angle);
	}
}
