/*
 * Predicts the sleepwalker's next tiles, shows them with a fixed pool of footprint objects, and
 * reports when the predicted path runs into danger. Update is throttled by printDelay and traces
 * forward from the walker's grid tile. For each tile, a downward ray from above picks a surface,
 * and a handler chosen by the surface's tag places a print through SetPrints, steers with
 * WallCheck and PortalCheck, and then moves the trace position or ends the trace. The number of
 * prints placed sets Progress and InDanger, and InDanger raises DangerChanged when it changes.
 * Unused prints are hidden, the end prints fade as the walker crosses its tile, and after spawning
 * the prints are revealed one at a time.
 */
using UnityEngine;
using System;

public class DangerChangedEventArgs : EventArgs
{
	public DangerChangedEventArgs(bool inDanger, float progress)
	{
		InDanger = inDanger;
		Progress = progress;
	}

	public bool InDanger { get; private set; }
	public float Progress { get; private set; }
}

public class SleepwalkerFootprints : Script
{
	/// <summary>
	/// Raised by the InDanger setter only when the flag actually changes value.
	/// </summary>
	public event EventHandler<DangerChangedEventArgs> DangerChanged;
	
	/// <summary>
	/// Size of the footprint pool, which is built once in Awake, so changing this value later does
	/// not resize the pool.
	/// </summary>
	public int numberOfFootPrints = 5;
	/// <summary>
	/// Seconds between path traces; everything in Update after the throttle check, including the
	/// reveal, runs only at this rate.
	/// </summary>
	public float printDelay = 1.0f;
	
	public LayerMask interactMask;
	public LayerMask floorMask;
	public GameObject footprintPrefab;
	public Vector3 floorOffset = new Vector3(0, 0.15f, 0);
	public Vector3 stairOffset = new Vector3(0, 0.4f, 0);
	
	private FootprintHandling[] footprints;
	private EntityMovement entityMovement;
	
	/// <summary>
	/// Cardinal directions in clockwise order as seen from above, so an index difference in
	/// GetRotation counts clockwise quarter turns.
	/// </summary>
	private static readonly Vector3[] DIRECTIONS = new[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
	private Vector3 skyRayOffset = new Vector3(0, 2, 0);
	private Vector3 interactRayOffset = new Vector3(0, 0.03f, 0);

	public bool InDanger
	{
		get { return inDanger; }
		set {
			if (inDanger == value) return;
			inDanger = value;
			if (DangerChanged != null)
				DangerChanged(this, new DangerChangedEventArgs(inDanger, inDanger ? Progress : 1));
		}
	}
	public float Progress { get; private set; }
	
	public bool inDanger;
	private float nextUpdate;
	/// <summary>
	/// The walker's snapped tile for the latest trace; IsPrintAt hides any print that lands on it.
	/// </summary>
	private Vector3 flatLastPosition;
	private float presentationStart;
	public float presentationDelay = 0.4f;
	private bool isPresenting;
	private bool footPrintsEnabled;

	private Vector3[] wallRaycastOffsets;

	void Awake()
	{
		// Three origins sit 0.61 below the trace position: one at the centre and one 0.495 to each
		// side, so the one-unit rays cover nearly a full tile width. The fourth origin is the
		// position itself.
		Vector3 yOffset = Vector3.down * 0.61f;

		wallRaycastOffsets = new Vector3[] {
			yOffset,
			yOffset + new Vector3(-0.495f, 0, 0),
			yOffset + new Vector3(0.495f, 0, 0),
			Vector3.zero
		};

		inDanger = false;
		footPrintsEnabled = true;
		isPresenting = false;
		presentationStart = 0;
		footprints = new FootprintHandling[numberOfFootPrints];
		// Every pooled print is parented under one new object and parked at y -100 out of sight
		// until SetPrints places it.
		Transform parent = new GameObject("Footprints").transform;
		for (int i = 0; i < footprints.Length; i++)
		{
			footprints[i] = Instantiate(footprintPrefab).GetComponent<FootprintHandling>();
			footprints[i].transform.parent = parent;
			footprints[i].transform.position = new Vector3(0, -100, 0);
		}
		entityMovement = GetComponent<EntityMovement>();
		nextUpdate = 0;
		GetComponent<EntityMovement>().state.StateChanged += EntityStateChanged;
	}

	private void EntityStateChanged(object sender, EntityMovementStates.StateChangedEventArgs e)
	{
		// The reveal starts only when the entity leaves the Spawning state.
		if (e.PreviousState != EntityMovementStates.State.Spawning) return;
		PresentFootprints();
	}

	private bool HandleRails(GameObject collisionObject, ref Vector3 position, ref Vector3 direction, ref int printIndex)
	{
		// Prints on the rail tile and always ends the trace; Update marks this tag as danger.
		SetPrints (ref position, direction, direction, printIndex, Quaternion.identity, floorOffset);
		return true;
	}
	
	private float FlatManhattanDistance(Vector3 a, Vector3 b)
	{
		return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.z - b.z);
	}
	
	private bool HandlePortal(GameObject collisionObject, ref Vector3 position, ref Vector3 direction, ref int i)
	{
		PortalScript portal = collisionObject.GetComponent<PortalScript>();
		
		// If SetPrints ends the trace because the pool is full or there is no floor, i-- cancels
		// the loop's increment so i stays at the first unused print.
		if (SetPrints(ref position, direction, direction, i, Quaternion.identity, floorOffset))
		{
			i--;
			return true;
		}
		
		// Otherwise the trace resumes two units in front of the linked portal, facing its forward.
		// The extra i++ plus the loop's increment means the next print uses index i + 2.
		direction = portal.linkedPortal.transform.forward;
		position = portal.linkedPortal.transform.position + direction * 2;
		i++;
		
		return false;
	}
	
	private bool HandleFloor(GameObject floor, ref Vector3 position, ref Vector3 direction, ref int printIndex)
	{
		Vector3 oldDirection = direction;
		// WallCheck may turn the walker. If every direction is blocked, the trace ends, and
		// printIndex-- cancels the loop's increment.
		direction = WallCheck(position, direction);
		if (direction == Vector3.zero)
		{
			printIndex--;
			return true;
		}
		
		// The print faces the old direction, while its feet variant comes from the turn between
		// the old and new directions.
		SetPrints(ref position, direction, oldDirection, printIndex, Quaternion.identity, floorOffset);
		
		// A portal directly ahead moves the trace to its exit; otherwise the trace steps one tile
		// along the new direction.
		if (PortalCheck(ref position, ref direction))
			oldDirection = direction;
		else
			position += direction;
		
		return false;
	}
	
	private bool HandleStairs(GameObject collisionObject, ref Vector3 position, ref Vector3 direction, ref int i)
	{
		Vector3 oldDirection = direction;
		direction = WallCheck(position, direction);
		if (direction == Vector3.zero)
		{
			i--;
			return true;
		}
		
        // Expresses the stairs' root rotation relative to the walking direction and rounds each
        // component to an axis value. For example, stairs rotated exactly like
        // LookRotation(oldDirection) give (0,0,1), which selects Euler(-45,0,0).
        Vector3 normal = collisionObject.transform.root.rotation * Quaternion.Inverse(Quaternion.LookRotation(oldDirection)) * Vector3.forward;
		
        for (int j = 0; j < 3; j++)
            normal[j] = Mathf.Round(normal[j]);

        Quaternion addRotation = Quaternion.Euler(new Vector3(-45 * Math.Sign(normal.z), 0, 45 * Math.Sign(normal.x)));	
		SetPrints(ref position, direction, oldDirection, i, addRotation, stairOffset);
		
		if (PortalCheck(ref position, ref direction))
			oldDirection = direction;
		else
			position += direction;
		return false;
	}
	
	private bool HandleFanBlower(GameObject collisionObject, ref Vector3 position, ref Vector3 direction, ref int i)
	{
		// Moves from the current tile in BlowDirection steps toward the blower's end at the same
		// height, placing one print per step. It stops when the flat distance rounds to 0 or the
		// pool runs out. For example, an end three tiles ahead gets prints at distances 3, 2 and
		// 1.
		FanBlower mover = collisionObject.transform.root.GetComponent<FanBlower>();
		Vector3 end = mover.EndPosition.ReplaceY(position.y);
		
		float distance = FlatManhattanDistance(position, end);
		// Steps back first so that the loop's first step lands on the current tile again.
		position -= mover.BlowDirection;
        while (i < footprints.Length)
		{
			position += mover.BlowDirection;
			distance = FlatManhattanDistance(position, end);
			if (Mathf.RoundToInt(distance) == 0) break;
			
			SetPrints(ref position, direction, direction, i, Quaternion.identity, floorOffset);
            i++;
		}
        // Cancels the loop's coming increment, so the next sample from the end tile uses the next
        // free index.
        i--;
		
		return false;
	}

	private bool HandleGlove(GameObject glove, ref Vector3 position, ref Vector3 direction, ref int printIndex)
	{
		GloveDirectionChanger gloveChanger = glove.GetComponent<GloveDirectionChanger>();
		
		Vector3 oldDirection = direction;
		direction = gloveChanger.GetDirection ();
		
		direction = WallCheck(position, direction);
		
		if (direction == Vector3.zero)
			return true;

		SetPrints (ref position, direction, oldDirection, printIndex, Quaternion.identity, floorOffset);
        position += direction;
		return false;
	}
	
	/// <summary>
	/// Tries the given direction and then up to three clockwise turns. Blocking hits are
	/// SolidObject and any UsableObject not named Glove; any other hit, or no hit, accepts the
	/// direction. Returns zero when all four tries are blocked.
	/// </summary>
	private Vector3 WallCheck(Vector3 position, Vector3 direction)
	{
		bool wallCollision;
		
		const int MAX_ITERATIONS = 4;
		int iterations = 0;
		do
		{
			RaycastHit info;
			wallCollision = false;

			if (CastForwardRay (position, direction, out info)) {
				GameObject collisionObject = info.collider.gameObject;
				switch (collisionObject.tag)
				{
				case "UsableObject":
					if (collisionObject.name != "Glove")
					{
						wallCollision = true;
						direction = Grid.RotateGridDirectionClockwise(direction);
					}
					break;
				case "SolidObject":
					wallCollision = true;
					direction = Grid.RotateGridDirectionClockwise(direction);
					break;
				}
			} else {
				break;
			}
			iterations++;
		}
		while(wallCollision && iterations < MAX_ITERATIONS);
		
		return !wallCollision ? direction : Vector3.zero;
	}
	
	private bool PortalCheck(ref Vector3 position, ref Vector3 direction)
	{
		RaycastHit forwardInfo;
		if (CastForwardRay(position, direction, out forwardInfo))
		{
			Transform bobFootHit = forwardInfo.collider.gameObject.transform.root;
			
			if (bobFootHit.name == "Portal")
			{
				// Entering from the side the portal faces is ignored; with grid directions, only
				// the exactly aligned case passes this test.
				if (Vector3.Dot(direction, bobFootHit.forward) > 0.5f) return false;
				
				Transform exitPoint = bobFootHit.GetComponentInChildren<PortalScript>().linkedPortal.transform;
				
				// The trace continues from the exit's nearest grid point, facing the exit's
				// forward.
				position = Grid.GetNearestWholeGridPosition(exitPoint.position);
				direction = exitPoint.forward;
				return true;
			}
		}
		return false;
	}

	private bool CastForwardRay(Vector3 position, Vector3 direction, out RaycastHit info)
	{
		info = new RaycastHit();
		// Rotates the local offsets into the walking direction. Rays are one unit long, and the
		// first hit in offset order is returned in info.
		Quaternion rotation = Quaternion.LookRotation(direction);

		foreach (Vector3 rayOffset in wallRaycastOffsets)
		{
			if (Physics.Raycast(position + rotation * rayOffset, direction, out info, 1, interactMask.value)) return true;
		}
		return false;
	}
	
	private bool CastSkyRay(Vector3 position, out RaycastHit info, LayerMask mask)
	{
        Vector3 skyRayPosition = position + skyRayOffset;
        Debug.DrawRay(skyRayPosition, Vector3.down * 100, Color.red, 0.1f);
		return Physics.Raycast(skyRayPosition, Vector3.down, out info, Mathf.Infinity, mask.value);
	}
	
	private Vector3? GetFloorPosition(Vector3 position)
	{
        Debug.DrawRay(position, Vector3.down, Color.blue, 2);
        RaycastHit floorHit;
		// The ray is unbounded and tests only floorMask; it returns null when nothing is below.
		if(Physics.Raycast(position, Vector3.down, out floorHit, Mathf.Infinity, floorMask.value))
		{
			return floorHit.point;
		}
		return null;
	}
	
	private bool SetPrints(ref Vector3 position, Vector3 direction, Vector3 oldDirection, int printIndex, Quaternion addRotation, Vector3 addPosition)
	{
		// A true result tells the caller to stop tracing: either the index is past the pool or
		// there is no floor below.
		if (printIndex >= footprints.Length) return true;

		Vector3? pos = GetFloorPosition(position);
		if (!pos.HasValue) return true;
		// Index -1 is the walker's own tile: nothing is placed, and position is left unchanged.
		if (printIndex < 0) return false;

		footprints[printIndex].SetFeet((FootprintHandling.FootprintDirection) GetRotation(oldDirection, direction));
		Transform footprint = footprints[printIndex].transform;
		footprint.forward = oldDirection;
		footprint.rotation *= addRotation;
		footprint.position = pos.Value + addPosition;

		// Hides a print that lies within 0.5 flat Manhattan distance of the walker's tile or of
		// any earlier print index, for example when the path loops back.
		if (IsPrintAt(footprint.position, printIndex))
		{
			footprints[printIndex].SetActive(false);
		}
		else
		{
			footprints[printIndex].SetActive(true);
		}
		// Puts the trace 1.1 above the floor point, and the caller then adds the step direction.
		position = pos.Value + new Vector3(0, 1.1f, 0);
		return false;
	}

	private bool IsPrintAt(Vector3 position, int index)
	{
		if (FlatManhattanDistance(flatLastPosition, position) < 0.5f) return true;
		for (int i = 0; i < index; i++)
		{
			if (FlatManhattanDistance(footprints[i].transform.position, position) < 0.5f) return true;
		}
		return false;
	}

	private int GetRotation (Vector3 from, Vector3 to)
	{
		float dot;
		float highestDotFrom = float.NegativeInfinity, highestDotTo = float.NegativeInfinity;
		int indexFrom = 0, indexTo = 0;
		
		for (int i = 0; i < DIRECTIONS.Length; i++)
		{
			dot = Vector3.Dot (from, DIRECTIONS [i]);

			if(dot > highestDotFrom)
			{
				highestDotFrom = dot;
				indexFrom = i;
			}

			dot = Vector3.Dot (to, DIRECTIONS [i]);
			
			if(dot > highestDotTo)
			{
				highestDotTo = dot;
				indexTo = i;
			}
		}
		
		// Each vector is snapped to its best-matching cardinal direction, and the result is the
		// clockwise quarter turns from `from` to `to`. For example, left (3) to forward (0) gives
		// (0-3+4)%4 = 1.
		int delta = (indexTo - indexFrom + DIRECTIONS.Length) % DIRECTIONS.Length;
		
		return delta;
	}
	
	public void PresentFootprints()
	{
		isPresenting = true;
		presentationStart = Time.time;
		// Clears the flag that DisableFootprints set; this flag is checked only for the outro.
		footPrintsEnabled = true;
	}
	
	public void DisableFootprints()
	{
		footPrintsEnabled = false;
		foreach (FootprintHandling footprint in footprints)
		{
			footprint.SetActive(false);
		}
	}

	void Update()
	{
		// In states where the walker does not walk, all prints are hidden on every frame, before
		// the throttle.
		switch(SleepwalkerState.CurrentState)
		{
		case SleepwalkerState.State.Spawning:
		case SleepwalkerState.State.Idle:
		case SleepwalkerState.State.Falling:
		case SleepwalkerState.State.FallingToDeath:
		case SleepwalkerState.State.Dead:
		case SleepwalkerState.State.WaitingForTrain:
			DisableFootprints();
			return;
		default:
			break;
		}

		if (footPrintsEnabled && WorldState.CurrentState == WorldState.State.Outro)
        {
            DisableFootprints();
            return;
        }	
		
		if (nextUpdate > Time.time)
			return;
		
		nextUpdate = Time.time + printDelay;
		
		Vector3 direction = entityMovement.MoveDirection;
		Vector3 forward = entityMovement.ActualMoveDirection();
		
		// nextUpdate has already advanced, so a stationary walker is checked again only after
		// another printDelay.
		if (!entityMovement.moves || direction == Vector3.zero) return;

		bool foundRaycastEnd = false;
		// The trace starts on the walker's snapped tile, and position is the next tile, which is
		// used only for the fade.
		flatLastPosition = Grid.GetNearestWholeGridPosition(Transform.position, -forward);
		RaycastHit info;
		GameObject collisionObject;
		Vector3 position = flatLastPosition + forward;
		Vector3 skyRayPosition = flatLastPosition + interactRayOffset;
		// Measures how far the walker has crossed into the next tile. For example, if it is 0.3
		// away from that tile's centre, the surplus is 0.7.
		float progressSurplus = Mathf.Clamp01(1 - FlatManhattanDistance(Transform.position, position));
		int i;
		bool gotHurt = false;
		// Starting at -1 makes the first sample the walker's own tile, which SetPrints does not
		// draw.
		for (i = -1 ; !foundRaycastEnd && i < footprints.Length ; i++)
		{
			if (!CastSkyRay (skyRayPosition, out info, interactMask | floorMask))
			{
				// With nothing below, the path walks off an edge and counts as danger; i-- cancels
				// the increment so i equals the number of prints placed.
				i--;
				foundRaycastEnd = true;
				gotHurt = true;
				continue;
			}
			
			skyRayPosition = info.point + new Vector3(0, 1, 0);
			collisionObject = info.collider.gameObject;
			switch (collisionObject.tag)
			{
			case "FanBlower":
				foundRaycastEnd = HandleFanBlower(collisionObject, ref skyRayPosition, ref direction, ref i);
				break;
			case "Portal":
				foundRaycastEnd = HandlePortal(collisionObject, ref skyRayPosition, ref direction, ref i);
				break;
			case "Dog":
				// Position and direction are left unchanged, so later iterations sample the same
				// spot until i reaches the pool size.
				break;
			case "Floor":
			case "BlockedTile":
			case "UsableObject":
			case "SolidObject":
				foundRaycastEnd = HandleFloor(collisionObject, ref skyRayPosition, ref direction, ref i);
				break;
			case "Stairs":
			case "Ramp":
				foundRaycastEnd = HandleStairs(collisionObject, ref skyRayPosition, ref direction, ref i);
				break;
			case "Rails":
				foundRaycastEnd = HandleRails(collisionObject, ref skyRayPosition, ref direction, ref i);
				gotHurt = true;
				break;
			}
		}
		
		if (i < footprints.Length)
		{
			// For example, with 5 prints, i = 2 and a surplus of 0.25, Progress is 1 - 1.75/4 =
			// 0.5625. A trace that fills the pool gives 0.
			Progress = Mathf.Clamp01(1 - ((i - progressSurplus) / (footprints.Length - 1)));
		}
		else
		{
			Progress = 0;
		}
		
		InDanger = gotHurt; 

		// i can still be -1 here, so it is clamped before the unused prints are hidden.
		i = Mathf.Max (0, i);
		for (; i < footprints.Length; i++)
		{
			footprints[i].SetActive(false);
		}
		
		// The first print fades out while the last one fades in as the walker crosses its tile.
		footprints[0].SetAlpha(1 - progressSurplus);
		for (int j = 1; j < footprints.Length - 1; j++)
		{
			footprints[j].SetAlpha(1);
		}
		footprints[footprints.Length - 1].SetAlpha(progressSurplus);
		
		if (!isPresenting) return;
		// Reveals one more print every presentationDelay seconds. For example, with a delay of 0.4
		// and 1.0 s elapsed, only prints 0 and 1 stay visible.
		int presentedFootprints = Mathf.Max(Mathf.FloorToInt((Time.time - presentationStart) / presentationDelay), 0);
		if (presentedFootprints == footprints.Length)
			isPresenting = false;
		for (int j = presentedFootprints; j < footprints.Length; j++) 
		{
			footprints[j].SetActive(false);
		}
	}
}
