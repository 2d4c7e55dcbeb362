/*
 * Moves the player across the end scene from mouse, touch or gamepad input, and keeps its state
 * flags in sync. Update and HandleInput turn raw input into InputState, and LateUpdate also
 * catches a mouse release. FixedUpdate waits until no ObjectSpawner is interpolating. It then
 * checks the ground, re-centres the hidden movement plane on the player and moves the rigidbody
 * toward the pointer's hit on that plane or along the stick. Finally it times how long the player
 * stays idle. PlayerState is written from several places, so the call order in HandleStates
 * decides which state wins each physics step.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class EndScenePlayerMovement : Script
{
    /// <summary>
    /// Scale factor that turns a percentage into a fraction of the screen size.
    /// </summary>
    private const float INV100 = 0.01f;

    public LayerMask groundMask;

    public float minMovementSpeed = 1.0F;
    public float maxMovementSpeed = 4.0f;

    public float moveSafeZoneSquareRadius = 2e4F;
    public float rotateSafeZoneSquareRadius = 1e2F;

    public float longIdleTimeout = 10;

    public Transform rotationPrefab;

    public float touchDelta = 10f;

    public float moveTouchTime = 0.5f;

    public bool enableJoystick = false;

    /// <summary>
    /// Radius of the interaction circle, as a percentage of screen width.
    /// </summary>
    public float interactionZoneSize = 4f;

    /// <summary>
    /// Squared radius of the circular zone around the player.
    /// </summary>
    private int interactionZoneSquareRadius;

    private ControllerHandler controllerHandler;

    Credits3D credits3D;

    /// <summary>
    /// Time of the last physics step in which the player was neither Idle nor LongIdle.
    /// </summary>
    private float idleStart;

    private bool isMoving;
    public bool IsMoving
    {
        get
        {
            return isMoving;
        }

        // The early return keeps accelerationStartTime from being reset every frame. Only a change
        // from false to true restarts the speed ramp.
        private set
        {
            if (value == isMoving)
            {
                return;
            }

            isMoving = value;
            if (isMoving)
            {
                accelerationStartTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Seconds for the mouse-driven speed to ramp from minMovementSpeed to maxMovementSpeed.
    /// </summary>
    public float accelerationDuration = 0.5f;

    /// <summary>
    /// Instance of rotationPrefab on layer 27, which the mouse ray is cast against to find a target
    /// point.
    /// </summary>
    private Transform movementPlane;

    private Camera mainCamera;

    private HUDController hud;

    public PhysicMaterial noFriction;
    public PhysicMaterial normalFriction;

    private float colliderRadius;

    private bool useTouchInput = false;

    public bool debug = false;

    private float accelerationStartTime;

    private ObjectSpawner[] objectSpawners;

    /// <summary>
    /// Rotation applied both to the movement plane and to the gamepad stick direction.
    /// </summary>
    public Quaternion AddedRotation { get; set; }

    public GroundState GroundState { get; set; }

    /// <summary>
    /// Written by HandleInput and LateUpdate, and read by HandleMovement, which moves only in
    /// FreeMovement.
    /// </summary>
    public InputState InputState { get; set; }

    public bool InInteractionZone { get; private set; }

    public void Start()
    {
        PlayerState.SetState(PlayerState.InteractingState.Idle);
        isMoving = false;
        accelerationStartTime = 0;

        hud = GameObject.Find("HUD").GetComponent<HUDController>();

        mainCamera = Camera.main;

        // The plane starts at the origin. RotateMovementPlane moves it onto the player every
        // physics step.
        movementPlane = Instantiate(rotationPrefab, Vector3.zero, Quaternion.identity) as Transform;
        movementPlane.gameObject.layer = 27; //"MovementPlane"

        var cachedCollider = GetComponent<Collider>() as SphereCollider;
        // The extra 0.25 lets the ground ray reach slightly past the bottom of the sphere, so
        // small gaps still count as grounded.
        colliderRadius = cachedCollider.radius + 0.25f;

        GroundState = GroundState.Floor;

        // Cast to int by rounding, so the comparison in IsTouchInInteractionZone uses whole
        // pixels.
        var intRadius = Mathf.RoundToInt(Screen.width * INV100 * interactionZoneSize);
        interactionZoneSquareRadius = intRadius * intRadius;

        objectSpawners = FindObjectsOfType<ObjectSpawner>();

        controllerHandler = ControllerHandler.Instance;

        credits3D = FindObjectOfType<Credits3D>();
    }

    /// <summary>
    /// True when no spawner is interpolating. With no spawners it returns true at once.
    /// </summary>
    public bool SpawnersDone()
    {
        var spawnersDone = true;
        foreach (var objectSpawner in objectSpawners)
        {
            if (objectSpawner.interpolating)
            {
                spawnersDone = false;
                break;
            }
        }

        return spawnersDone;
    }

    public void FixedUpdate()
    {
        // Player logic is held back until every spawner has finished placing its objects.
        if (!SpawnersDone())
        {
            return;
        }

        switch (WorldState.CurrentState)
        {
            case WorldState.State.ShortPause:
            case WorldState.State.Playing:
            case WorldState.State.GameOver:
                HandleStates();
                break;
            case WorldState.State.Losing:
            case WorldState.State.Outro:
                // During Losing and Outro the player is kept Idle with IsMoving false, and no
                // input is processed.
                SetStateToIdle();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// CheckFallingState runs first and may set Idle, so HandleMovement can then override it with
    /// Walking. The idle timer is checked last so it sees the final state of the step.
    /// </summary>
    private void HandleStates()
    {
        CheckFallingState();

        RotateMovementPlane();

        HandleMovement();

        if ((PlayerState.CurrentState != PlayerState.State.Idle) &&
            (PlayerState.CurrentState != PlayerState.State.LongIdle))
        {
            // Any non-idle state pushes idleStart forward. LongIdle is reached only after
            // longIdleTimeout seconds in a row of Idle.
            idleStart = Time.time;
        }

        HandleIdle();
    }

    private void HandleIdle()
    {
        if (Time.time - idleStart > longIdleTimeout)
        {
            PlayerState.SetState(PlayerState.State.LongIdle);
        }
    }

    void CheckFallingState()
    {
        // Casts down from the rigidbody centre over colliderRadius, against groundMask only.
        var ray = new Ray(GetComponent<Rigidbody>().position, Vector3.down);

        if (Physics.Raycast(ray, colliderRadius, groundMask))
        {
            // On ground, friction is restored and the state is set to Idle. HandleMovement may
            // replace that state later in the same step.
            GetComponent<Collider>().material = normalFriction;
            PlayerState.SetState(PlayerState.State.Idle);
        }
        else
        {
            // While dropping or picking up, a missing ground hit leaves the state and the friction
            // unchanged.
            if ((PlayerState.CurrentInteractingState == PlayerState.InteractingState.Dropping) ||
                (PlayerState.CurrentInteractingState == PlayerState.InteractingState.PickingUp))
            {
                return;
            }
            PlayerState.SetState(PlayerState.State.FallingLong);
            // A frictionless collider keeps the airborne player from sticking to walls.
            GetComponent<Collider>().material = noFriction;
        }
    }

    /// <summary>
    /// Linear ramp from min/max up to 1. For example, min 1, max 4 and duration 0.5 at 0.25 s give
    /// 0.25 + 0.5 × 0.75 = 0.625.
    /// </summary>
    private float GetAccelerationFactor()
    {
        var factor = minMovementSpeed / maxMovementSpeed;
        var timeFactor = (Time.time - accelerationStartTime) / accelerationDuration;
        // A zero duration with zero elapsed time gives 0/0. That case is treated as full speed,
        // and a positive elapsed time gives infinity, which the clamp turns into 1.
        if (float.IsNaN(timeFactor))
        {
            timeFactor = 1f;
        }

        timeFactor = Mathf.Clamp01(timeFactor);

        return factor + timeFactor * (1f - factor);
    }

    private void HandleMovement()
    {
        // Input inside the central zone, or any non-FreeMovement state, stops movement and clears
        // IsMoving.
        if (InputState != InputState.FreeMovement || !InputAllowed())
        {
            IsMoving = false;
            return;
        }

        var ray = mainCamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;

        if (controllerHandler.ControllerEnabled)
        {
            if (controllerHandler.MovedLeftStick())
            {
                if (PlayerState.CurrentState != PlayerState.State.FallingLong)
                {
                    PlayerState.SetState(PlayerState.State.Walking); // Ignore this when falling
                }

                // The stick's vertical axis maps to world x and its horizontal axis to world z.
                var focusPos = new Vector3(controllerHandler.JoyVertical, 0, controllerHandler.JoyHorizontal);

                // The stick vector is turned by AddedRotation and a fixed −45° yaw, then capped at
                // length 1, so a diagonal does not move faster.
                focusPos = AddedRotation*Quaternion.Euler(0, -45, 0)*focusPos;

                focusPos = Vector3.ClampMagnitude(focusPos, 1.0f);

                var lookingPosition = Transform.position + focusPos;

                // Stick movement uses the full maxMovementSpeed with no acceleration ramp.
                GetComponent<Rigidbody>().MovePosition(Transform.position + focusPos*maxMovementSpeed*Time.deltaTime);

                if ((GroundState == GroundState.Slope) &&
                    (PlayerStateUtility.IsPickedUp(PlayerState.CurrentInteractingState)))
                {
                    // On a slope while carrying something, the look target is flattened to the
                    // player's own height so the body stays upright.
                    Transform.LookAt(lookingPosition.ReplaceY(transform.position.y), Vector3.up);
                }
                else
                {
                    Transform.LookAt(lookingPosition, -Vector3.down);
                }
            }
        }
        else if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 27)) //27 = "MovementPlane" layer
        {
            // Vector from the player to the point under the pointer on the movement plane.
            var direction = hit.point - Transform.position;

            // A target closer than one unit leaves the player in place and does not change
            // IsMoving.
            if (direction.magnitude < 1.0f)
            {
                return;
            }

            // Speed is maxMovementSpeed times the ramp factor from GetAccelerationFactor.
            GetComponent<Rigidbody>().MovePosition(Transform.position + GetModifiedDirection(direction) * maxMovementSpeed * GetAccelerationFactor() *
                Time.deltaTime);
            if (PlayerState.CurrentState != PlayerState.State.FallingLong)
            {
                PlayerState.SetState(PlayerState.State.Walking); // Ignore this when falling
            }
            
            // Only yaw is left free, so physics cannot tip the player over while it walks.
            Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

            IsMoving = true;
            InputState = InputState.FreeMovement;

            if (direction.sqrMagnitude < 0.25f*0.25f)
            {
                return;
            }

            // Pitch and roll are cleared before LookAt turns the player toward the target.
            var eulerAngles = Transform.eulerAngles;
            eulerAngles.x = 0;
            eulerAngles.z = 0;
            Transform.eulerAngles = eulerAngles;

            if ((GroundState == GroundState.Slope) &&
                (PlayerStateUtility.IsPickedUp(PlayerState.CurrentInteractingState)))
            {
                Transform.LookAt(hit.point.ReplaceY(transform.position.y), Vector3.up);
            }
            else
            {
                Transform.LookAt(hit.point, -Vector3.down);
            }
        }
    }

    private void SetStateToIdle()
    {
        PlayerState.SetState(PlayerState.State.Idle);
        IsMoving = false;
    }

    /// <summary>
    /// Normalizes the vector and then zeroes x and y, so only world z remains. For example, (3,0,4)
    /// gives (0,0,0.8).
    /// </summary>
    Vector3 GetModifiedDirection(Vector3 vector)
    {
        Vector3 modifiedDirection = vector.normalized;
        modifiedDirection.x = 0;
        modifiedDirection.y = 0;

        return modifiedDirection;
    }

    public void Update()
    {
        // Back, Escape or, on Apple TV, the Pause button leave the credits. This check runs even
        // while the game is paused.
        if (controllerHandler.Back || Input.GetKeyDown(KeyCode.Escape) || (GlobalVariables.IsAppleTV && controllerHandler.Pause))
        {
            credits3D.GoBack();
        }

        if (TimeManager.CurrentState == TimeManager.State.Paused)
        {
            return;
        }

        HandleInput();
    }

    private void HandleInput()
    {
        // Fast-forward outside the credits forces the player to Idle. Input is still read below.
        if (TimeManager.FastForward && !SceneManager.Instance.IsCredits)
        {
            SetStateToIdle();
        }

        // Updated before the HUD lock check, so the value stays current while input is locked.
        InInteractionZone = IsTouchInInteractionZone();

        if (hud.PlayerLock())
        {
            InputState = InputState.Idle;
            return;
        }

        if (controllerHandler.ControllerEnabled)
        {
            // While fast-forwarding, the stick is ignored and the state falls back to Idle.
            if (controllerHandler.MovedLeftStick() && !TimeManager.FastForward)
            {
                InputState = InputState.FreeMovement;
            }
            else
            {
                InputState = InputState.Idle;
            }
        }
        else if (useTouchInput)
        {
            // With no touches the previous InputState is kept.
            if (Input.touches.Length == 0)
            {
                return;
            }

            var touch = Input.GetTouch(0);

            if (debug)
            {
                Log.Debug("Number of touches: " + Input.touches.Length);
            }

            // Only the first touch counts. Began, Stationary and Moved all mean the player should
            // keep moving.
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    InputState = InputState.FreeMovement;
                    break;
                case TouchPhase.Stationary:
                case TouchPhase.Moved:
                    InputState = InputState.FreeMovement;
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    InputState = InputState.Idle;
                    break;
            }
        }
        else
        {
            if (Input.GetButtonDown("Mouse Move"))
            {
                InputState = InputState.FreeMovement;
            }
            if (Input.GetButtonUp("Mouse Move"))
            {
                InputState = InputState.Idle;
            }
        }
    }

    /// <summary>
    /// Converts percentages to pixels, e.g. (50, 50) on a 1920×1080 screen gives (960, 540).
    /// </summary>
    private Vector2 GetPercentageFromVector(Vector2 vector)
    {
        return new Vector2(Screen.width*INV100*vector.x, Screen.height*INV100*vector.y);
    }

    public void LateUpdate()
    {
        if (TimeManager.CurrentState == TimeManager.State.Paused)
        {
            return;
        }

        if (hud.PlayerLock())
        {
            return;
        }

        if (useTouchInput)
        {
            return;
        }

        // Repeats the button-up check from HandleInput after all Updates have run.
        if (Input.GetButtonUp("Mouse Move"))
        {
            InputState = InputState.Idle;
        }
    }

    private void RotateMovementPlane()
    {
        var pos = Transform.position;

        movementPlane.position = pos;
        // The rotation is reset before the world-space Rotate, so AddedRotation is applied
        // absolutely rather than added onto last step's rotation.
        movementPlane.rotation = Quaternion.identity;
        movementPlane.Rotate(AddedRotation.eulerAngles, Space.World);
    }

    /// <summary>
    /// Compares the player's screen position with the pointer position against the squared radius
    /// from Start.
    /// </summary>
    public bool IsTouchInInteractionZone()
    {
        // With touch input and no finger on screen, the pointer counts as outside the zone.
        if (useTouchInput && Input.touches.Length == 0)
        {
            return false;
        }

        var pixelPos = Camera.main.WorldToScreenPoint(transform.position).XY();
        var curPos = useTouchInput ? Input.GetTouch(0).position : Input.mousePosition.XY();
        return (pixelPos - curPos).sqrMagnitude < interactionZoneSquareRadius;
    }

    public bool InputAllowed()
    {
        //This check determines if the pointer is outside the circular zone around the screen center
        var pixelCenter = new Vector2(Screen.width/2, Screen.height*0.46f);
        Vector2 mousePosition;
        if (useTouchInput && Input.touches.Length > 0)
        {
            mousePosition = Input.GetTouch(0).position;
        }
        else
        {
            mousePosition = Input.mousePosition.XY();
        }

        return (pixelCenter - mousePosition).sqrMagnitude >= 2e3f;
    }

    public bool MouseInMoveSafeZone()
    {
        var ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Only colliders on layer 30 that are also tagged SafeZone count.
        var layerMask = 1 << 30;// Safezone

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
        {
            if (hit.collider.tag == "SafeZone")
            {
                return true;
            }
        }
        return false;
    }

    private bool MouseInRotateSafeZone()
    {
        // Distance is measured in GUIScaleUtility coordinates from the GUI centre. The default of
        // 100 is a radius of 10 units.
        return (new Vector2(GUIScaleUtility.WIDTH * 0.5f, GUIScaleUtility.HEIGHT * 0.5f) - GUIScaleUtility.GetMousePosition()).sqrMagnitude < rotateSafeZoneSquareRadius;
    }
}
