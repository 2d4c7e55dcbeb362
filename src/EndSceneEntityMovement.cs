using UnityEngine;

public class EndSceneEntityMovement : Script {
    private const float GRID_SIZE = 1.0f;

    // If the Entity can be affected by invisible walls
	public bool affectedByInvisibleWalls = false;

	// If the Entity can be affected by trampolines
	public bool affectedByTrampoline = true;

	// If the entity can be affected by winds
	public bool affectedByWind = true;
	
	// If the entity can be affected by gloves
	public bool affectedByGlove = true;

	// If the entity can be affected by pillows
	public bool affectedByPillow = true;

	// If the entity should be able to move or not
	public bool moves = true;

	// If the entity should stop when falling
	public bool stopWhenFalling = true;

	// If movement will stop (State.None) when the world stops
	public bool pausesOnRespawn = false;

	// Entity height
	public float entityHeight = 1.5f;

	// The speed at which the entity moves
	public float speed = 3.0f;

	// The speed at which the model rotates
	public float rotationSpeed = 30.0f;

	// How far away from the current (or next) movement object the entity has to be to have collision
	public float containingCollisionRange;

	// The current movement state
	public EntityMovementStates state = new EntityMovementStates();

	// The last sub state seen while walking
	private EntityMovementStates.SubState last;

	// The current move state, walking
	// It stores the direction that is currently considered 'forward'
	private Vector3 moveDirection;
	public Vector3 MoveDirection
    {
		get { return moveDirection; }
		// Stored values come from Grid.GetNearestWorldDirection, and Collide looks the stored
		// value up in directions.
		set { moveDirection = Grid.GetNearestWorldDirection(value); }
	}
    public Vector3 Velocity { get; private set; }

	// The model
	private Transform model;
	// Event used when to play colliding animation, might be extended to general animation events
	public event System.EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

	// The directions the entity can turn to, in clockwise order
	private static Vector3[] directions = new Vector3[] {Vector3.forward, Vector3.right, Vector3.back, Vector3.left};

	// Current blow state, being blown
	private BlowInformation currentBlowInformation;
	public BlowInformation CurrentBlowInformation {
		get { return currentBlowInformation; }
		set { currentBlowInformation = value; }
	}
	private BlowInformation nextBlowInformation;
	public BlowInformation NextBlowInformation {
		get { return nextBlowInformation; }
		set { nextBlowInformation = value; }
	}

	// Current jump state, jumping
	private JumpInformation currentJumpInformation;
	private JumpInformation nextJumpInformation;
	// If the player jump safe, used to check if the player died
	private bool hasSafeLanding = false;
	/// <summary>
	/// One value is shared by every goal (blow start, blow end, trampoline), so only one goal is
	/// tracked at a time.
	/// </summary>
	public float lastTargetSquareDistance;

	// Glove information
	private GloveInformation currentGloveInformation;
    public GloveInformation CurrentGloveInformation {
        get { return currentGloveInformation; }
        set { currentGloveInformation = value; }
    }

    private SoundScript soundScript;
    private SleepWalkerSnoreSound snoreSound;
    private ClockSounds clockSounds;
	
	//Called when the script starts, sets the default values
	private void Awake() {
        // Reset PlayAnimation as localEvent is saved throughout restarts
        PlayAnimation = null;
        hasSafeLanding = false;
		// Find components
		model = Transform.FindChild("Model");

		if(GameObject.name == "Sleepwalker"){
			soundScript = GetComponent<SoundScript>();
			snoreSound = GetComponent<SleepWalkerSnoreSound>();
		}

		if(GameObject.name == "WheelClock"){
			clockSounds = GetComponent<ClockSounds>();
		}
	}

	// Start is called at the beginning of the game
	private void Start(){
		ResetTargetDistance();
	}
	
	// Update is called once per frame
	private void FixedUpdate() {
		// Runs before Move so the moves flag applies in the same step. The model turns after the
		// move, toward a possibly new direction.
		CheckFallToGround();
		Move();
		RotateModel(MoveDirection);
	}

	private void CheckFallToGround(){
		if(GameObject.name == "Sleepwalker" && stopWhenFalling && SleepwalkerState.CurrentState == SleepwalkerState.State.Walking){
			// Applies only to the Sleepwalker while walking. Falling at 3 units per second or
			// faster stops it, and any slower vertical speed lets it walk again.
			moves = !(Rigidbody.velocity.y <= -3);
		}
	}

	// Checks whether the movement reaches or passes the target
	private bool HasReachedGoal(Vector3 position, Vector3 target, Vector3 movement) {
		bool result = false;
		// New distance
		float movementDistanceSq = position.XZSquareMagnitude (movement);
		// Targetdistance
		float targetDistanceSq = position.XZSquareMagnitude (target);
		// See if we are moving towards the target, in case we still want to go back for some reason
		float dotOuter = Vector3.Dot ((target - position).normalized, ActualMoveDirection ());
		// If we moved past the target, or we didn't go closer compared to last attempt we end
		if (dotOuter < 0 || (targetDistanceSq <= movementDistanceSq || lastTargetSquareDistance < targetDistanceSq)) {
			result = true;
		}
		// Always stored, so ResetTargetDistance must follow every reached goal, or the first check
		// against a new target compares with a stale distance.
		lastTargetSquareDistance = targetDistanceSq;
		return result;
	}

	private void ResetTargetDistance(){
		// Infinity makes the "farther than last time" test false on the first call for a new goal.
		lastTargetSquareDistance = Mathf.Infinity;
	}

	// Moves the entity forwards, or if being blown: to the start
	private void Move(){
        // Do not move if layer is paused from respawn
        if (WorldState.CurrentState == WorldState.State.ShortPause && pausesOnRespawn) {
			return;
		}
		// Do not move if time is paused
		if ((WorldState.CurrentState != WorldState.State.Playing && WorldState.CurrentState != WorldState.State.Outro && WorldState.CurrentState != WorldState.State.ShortPause) || TimeManager.IsPaused) {
			// Only Playing, Outro and ShortPause move, and ShortPause has already been excluded
			// above when pausesOnRespawn is set.
			return;
		}

		// Move the entity
		Vector3 regMove = RegularMove();

		// regMove is computed in every state, so Velocity is updated even while blown or jumping.
		switch (state.CurrentState)
        {
			// Spawn in the correct direction and the transition to Walking
		case EntityMovementStates.State.Spawning:
			// Spawning lasts one step: the entity faces the nearest grid direction without moving,
			// then walks.
			MoveDirection = Grid.GetNearestGridDirection(this.Transform.forward);
			this.Transform.LookAt(this.Transform.position + MoveDirection);
			this.state.CurrentState = EntityMovementStates.State.Walking;
			
			break;
		case EntityMovementStates.State.Walking:
			// Do not move if movement is disabled
			if(!moves){
				return;
			}

			// Snapping may cause extra delay when moving into blowing, or when almost in new collision range when turned
            if (state.CurrentSubState != last)
            {
                last = state.CurrentSubState;
            }
			switch(state.CurrentSubState){
			case EntityMovementStates.SubState.None:
				Rigidbody.MovePosition(regMove);
				break;
			case EntityMovementStates.SubState.AboutToBeBlown:
				// Check if we reached the new blow position
				if(HasReachedGoal(Transform.position, currentBlowInformation.BlowerStartPosition, regMove)){
					// Snap to the correct position
					ResetTargetDistance();
					// Assigning Transform.position moves at once instead of waiting for the
					// physics step as MovePosition does, so the snap is in place before the state
					// changes.
					Transform.position = currentBlowInformation.BlowerStartPosition;
					SnapToGrid();
					// Set new state to blowing
					state.CurrentSubState = EntityMovementStates.SubState.None;
					state.CurrentState = EntityMovementStates.State.BeingBlown;

					StartWindSound ();
				}
				else{
					// Move towards the start
					Rigidbody.MovePosition(regMove);
				}
				break;
			case EntityMovementStates.SubState.AboutToJump:
                if (HasReachedGoal(Transform.position, currentJumpInformation.TrampolineStartPosition, regMove))
                {
                    ResetTargetDistance();
                    Transform.position = currentJumpInformation.TrampolineStartPosition;
                    SnapToGrid();
                    state.CurrentSubState = EntityMovementStates.SubState.None;
                    state.CurrentState = EntityMovementStates.State.Jumping;
                }
                else
                {
                    Rigidbody.MovePosition(regMove);
                }
				break;
			}

			switch (state.CurrentSubSubState){
			case EntityMovementStates.SubSubState.AboutToBeTurned:
				// Snaps to the glove once its start is no farther than one walking step.
				// RegularMove is called again here and gives the same position as regMove within
				// this step.
				float regularMoveModifier = Extensions.XZSquareMagnitude (Transform.position, currentGloveInformation.StartPosition);
				float regularMoveDistance = Extensions.XZSquareMagnitude(Transform.position, RegularMove());
				// prevents the entity from 'sliding over' the location, instead it snaps to it if it would 'pass it' in the next update.
				if (regularMoveModifier <= regularMoveDistance){
					Transform.position = currentGloveInformation.StartPosition;
					SnapToGrid ();
					MoveDirection = Grid.GetNearestGridDirection (currentGloveInformation.Direction);
					state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
				}
				break;
			}
			break;
		case EntityMovementStates.State.BeingBlown:
			Vector3 directionToMove = Vector3.zero;
			switch(state.CurrentSubState){
			case EntityMovementStates.SubState.None:
				// Move towards end, since we are also not seeking the new target
				directionToMove = currentBlowInformation.BlowerEndPosition;
                // Storing the current distance here makes the "farther than last time" test in
                // HasReachedGoal compare equal values. While blown toward the end, only
                // overshooting or the target lying behind ends the blow.
                lastTargetSquareDistance = Extensions.XZSquareMagnitude(Transform.position, directionToMove);
                break;
			case EntityMovementStates.SubState.AboutToBeBlown:
				// Move towards end, to prepare swap blow states
				directionToMove = nextBlowInformation.BlowerStartPosition;
				break;
			case EntityMovementStates.SubState.AboutToJump:
				// Move towards the trampoline, to prepare swap states
				directionToMove = currentJumpInformation.TrampolineStartPosition;
				break;
			}
			
			Vector3 moveTowards = BlowMove();
			
			switch (state.CurrentSubSubState){
			case EntityMovementStates.SubSubState.AboutToBeTurned:
				// prevents the entity from 'sliding over' the location, instead it snaps to it if it would 'pass it' in the next update.
				float regularMoveDistance = Extensions.XZSquareMagnitude(Transform.position, moveTowards);
				float regularMoveModifier = Extensions.XZSquareMagnitude (Transform.position, currentGloveInformation.StartPosition);
				// While blown, the turn only changes the direction. The position stays under the
				// blow.
				if (regularMoveModifier <= regularMoveDistance){
					MoveDirection = Grid.GetNearestGridDirection(currentGloveInformation.Direction);
					state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
				}
				break;
			}



            Debug.DrawLine(Transform.position, directionToMove, Color.cyan);
            if (HasReachedGoal(Transform.position, directionToMove, moveTowards))
            {
                ResetTargetDistance();

                // snap position
                Rigidbody.MovePosition(directionToMove.ReplaceY((Transform.position).y));
                SnapToGrid();

				switch (state.CurrentSubState){
				case EntityMovementStates.SubState.None:
					state.CurrentState = EntityMovementStates.State.Walking;
					StopWindSound ();
					break;
				case EntityMovementStates.SubState.AboutToBeBlown:
					// Chained fans: the queued blow becomes current and the queue is emptied.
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
			else{
				Rigidbody.MovePosition(moveTowards);
			}
			break;
		case EntityMovementStates.State.Jumping:
			Vector3 jumpToPlace = JumpMove ();
			switch (state.CurrentSubSubState){
				case EntityMovementStates.SubSubState.AboutToBeTurned:
					// prevents the entity from 'sliding over' the location, instead it snaps to it if it would 'pass it' in the next update.
					float jumpMoveDistance = Extensions.XZSquareMagnitude(Transform.position, jumpToPlace);
					float jumpMoveModifier = Extensions.XZSquareMagnitude (Transform.position, currentGloveInformation.StartPosition);
					if (jumpMoveModifier <= jumpMoveDistance){
						// The direction changes at the step that comes within one jump step of the
						// glove. The position is only snapped to the grid, not moved to the glove.
						SnapToGrid ();
						MoveDirection = Grid.GetNearestGridDirection(currentGloveInformation.Direction);
						state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
					}
					break;
			}

            if (HasReachedGoal(Transform.position, currentJumpInformation.TrampolineEndPosition, jumpToPlace))
            {
                ResetTargetDistance();

                // snap to the correct position
                SnapToGrid();

                // Sets the entity to a correct state.
                switch (state.CurrentSubState)
                {
                    // Entity jumped onto walking ground
                    case EntityMovementStates.SubState.None:
					state.CurrentState = EntityMovementStates.State.Walking;
                    break;
                    // Entity jumped onto blowing ground
                    case EntityMovementStates.SubState.AboutToBeBlown:
				    state.CurrentSubState = EntityMovementStates.SubState.None;
                    state.CurrentState = EntityMovementStates.State.BeingBlown;
                    StartWindSound ();
                    break;
                // The entity jumped onto a trampoline again while in the air
                case EntityMovementStates.SubState.AboutToJump:
				    state.CurrentSubState = EntityMovementStates.SubState.None;
                    // A trampoline reached mid-jump starts the queued jump straight away.
                    currentJumpInformation = nextJumpInformation;
                    break;
                }

                // Having this statement before entity actually jumped caused problems despite being more logical
                // Make the entity die if they did not land safe
                if (!hasSafeLanding && PlayAnimation != null) {
                    PlayAnimation.Invoke(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.JumpedToDeath));
                    SleepwalkerState.SetState(SleepwalkerState.State.Dead);
                } else {
                    hasSafeLanding = false;
                }
            }
            else
            {
                Rigidbody.MovePosition(jumpToPlace);
            }
            break;
		}
	}

    // Calculates how far the entity moves when jumping while in a jump state
    private Vector3 JumpMove() {
		// The horizontal part travels at the start height toward the end point, faster than
		// walking by MaximumAddedJumpSpeed. The arc height is added separately below.
		currentJumpInformation.LerpJump = Vector3.MoveTowards(currentJumpInformation.LerpJump, currentJumpInformation.TrampolineEndPosition.ReplaceY(currentJumpInformation.TrampolineStartPosition.y), (speed + currentJumpInformation.MaximumAddedJumpSpeed) * Time.deltaTime);
		// Share of the horizontal distance covered, e.g. 1 of 4 units gives 0.25. Start and end
		// must differ in X or Z, otherwise this divides by zero.
		float percentageCompletedJump = currentJumpInformation.LerpJump.XZMagnitude(currentJumpInformation.TrampolineStartPosition) / currentJumpInformation.TrampolineStartPosition.XZMagnitude(currentJumpInformation.TrampolineEndPosition);
		Vector3 moveToPlace = currentJumpInformation.LerpJump + new Vector3(0, currentJumpInformation.JumpMethodDelegate(percentageCompletedJump), 0);
		return moveToPlace;
	}
	
	// Calculates how far the entity moves when in a walking state, still affected by grids when turning.
    
	private Vector3 RegularMove(){
		// A per-step displacement, e.g. speed 3 at a 0.02 s step gives 0.06 units.
		Velocity = (MoveDirection * (speed * Time.deltaTime));
		return this.Transform.position + Velocity;
	}

	// Calculates how far the entity will be moved when blown.
	private Vector3 BlowMove() {
        Vector3 directionToMove = Vector3.zero;

        // These targets must stay the same as the ones Move picks for BeingBlown, or the speed
        // curve and the arrival check aim at different points.
        switch(state.CurrentSubState){
            case EntityMovementStates.SubState.None:
                // Move towards end, since we are not seeking the new target yet
                directionToMove = currentBlowInformation.BlowerEndPosition;
                break;
            case EntityMovementStates.SubState.AboutToBeBlown:
                // Move towards end, to prepare swap blow states
                directionToMove = nextBlowInformation.BlowerStartPosition;
                break;
			case EntityMovementStates.SubState.AboutToJump:
                    // Move towards the trampoline, to prepare swap states
                    directionToMove = currentJumpInformation.TrampolineStartPosition;
                    break;
        }
		
		// Squared remaining distance over squared full distance from the blower start: with 4
		// units in total and 1 left, t is 1/16, not 1/4. When the target equals the blower start
		// this is 0/0 or x/0, hence the fallback below. In the AboutToBeBlown and AboutToJump
		// cases the target is not the end of the current blower, so t can exceed 1.
		float t = (directionToMove - Transform.position).sqrMagnitude / (directionToMove - currentBlowInformation.BlowerStartPosition).sqrMagnitude;

		if (float.IsNegativeInfinity(t) || float.IsPositiveInfinity (t) || float.IsNaN (t)) {
			t = 1;
		}
		// Move back to the 'end' position.
		float backwardsSpeed = speed + currentBlowInformation.BlowMethodDelegate (t) * currentBlowInformation.MaximumAddedBlowSpeed;
		// Moves along the blow direction rather than toward the target, so arrival is found by
		// HasReachedGoal detecting the pass, and the position is snapped afterwards.
		Vector3 moveTowards = Transform.position + currentBlowInformation.BlowDirection * (backwardsSpeed * Time.deltaTime);
		return moveTowards;
	}
	
	// Adjusts height of position from current position
	private Vector3 PositionToProperY(Vector3 position){
		return new Vector3(position.x, Transform.position.y, position.z);
	}

	// Function to rotate the model
	public void RotateModel(Vector3 targetDirection){
		RotateModel (targetDirection, false);
	}

	// Rotate the model towards a new direction
	public void RotateModel(Vector3 targetDirection, bool instant) {
		// A zero direction has no angle to turn to, so nothing rotates.
		if (model == null || targetDirection.magnitude == 0) return;

		float minAngle = MinimumRotation(new Vector2(model.forward.x, model.forward.z), new Vector2(targetDirection.x, targetDirection.z));

		// Turns at most rotationSpeed * deltaTime per step unless instant. At 30 degrees per
		// second and a 0.02 s step that is 0.6 degrees, so a 90 degree turn takes 3 seconds.
		if (minAngle < 0) {
			model.Rotate (model.up, instant ? minAngle : Mathf.Max (minAngle, - rotationSpeed * Time.deltaTime));
		} else {
			model.Rotate (model.up, instant ? minAngle : Mathf.Min (minAngle, rotationSpeed * Time.deltaTime));
		}
	}


	// Called when the entity enters a trigger
	private void OnTriggerEnter(Collider other) {
		HandleSolidObjectCollision (other);
		HandleSpecialObjectCollision (other);
	}

	// Called when the entity exits a trigger
	private void OnTriggerExit(Collider other) {
		// Leaving an IgnoreWalls trigger always sets the flag to true, even if the entity started
		// with it false.
		if (other.tag == "IgnoreWalls"){
			affectedByInvisibleWalls = true;
		}
	}
	
	// Handle colliding with solid objects
	private void HandleSolidObjectCollision(Collider other) {
		// Sets the flags that confirm if the entity is affected by invisible walls, if it does not have a flag, it ignores the invisible wall
		if (other.tag == "IgnoreWalls") {
			affectedByInvisibleWalls = false;
			return;
		}
		// Only solid objects, moveable boxes, portals and invisible walls are handled
		if (other.tag != "SolidObject" && other.name != "Proto_moveable box" && other.tag != "PortalEntry"
		    && other.tag != "InvisibleWall") {
			return;
		}
		// Check if the entity is affected by invisible walls
		if (other.tag == "InvisibleWall" && !affectedByInvisibleWalls) {
			return;
		}

		// If the entity entered a portal and transport it to the correct place
		if (other.tag == "PortalEntry") {
			// The entity is placed in front of the destination's Portal child, snapped to a whole
			// grid position and facing opposite its right axis. The model turns at once, so no
			// gradual rotation is shown.
			PortalScript newPortalScript = other.GetTopLevelTransform().FindChild("Portal").GetComponent<PortalScript>();
			Vector3 destinationPosition = Grid.GetNearestWholeGridPosition(newPortalScript.FrontPosition ());

			MoveDirection = Grid.GetNearestGridDirection(-newPortalScript.Transform.right);
			Transform.position = destinationPosition;
            RotateModel(MoveDirection, true);
            return;
		}

        switch (state.CurrentState) {

            case EntityMovementStates.State.Walking:
                // Tell the model to play the colliding animation
                if(PlayAnimation != null) PlayAnimation(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Colliding));
                // Change direction
                Collide();

                // If the Sleepwalker crashes we want the sound to play.
                if(soundScript != null) {
				    AudioClip clip = soundScript.PlayRandom();
                    if (snoreSound != null && clip != null){
					    snoreSound.Silence(clip.length);
				    }
			    }
			    if (clockSounds != null) {
					clockSounds.PlayRandomCollision();
				}
			break;

            case EntityMovementStates.State.BeingBlown:
                // Snap if we are blown into an obstacle
                Extensions.SnapWholePosition(this.Transform, -ActualMoveDirection(), null);
            break;
        }
		
		
	}
	
	// Makes the entity choose a new direction to go in
	private void Collide(){
		Collide (false);
	}
	
	// Makes the entity choose a new direction to go in, left or right
	private void Collide(bool left){
		// Smallest step is towards left or right, can make particular location dependent directions later
        int newDirection;
        if (left){
			// Adding Length - 1 instead of subtracting 1 keeps the value non-negative, e.g.
			// forward (0) goes to left (3).
			newDirection = (directions.IndexOf (MoveDirection) + directions.Length - 1) % directions.Length;
		} else {
			// A right turn is clockwise: forward, right, back, left.
			newDirection = (directions.IndexOf (MoveDirection) + 1) % directions.Length;
		}
		MoveDirection = directions[newDirection];
		Extensions.SnapWholePosition(this.Transform, null);
	}

	// Changes the move direction without the transistion, for when forcibly changing directions
	public void SetInstantMoveDirection(Vector3 moveDirection)
	{
		MoveDirection = moveDirection;
		RotateModel(MoveDirection, true);
	}
	
	// Handle colliding with special objects
	private void HandleSpecialObjectCollision(Collider collider) {
        // Fan Blower check
        if (affectedByWind && collider.tag == "FanBlower") {
			FanBlower fanBlower = collider.transform.parent.GetComponent<FanBlower>();
			BlowInformation blowInformation = fanBlower.GetBlowInformation(Transform.position, entityHeight);

            switch (state.CurrentState) {
                // Walking or Jumping replaces the current blow. An entity already blown queues it
                // as the next blow.
                case EntityMovementStates.State.Walking:
                case EntityMovementStates.State.Jumping:
                    currentBlowInformation = blowInformation;
                    break;

                case EntityMovementStates.State.BeingBlown:
                    nextBlowInformation = blowInformation;
                    break;
            }

			Vector3 moveDirection = Grid.GetNearestGridDirection (ActualMoveDirection());
			Vector3 targetBlowInformationDirection = Grid.GetNearestGridDirection(blowInformation.BlowerStartPosition - Transform.position);
			// Grid direction to the blower start from a point containingCollisionRange behind the
			// entity. With a range of 0 it equals the direct direction, so the second test below
			// then only matches when moving straight away from the blower start.
			Vector3 reverseContainingCollisionRangeDirection = Grid.GetNearestGridDirection (blowInformation.BlowerStartPosition - (Transform.position - moveDirection * containingCollisionRange));

			// If the entity already faces the blower start, it keeps walking into it. Otherwise,
			// if it is aligned along the axis from the offset point, it snaps with the reversed
			// direction first. In any other case the blow information is stored but the sub state
			// is left as it is.
			if (moveDirection == targetBlowInformationDirection) {
				state.CurrentSubState = EntityMovementStates.SubState.AboutToBeBlown;
			} else if (moveDirection == reverseContainingCollisionRangeDirection || moveDirection == - reverseContainingCollisionRangeDirection) {
				Extensions.SnapWholePosition(this.Transform, -moveDirection, null);
				state.CurrentSubState = EntityMovementStates.SubState.AboutToBeBlown;
			}
        // Trampoline check
        } else if (affectedByTrampoline && collider.tag == "Trampoline") {
            Trampoline trampoline = collider.GetComponent<Trampoline>();

            switch (state.CurrentState) {
                case EntityMovementStates.State.Walking:
                case EntityMovementStates.State.BeingBlown:
                    currentJumpInformation = trampoline.GetJumpInformation(entityHeight);
                    break;
                    
                case EntityMovementStates.State.Jumping:
                    nextJumpInformation = trampoline.GetJumpInformation(entityHeight);
                break;

                default:
                    break;
            }
            
            // In any state other than those above, AboutToJump is still set but the jump
            // information is not updated.
            state.CurrentSubState = EntityMovementStates.SubState.AboutToJump;
		} else if (affectedByGlove && collider.name == "Glove"){
			currentGloveInformation = collider.GetComponent<GloveDirectionChanger>().GetGloveInformation(entityHeight);
			state.CurrentSubSubState = EntityMovementStates.SubSubState.AboutToBeTurned;
		} else if (affectedByPillow && collider.name == "Pillow") {
            hasSafeLanding = true;
        }
    }

    private void StartWindSound() {
        
    }

    private void StopWindSound() {
        
    }

	// Get the move direction based on the current state
	// Walking -> The current walking direction
	// BeingBlown -> The direction from the start of the blowing object to the end of the blowing object
	// Jumping -> The direction towards the endpart of the trampoline
	// Other states -> Vector3.zero
	public Vector3 ActualMoveDirection(){
		// HasReachedGoal also uses this. In other states it returns zero, so that dot product is 0
		// and does not end a goal on its own.
		switch (state.CurrentState) {
		case EntityMovementStates.State.Walking:
			return MoveDirection;
		case EntityMovementStates.State.BeingBlown:
			return currentBlowInformation.BlowDirection;
		case EntityMovementStates.State.Jumping:
			return currentJumpInformation.JumpDirection;
		default:
			return Vector3.zero;
		}
	}
	
	// Snaps the entity to the grid
	private void SnapToGrid(){
		Extensions.SnapWholePosition (this.Transform, null);
	}

	public static float MinimumRotation(Vector2 currentDirection, Vector2 targetDirection) {
		// Determine the angle between the vectors
		float currentAngle = Mathf.Atan2 (currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
		float targetAngle = Mathf.Atan2 (targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;

		// Turning to angle B from A do we go left or right?
		float adiff = (targetAngle - currentAngle - 360) % 360;
		float bdiff = 360 + adiff;

		// If differance is not in 180 range, it can result in weird turns
		return - (Mathf.Abs(adiff) <= Mathf.Abs(bdiff) ? adiff : bdiff);
	}
}
