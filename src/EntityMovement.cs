using System;
using UnityEngine;
using System.Linq;

// controls movement of all entities
// gives a model outside of the collider the ability to rotate
public class EntityMovement : Script
{

	// events to subscribe to
	public event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

	// layers
	private const int DOG_LAYER = 23; // 8b: 010111 - ignore grease ink wall, trolley ik wall and player, collide with levels
	private const int WATER_LAYER = 4; // 4b: 000100 - ignore everything but IgnoreRayCast collisions

	private const float GRID_SIZE = 1f;

	public bool affectedByTrampoline = true;
	public bool affectedByWind = true;
	public bool affectedByGlove = true;
	public bool affectedByPillow = true;
	public bool affectedByInvisibleWalls = false;
	public bool pausesOnRespawn = false;
	public bool moves = true;
	public bool lands = false;
	public bool movesWhenLosing = false;
	public bool stopWhenFalling = true;
	public float entityHeight = 1.5f;
	public float containingCollisionRange = 0f;

	public float speed = 3f;
	public float rotationSpeed = 30f;
	public float landDelay = 0.3f;
	private float landEnd;
	private EntityMovementStates.State preLandState;

	public EntityMovementStates state = new EntityMovementStates();
	
	private Vector3 moveDirection;
	public Vector3 MoveDirection
	{
		get { return moveDirection; }
		set
		{
			// Values are stored snapped to the nearest world direction, and the plank detector is
			// turned to match.
			moveDirection = Grid.GetNearestWorldDirection(value);
			if (detectPlank != null)
				detectPlank.UpdateRotation(moveDirection);
		}
	}

	private static Vector3[] directions = {Vector3.forward, Vector3.right, Vector3.back, Vector3.left};

	private GameObject groundCollider;
	private Transform model;

	// wind movement variables
	private BlowInformation currentBlowInformation;
	private BlowInformation nextBlowInformation;
	public BlowInformation CurrentBlowInformation
	{
		get { return currentBlowInformation; }
		set { currentBlowInformation = value; }
	}
	public BlowInformation NextBlowInformation
	{
		get { return nextBlowInformation; }
		set { nextBlowInformation = value; }
	}

	// trampoline movement variables
	private JumpInformation currentJumpInformation;
	private JumpInformation nextJumpInformation;
	private bool hasSafeLanding;

	// for measuring proximity to target
	public float lastTargetSquareDistance;

	// glove variables
	private GloveInformation currentGloveInformation;
	public GloveInformation CurrentGloveInformation
	{
		get { return currentGloveInformation; }
		set { currentGloveInformation = value; }
	}

	// wind sounds
	public AudioSource windAudioSource;
	public Transform plankDetectorPrefab;

	private Transform plankDetector;
	private DetectPlank detectPlank;

	// sleepwalker sounds
	private SoundScript soundScript;
	private SleepWalkerSnoreSound snoreSound;
	private ClockSounds clockSounds;

	private void Awake ()
	{
		groundCollider = FindGroundCollider ();
		// Clears any handlers, so subscribers must attach after Awake.
		PlayAnimation = null;
		hasSafeLanding = false;

		model = Transform.FindChild ("Model");
		if (GameObject.name == "Sleepwalker")
		{
			soundScript = GetComponent <SoundScript> ();
			snoreSound = GetComponent <SleepWalkerSnoreSound> ();
		}
		if (GameObject.name == "WheelClock")
		{
			clockSounds = GetComponent <ClockSounds> ();
		}
	}

	private GameObject FindGroundCollider ()
	{
		// The first non-trigger collider in the hierarchy, including this object, is used as the
		// ground collider. Null means layer swaps are skipped.
		Collider[] colliders = Transform.GetComponentsInChildren <Collider> ();
		for (int i = 0; i < colliders.Length; i++)
		{
			if (!colliders [i].isTrigger)
			{
				return colliders [i].gameObject;
			}
		}

		return null;
	}

	private void Start ()
	{
		ResetTargetDistance ();
		// detect incoming collisions for planks
		if (plankDetectorPrefab != null)
		{
			plankDetector = Instantiate (plankDetectorPrefab, Vector3.zero, Quaternion.identity) as Transform;
			detectPlank = plankDetector.GetComponent <DetectPlank> ();
			detectPlank.movement = this;
		}
	}

	private void FixedUpdate ()
	{
		if (plankDetector != null)
		{
			// Keeps the plank detector half a unit ahead along the current heading. It was created
			// unparented, so it has to be moved every step.
			plankDetector.position = Transform.position + moveDirection * 0.5f;
		}
		// The fall check runs before Move, so a change to moves applies in the same step.
		CheckFallToGround ();
		Move ();
		RotateModel (MoveDirection);
	}

	private void CheckFallToGround ()
	{
		if (GameObject.name == "Sleepwalker" &&
			stopWhenFalling &&
			SleepwalkerState.CurrentState == SleepwalkerState.State.Walking)
		{
			// Walking stops while dropping faster than 3 units per second and resumes once that is
			// no longer true.
			moves = Rigidbody.velocity.y > -3f;
		}
	}

	private void SetAffectedByInvisibleWalls (bool affected)
	{
		if (groundCollider != null)
		{
			// The layer is swapped only while it is one of these two, so entities on any other
			// layer keep theirs. The flag is updated either way.
			if (groundCollider.layer == DOG_LAYER ||
				groundCollider.layer == WATER_LAYER)
			{
				groundCollider.layer = affected ? DOG_LAYER : WATER_LAYER;
			}
		}

		affectedByInvisibleWalls = affected;
	}

	/// <summary>
	/// Reports arrival when the target is behind the direction of travel, when the next step is at
	/// least as long as the remaining distance (both squared, xz only), or when the distance grew
	/// since the last call. It overwrites lastTargetSquareDistance on every call, so call it once
	/// per step and call ResetTargetDistance after an arrival, or the next approach can stop at
	/// once.
	/// </summary>
	private bool HasReachedGoal (Vector3 position, Vector3 target, Vector3 movement)
	{
		bool hasReachedGoal = false;

		// distance of current and next position to interpolate towards (ignoring y-axis)
		float nextPositionSquareDistance = Extensions.XZSquareMagnitude (position, movement);

		float currentPositionSquareDistance = Extensions.XZSquareMagnitude (position, target);

		float nextDot = Vector3.Dot ((target - position).normalized, ActualMoveDirection ());

		// check for all stop conditions
		if (nextDot < 0 ||
			currentPositionSquareDistance <= nextPositionSquareDistance ||
			lastTargetSquareDistance < currentPositionSquareDistance)
		{
			//next interpolated position is past the target
			hasReachedGoal = true;
		}

		// keep track of smallest found distance this interpolation
		lastTargetSquareDistance = currentPositionSquareDistance;

		return hasReachedGoal;
	}

	private void ResetTargetDistance ()
	{
		// set last target distance to infinity to get a normal movement or movement
		// to next gridspot without overshooting.
		lastTargetSquareDistance = Mathf.Infinity;
	}

	private void Move ()
	{
		// ShortPause otherwise allows movement below, so this check must come first.
		if (WorldState.CurrentState == WorldState.State.ShortPause && pausesOnRespawn)
			return;
		// check whether this entity can move right now
		if (SleepwalkerState.CurrentState == SleepwalkerState.State.Dead ||
			(WorldState.CurrentState != WorldState.State.Playing &&
				WorldState.CurrentState != WorldState.State.Outro &&
				WorldState.CurrentState != WorldState.State.ShortPause &&
				!(movesWhenLosing &&
					WorldState.CurrentState == WorldState.State.Losing)) ||
			TimeManager.IsPaused)
		{
			return;
		}

		// get position where we are going next, based on regular move only
		Vector3 regularNextPosition = RegularMove ();

		float currentPositionSquareDistance;
		bool isLegal = true;
		// interpolate to next position
		switch (state.CurrentState)
		{
			case EntityMovementStates.State.Landing:
			// No movement happens while landing. The earlier state is restored once landDelay has
			// passed.
			if (Time.time >= landEnd)
				state.CurrentState = preLandState;
			break;
			
			case EntityMovementStates.State.Spawning:

			// Runs for one step, aligning travel to the nearest grid direction of the transform's
			// facing.
			MoveDirection = Grid.GetNearestGridDirection (Transform.forward);

			Transform.LookAt (Transform.position + MoveDirection);

			state.CurrentState = EntityMovementStates.State.Walking;
			break;

			case EntityMovementStates.State.Walking:
			if (!moves)
				return;

			if (state.CurrentSubState != last)
			{
				last = state.CurrentSubState;
			}

			switch (state.CurrentSubState)
			{
				case EntityMovementStates.SubState.None:
				// waiting for next movement
				if (waitWithMovementCounter > 0)
				{
					waitWithMovementCounter--;
				}
				else
				{
					Rigidbody.MovePosition (regularNextPosition);
				}

				break;
				case EntityMovementStates.SubState.AboutToBeBlown:
				// about to pass the blowerstart
				if (HasReachedGoal (Transform.position, currentBlowInformation.BlowerStartPosition, regularNextPosition))
				{
					ResetTargetDistance ();

					// goalpos has been reached, set the new starting position to the latest goalpos and snap to grid if legal
					Transform.position = currentBlowInformation.BlowerStartPosition;
					SnapToGrid ();

					// reset state
					state.CurrentSubState = EntityMovementStates.SubState.None;
					state.CurrentState = EntityMovementStates.State.BeingBlown;

					StartWindSound ();
				}
				else
				{
					Rigidbody.MovePosition (regularNextPosition);
				}
				break;
				case EntityMovementStates.SubState.AboutToJump:
				// almost at the trampoline
				if (HasReachedGoal (Transform.position, currentJumpInformation.TrampolineStartPosition, regularNextPosition))
				{
					ResetTargetDistance ();

					// goalpos has been reached, set the new starting position to the latest goalpos and snap to grid if legal
					Transform.position = currentJumpInformation.TrampolineStartPosition;
					SnapToGrid ();

					// reset state
					state.CurrentSubState = EntityMovementStates.SubState.None;
					state.CurrentState = EntityMovementStates.State.Jumping;
				}
				else
				{
					Rigidbody.MovePosition (regularNextPosition);
				}
				break;
			}

			switch (state.CurrentSubSubState)
			{
				case EntityMovementStates.SubSubState.AboutToBeTurned:
                
				float currentXZSquareDistance = Extensions.XZSquareMagnitude (Transform.position, currentGloveInformation.StartPosition);
				float walkNextXZSquareDistance = Extensions.XZSquareMagnitude (Transform.position, RegularMove ());

				// Arrival is one step from the glove start. The entity is then placed exactly on
				// it and snapped before turning, so the new direction runs along a grid line.
				if (currentXZSquareDistance <= walkNextXZSquareDistance)
				{
					// goal has been Reached/Passed this frame, change the direction and snap to the turn axis and calculate the new trajectory to the end
					Transform.position = currentGloveInformation.StartPosition;
					SnapToGrid ();
					MoveDirection = Grid.GetNearestGridDirection (currentGloveInformation.Direction);


					state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
				}
				break;
			}

			break;
			
			case EntityMovementStates.State.BeingBlown:

			Vector3 interMediatePosition = Vector3.zero;
			switch (state.CurrentSubState)
			{
				case EntityMovementStates.SubState.None:

				interMediatePosition = currentBlowInformation.BlowerEndPosition;
				isLegal = currentBlowInformation.IsLegal ();

				// distance to the current position
				lastTargetSquareDistance = Extensions.XZSquareMagnitude (Transform.position, interMediatePosition);

				break;
				case EntityMovementStates.SubState.AboutToBeBlown:

				interMediatePosition = nextBlowInformation.BlowerStartPosition;

				break;
				case EntityMovementStates.SubState.AboutToJump:

				interMediatePosition = currentJumpInformation.TrampolineStartPosition;
				break;
			}

			Vector3 blownNextPosition = BlowMove ();

			switch (state.CurrentSubSubState)
			{
				case EntityMovementStates.SubSubState.AboutToBeTurned:

				currentPositionSquareDistance = Extensions.XZSquareMagnitude (Transform.position, blownNextPosition);
				float currentHeightXZSquareDistance = Extensions.XZSquareMagnitude (Transform.position, currentGloveInformation.StartPosition);

				if (currentHeightXZSquareDistance <= currentPositionSquareDistance)
				{
					MoveDirection = Grid.GetNearestGridDirection (currentGloveInformation.Direction);
					state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
				}
				break;
			}

			Debug.DrawLine (Transform.position, interMediatePosition, new Color (0, 1, 1, 1));
			// check if we have or are going to pass our goalpos
			if (HasReachedGoal (Transform.position, interMediatePosition, blownNextPosition))
			{
				ResetTargetDistance ();

				// goalpos has been reached, set the new starting position to the latest goalpos and snap to grid if legal
				if (isLegal)
				{
					// Only x and z come from the goal, so height from the physics step is kept.
					Rigidbody.MovePosition (interMediatePosition.ReplaceY (Transform.position.y));
					SnapToGrid ();
				}

				// do other things whether we are free or being attacked again
				switch (state.CurrentSubState)
				{
					case EntityMovementStates.SubState.None:

					// we are free
					state.CurrentState = EntityMovementStates.State.Walking;
					StopWindSound ();
					break;
					case EntityMovementStates.SubState.AboutToBeBlown:

					// Chains into the queued blower and clears the queue, so a later fan hit
					// during this blow queues afresh.
					currentBlowInformation = nextBlowInformation;
					nextBlowInformation = null;

					state.CurrentSubState = EntityMovementStates.SubState.None;

					StartWindSound ();

					break;
					case EntityMovementStates.SubState.AboutToJump:

					state.CurrentSubState = EntityMovementStates.SubState.None;
					state.CurrentState = EntityMovementStates.State.Jumping;
					StopWindSound ();

					break;
				}
			}
			else
			{
				Rigidbody.MovePosition (blownNextPosition);
			}
			break;
			
			case EntityMovementStates.State.Jumping:
			
			Vector3 jumpNextPosition = JumpMove ();

			switch (state.CurrentSubSubState)
			{
				case EntityMovementStates.SubSubState.AboutToBeTurned:
				currentPositionSquareDistance = Extensions.XZSquareMagnitude (Transform.position, jumpNextPosition);
				float currentHeightXZSquareDistance = Extensions.XZSquareMagnitude (Transform.position, currentGloveInformation.StartPosition);

				if (currentHeightXZSquareDistance <= currentPositionSquareDistance)
				{
					SnapToGrid ();
					// get next direction
					MoveDirection = Grid.GetNearestGridDirection (currentGloveInformation.Direction);
					state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
				}
				break;
			}

			if (HasReachedGoal (Transform.position, currentJumpInformation.TrampolineEndPosition, jumpNextPosition))
			{
				ResetTargetDistance ();

				SnapToGrid ();
				// do other things whether we are free or being attacked again
				switch (state.CurrentSubState)
				{
					case EntityMovementStates.SubState.None:

					state.CurrentState = EntityMovementStates.State.Walking;

					break;
					case EntityMovementStates.SubState.AboutToBeBlown:

					state.CurrentSubState = EntityMovementStates.SubState.None;
					state.CurrentState = EntityMovementStates.State.BeingBlown;

					StartWindSound ();

					break;
					case EntityMovementStates.SubState.AboutToJump:
					state.CurrentSubState = EntityMovementStates.SubState.None;
					currentJumpInformation = nextJumpInformation;
					break;
				}

				// A jump ends in death unless a pillow was touched during it, and only when
				// PlayAnimation has a subscriber. After a safe landing the flag is cleared, so
				// each pillow covers one jump.
				if (!hasSafeLanding && PlayAnimation != null)
				{
					PlayAnimation (this, new PlayBobAnimationEventArgs (PlayBobAnimationEventArgs.AnimationType.JumpedToDeath));
					SleepwalkerState.SetState (SleepwalkerState.State.Dead);
				}
				else
				{
					hasSafeLanding = false;
				}

			}
			else
			{
				Rigidbody.MovePosition (jumpNextPosition);
			}

			break;
		}
	}


	private Vector3 JumpMove ()
	{
		// move with the speed of the jump added to our current speed to get a diagonal jump
		currentJumpInformation.LerpJump = Vector3.MoveTowards (currentJumpInformation.LerpJump, 
			                                  currentJumpInformation.TrampolineEndPosition.ReplaceY (currentJumpInformation.TrampolineStartPosition.y), 
			                                  (speed + currentJumpInformation.MaximumAddedJumpSpeed) * Time.deltaTime);
		// calculate the percentage we have moved along the jump path
		float percentageMoved = currentJumpInformation.LerpJump.XZMagnitude (currentJumpInformation.TrampolineStartPosition) / 
			currentJumpInformation.TrampolineStartPosition.XZMagnitude (currentJumpInformation.TrampolineEndPosition);
		// add the y axis movement
		Vector3 desiredPosition = currentJumpInformation.LerpJump + new Vector3 (0, currentJumpInformation.JumpMethodDelegate.Invoke (percentageMoved), 0);

		return desiredPosition;
	}

	public Vector3 Velocity { get; private set; }

	// where we are going next, based on our direction and speed
	private Vector3 RegularMove ()
	{
		Velocity = MoveDirection * (speed * Time.deltaTime);
		return Transform.position + Velocity;
	}

	private Vector3 BlowMove ()
	{
		Vector3 endPosition = Vector3.zero;

		switch (state.CurrentSubState)
		{
			case EntityMovementStates.SubState.None:

			endPosition = currentBlowInformation.BlowerEndPosition;

			break;
			case EntityMovementStates.SubState.AboutToBeBlown:

			endPosition = nextBlowInformation.BlowerStartPosition;

			break;
			case EntityMovementStates.SubState.AboutToJump:

			endPosition = currentJumpInformation.TrampolineStartPosition;

			break;
		}

		// calculate distance percentage of current position to target position

		float percentage = (endPosition - Transform.position).sqrMagnitude / (endPosition - currentBlowInformation.BlowerStartPosition).sqrMagnitude;
		// The ratio is squared remaining distance over squared full length, so it is 1 at the
		// blower start and 0 at the end, and not linear. Example: 2 of 4 units left gives 4/16 =
		// 0.25. A non-finite ratio, such as a zero-length path, falls back to full strength.
		if (float.IsNegativeInfinity (percentage) || float.IsPositiveInfinity (percentage) || float.IsNaN (percentage))
		{
			percentage = 1;
		}

		// calculate added wind speed based on the percentage of where we are standing between the start and our target using easing
		float currentBlowSpeed = speed + currentBlowInformation.BlowMethodDelegate.Invoke (percentage) * currentBlowInformation.MaximumAddedBlowSpeed;

		// calculate our new current position
		Vector3 newCurrentPosition = Transform.position + currentBlowInformation.BlowDirection * (currentBlowSpeed * Time.deltaTime);

		return newCurrentPosition;
	}

	//Get position at the bob's own y-position
	private Vector3 PositionToProperY (Vector3 position)
	{
		return new Vector3 (position.x, Transform.position.y, position.z);
	}

	// rotates model towards the targetdirection
	public void RotateModel (Vector3 targetDirection)
	{
		RotateModel (targetDirection, false);
	}
	public void RotateModel (Vector3 targetDirection, bool instant)
	{
		// A zero direction would give Atan2 a zero angle and swing the model toward +x, so it is
		// skipped.
		if (model == null || targetDirection.magnitude == 0)
		{
			return;
		}
		float minimumRotation = MinimumRotation (new Vector2 (model.forward.x, model.forward.z), new Vector2 (targetDirection.x, targetDirection.z));
		if (minimumRotation < 0)
		{
			// Unless instant, each step is capped at rotationSpeed * deltaTime degrees in either
			// direction.
			model.Rotate (model.up, instant ? minimumRotation : Mathf.Max (minimumRotation, -rotationSpeed * Time.deltaTime));
		}
		else
		{
			model.Rotate (model.up, instant ? minimumRotation : Mathf.Min (minimumRotation, rotationSpeed * Time.deltaTime));
		}
	}

	private void OnTriggerEnter (Collider other)
	{
		HandleSolidObjectCollision (other);
		HandleSpecialObjectCollision (other);
	}

	private void OnTriggerExit (Collider other)
	{
		// Leaving an IgnoreWalls zone always re-enables invisible walls, whatever the inspector
		// value was.
		if (other.tag == "IgnoreWalls")
		{
			SetAffectedByInvisibleWalls (true);
		}
	}

	// handles stops
	private void HandleSolidObjectCollision (Collider other)
	{
		if (other.tag == "IgnoreWalls")
		{
			SetAffectedByInvisibleWalls (false);
			return;
		}

		// check if the entity collides
		if (other.tag != "SolidObject" &&
			other.name != "Proto_moveable box" &&
			other.tag != "PortalEntry" &&
			other.tag != "InvisibleWall")
		{
			return;
		}

		if ((other.tag == "InvisibleWall") && !affectedByInvisibleWalls)
		{
			return;
		}

		if (other.tag == "PortalEntry")
		{
			// Teleports to the rounded front of the portal, heading opposite its right axis, and
			// turns the model at once so it doesn't visibly swing.
			PortalScript portalScript = other.GetTopLevelTransform ().FindChild ("Portal").GetComponent <PortalScript> ();
			Vector3 roundedPosition = Grid.GetNearestWholeGridPosition (portalScript.FrontPosition ());
			MoveDirection = Grid.GetNearestGridDirection (-portalScript.Transform.right);
			Transform.position = roundedPosition;
			RotateModel (MoveDirection, true);
		}
		else
		{
			switch (state.CurrentState)
			{
				case EntityMovementStates.State.Walking:
				if (PlayAnimation != null)
				{
					PlayAnimation (this, new PlayBobAnimationEventArgs (PlayBobAnimationEventArgs.AnimationType.Colliding));
				}
				Collide ();
				// bumping sleepwalker sounds
				if (soundScript != null)
				{
					AudioClip audio = soundScript.PlayRandom ();
					if (snoreSound != null && audio != null)
					{
						// silence snoring during collision sounds
						snoreSound.Silence (audio.length);
					}
				}
				// bumping clock sounds
				if (clockSounds != null)
				{
					clockSounds.PlayRandomCollision ();
				}

				state.CurrentSubState = EntityMovementStates.SubState.None;
				break;
				case EntityMovementStates.State.BeingBlown:
				// While blown, a solid hit pushes back against the travel direction instead of
				// turning.
				Extensions.SnapWholePosition (Transform, -ActualMoveDirection (), Rigidbody);
				break;
			}
		}
	}

	private void Collide ()
	{
		Collide (false);
	}

	private void Collide (bool left)
	{
		// Skips exactly one FixedUpdate of walking after a bump, in the None sub-state only.
		waitWithMovementCounter = 1;

		int index;
		if (left)
			index = (directions.IndexOf (MoveDirection) + directions.Length - 1) % directions.Length;
		else
			index = (directions.IndexOf (MoveDirection) + 1) % directions.Length;
		MoveDirection = directions [index];
		// snap to predicted gridspot if colliding with something that is of corner combination of 2 walls
		Extensions.SnapWholePosition (Transform, Rigidbody);
	}
	
	public void SetInstantMoveDirection (Vector3 moveDirection)
	{
		MoveDirection = moveDirection;
		RotateModel (MoveDirection, true);
	}

	//handles trampolines and wind
	private void HandleSpecialObjectCollision (Collider collider)
	{
		// check if the entity is affected by a fanblower
		if (affectedByWind && collider.tag == "FanBlower")
		{
			FanBlower fanBlower = collider.transform.parent.GetComponent <FanBlower> ();

			// get new windinformation
			BlowInformation newBlowInformation = fanBlower.GetBlowInformation (Transform.position, entityHeight);

			// see which one is the next thing I should start being blown by
			switch (state.CurrentState)
			{
				// In Walking or Jumping the new blower replaces the current one. While already
				// blown it is queued and taken over on arrival. In other states it is not stored.
				case EntityMovementStates.State.Walking:
				case EntityMovementStates.State.Jumping:
				currentBlowInformation = newBlowInformation;
				break;
				case EntityMovementStates.State.BeingBlown:
				nextBlowInformation = newBlowInformation;
				break;
			}

			// Both sides are grid-rounded, so the compare uses exact Vector3 equality. If neither
			// test matches, the blow information is still stored but the sub-state is left
			// unchanged.
			Vector3 actualMoveDirection = Grid.GetNearestGridDirection (ActualMoveDirection ());
			Vector3 sameDirectionDirection = Grid.GetNearestGridDirection (newBlowInformation.BlowerStartPosition - Transform.position);
			Vector3 oppositeDirectionDirection = Grid.GetNearestGridDirection (newBlowInformation.BlowerStartPosition - (Transform.position - (actualMoveDirection * containingCollisionRange)));
			//It is not uncommon for objects, especially those that end up with very small velocity values after falling, to collide with something or at least be halfway colliding with an object twice in slightly different ways. This can result in seriously wrong movement. For example, consider this situation: an object is moving forward and hits the ramp. Ideally, this object would ride up the ramp. However, if it is only halfway colliding with the ramp, then it might be moved backwards a bit. This would repeat for every time the script updates, resulting in the object never actually being able to get on the ramp.
			if (actualMoveDirection == sameDirectionDirection)
			{
				state.CurrentSubState = EntityMovementStates.SubState.AboutToBeBlown;
			}
			else if (actualMoveDirection == oppositeDirectionDirection || actualMoveDirection == -oppositeDirectionDirection)
			{
				Extensions.SnapWholePosition (Transform, -actualMoveDirection, Rigidbody);
				state.CurrentSubState = EntityMovementStates.SubState.AboutToBeBlown;
			}
		}
		// or a trampoline
		else if (affectedByTrampoline && collider.tag == "Trampoline")
		{
			Trampoline trampoline = collider.GetComponent <Trampoline> ();

			// see which one is the next thing I should start being jumped by
			switch (state.CurrentState)
			{
				case EntityMovementStates.State.Walking:
				case EntityMovementStates.State.BeingBlown:
				currentJumpInformation = trampoline.GetJumpInformation (entityHeight);
				break;
				case EntityMovementStates.State.Jumping:
				nextJumpInformation = trampoline.GetJumpInformation (entityHeight);
                    break;
                default:
                    break;
			}

			// Set in every state, including those where no jump information was stored above.
			state.CurrentSubState = EntityMovementStates.SubState.AboutToJump;
		}
		// or a thrown glove
		else if (affectedByGlove && collider.name == "Glove")
		{
			// get glove info
			currentGloveInformation = collider.GetComponent <GloveDirectionChanger> ().GetGloveInformation (entityHeight);
			state.CurrentSubSubState = EntityMovementStates.SubSubState.AboutToBeTurned;
		}
		// or a pillow
		else if (affectedByPillow && collider.name == "Pillow")
		{
			hasSafeLanding = true;
		}
	}

	private void StartWindSound ()
	{
		StopWindSound ();
		windAudioSource.Play ();
	}

	private void StopWindSound ()
	{
	}

	// returns move direction taking into account 
	public Vector3 ActualMoveDirection ()
	{
		switch (state.CurrentState)
		{
			case EntityMovementStates.State.Walking:
			return MoveDirection;
			case EntityMovementStates.State.BeingBlown:
			return currentBlowInformation.BlowDirection;
			case EntityMovementStates.State.Jumping:
			return currentJumpInformation.JumpDirection;
			default:
			// Spawning, Landing and other states report no motion, so HasReachedGoal's dot product
			// is 0 there rather than negative.
			return Vector3.zero;
		}
	}

	private void SnapToGrid ()
	{
		Extensions.SnapWholePosition (Transform, Rigidbody);
	}

	// shortest rotation direction from rotating from current to target
	public static float MinimumRotation (Vector2 currentDirection, Vector2 targetDirection)
	{
		float currentAngle = Mathf.Atan2 (currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
		float targetAngle = Mathf.Atan2 (targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;
		
		// Both candidates are the same turn measured two ways: wrapped lies in (-360, 0] and
		// alternative = wrapped + 360 lies in (0, 360], so one of them is at most 180 in size.
		// Example: current 0, target 90 gives wrapped -270 and alternative 90, so the result is
		// -90. The sign is flipped because Atan2 counts counter-clockwise in the xz plane, while
		// Rotate about up turns clockwise seen from above.
		var wrappedDifference = (targetAngle - currentAngle - 360) % 360;
		var alternativeDifference = 360 + wrappedDifference;
		return -(Mathf.Abs (wrappedDifference) <= Mathf.Abs (alternativeDifference) ? wrappedDifference : alternativeDifference);
	}

	/// <summary>
	/// A tile blocks when it lies in the row or column the entity moves along and matches the floor
	/// or ceiling of its position on that axis. Example: x = 2.4 moving along x blocks tiles 2 and
	/// 3 in its row.
	/// </summary>
	public bool IsBlockingTile (Vector3 tile)
	{
		Vector3 pos = Transform.position;
		Vector3 actualMoveDirection = ActualMoveDirection ();
		int spawnPointX = Mathf.RoundToInt (tile.x);
		int spawnPointZ = Mathf.RoundToInt (tile.z);
        
		// check around x
		if (Mathf.Abs (Mathf.RoundToInt (actualMoveDirection.x)) > 0 &&
			spawnPointZ == Mathf.RoundToInt (pos.z))
		{
			if (Mathf.FloorToInt (pos.x) == spawnPointX ||
				Mathf.CeilToInt (pos.x) == spawnPointX)
			{
				return true;
			}
		}
        
		// check around z
		if (Mathf.Abs (Mathf.RoundToInt (actualMoveDirection.z)) > 0 &&
			spawnPointX == Mathf.RoundToInt (pos.x))
		{
			if (Mathf.FloorToInt (pos.z) == spawnPointZ ||
				Mathf.CeilToInt (pos.z) == spawnPointZ)
			{
				return true;
			}
		}
        
		return false;
	}

	int waitWithMovementCounter = 0;

	// collisions
	int collisionCount = 0;
	float freeFallStart;

	private EntityMovementStates.SubState last = EntityMovementStates.SubState.None;

	private void OnCollisionEnter (Collision collision)
	{
		// Gravity is off while touching a ramp and back on when leaving it.
		if (collision.transform.tag == "Ramp")
			Rigidbody.useGravity = false;

		if (!lands)
			return;

		EntityMovementStates.State state = this.state.CurrentState;
		switch (state)
		{
			case EntityMovementStates.State.Spawning:
			case EntityMovementStates.State.Dead:
			case EntityMovementStates.State.Falling:
			case EntityMovementStates.State.Landing:
                break;
            default:
				// Landing needs no contacts already held and more than 0.4 s since the last
				// contact ended. freeFallStart starts at 0, so no landing is detected during the
				// first 0.4 s.
				if (collisionCount < 1 && Time.time - freeFallStart > 0.4f)
				{
					// check whether we are falling towards the ground
					if (collision.contacts.Any (c => Vector3.Dot (Vector3.up, c.normal) > 0.5f))
					{
						preLandState = state;
						landEnd = Time.time + landDelay;
						this.state.CurrentState = EntityMovementStates.State.Landing;
					}
				}
				break;
		}

		collisionCount++;
	}

	private void OnCollisionExit (Collision collision)
	{
		if (collision.transform.tag == "Ramp")
			Rigidbody.useGravity = true;

		// The last contact is leaving, so free fall starts now.
		if (collisionCount == 1)
		{
			freeFallStart = Time.time;
		}

		collisionCount--;
	}
}
