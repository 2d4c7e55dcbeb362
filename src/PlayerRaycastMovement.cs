using System.Linq;
using UnityEngine;

public class PlayerRaycastMovement : Script
{
    #region variables
    /// <summary>
    /// This multiplies a percentage to get a fraction.
    /// </summary>
    private const float INV100 = 0.01f;

    public float minMovementSpeed = 1;
    public float maxMovementSpeed = 4; //Udes når spilleren rører venstre stick i den tilhørende retning
    public float accelerationDuration = 0.5f; //hvor lang tid der tager for at lave accelerationen
    /// <summary>
    /// Indeholde player rotations retningerne
    /// </summary>
    private Vector3[] directions = { new Vector3(1, 0, 1).normalized, new Vector3(1, 0, -1).normalized, new Vector3(-1, 0, 1).normalized, new Vector3(-1, 0, -1).normalized };

    public LayerMask groundMask;
    public LayerMask deadzoneMask;
    public float moveSafeZoneSquareRadius = 20000;
    public float rotateSafeZoneSquareRadius = 100;
    public float longIdleTimeout = 10;

    public Transform rotationPrefab;

    // Det normale Physics Material skal bruges som det er i editoren
    public PhysicMaterial noFriction;
    public PhysicMaterial normalFriction;

    private Vector3 wallNormal = Vector3.zero;
    private Vector3 lastSnapDirection = Vector3.zero;
    private Quaternion lastAddedRotation = Quaternion.identity;

    private float lastFallVelocity;
    private float? inAirStart;

    private bool isMoving;

    /// <summary>True, hvis spilleren er i luften.</summary>
    private bool inAir;

    private Transform movementPlane;
    private Camera mainCamera;
    private PlayerGravityHandler playerGravity;
    private HUDController hud;
    private float colliderRadius;

    private PlayerInteraction playerInteraction;

    private bool useTouchInput = false;
    private bool useControllerOnly = false;
    private float moveTouchStart = 0;
    public float touchDelta = 10;
    public float moveTouchTime = 0.5f;
    public float interactionZoneSize = 4f;
    private bool isInteracting = false;
    public bool debug = false;
    private float accelerationStartTime;
    public bool enableJoystick;

    private CameraZoomPinch cameraZoomPinch;
    private PlayerLeash leash;
    private ObjectSpawner[] objectSpawners;
    private ControllerHandler controllerHandler;

    private float idleStart;
    #endregion

    #region properties

    /// <summary>
    /// Den rotation vi skal tilføje/fratrække for at rotere hvor spilleren skal bevæge sig hen.
    /// </summary>
    public Quaternion AddedRotation { get; set; }


    /// <summary>True, hvis spilleren er ved at bevæge sig til en destination, der ikke er spilllerens nuværende position.</summary>
    public bool IsMoving {
        get { return isMoving; }
        private set {

            // Returning early means the acceleration timer only restarts on a change from not
            // moving to moving.
            if (value == isMoving)
                return; // Ingenting skal opdateres hvis værdien ikke har ændret sig

            isMoving = value;

            if (isMoving) {
                accelerationStartTime = Time.time;
            }

        }
    }

    public GroundState GroundState {
        get;
        set;
    }

    public InputState InputState {
        get;
        set;
    }

    public bool InInteractionZone {
        get;
        private set;
    }

    #endregion

    #region methods

    public void Start() {
        inAir = true;
        leash = GetComponentInChildren<PlayerLeash>();
        // This writes the field directly, so the setter's acceleration restart does not run.
        isMoving = false;
        accelerationStartTime = 0f;
        playerInteraction = GetComponent<PlayerInteraction>();
        controllerHandler = ControllerHandler.Instance;
        hud = GameObject.Find("HUD").GetComponent<HUDController>();
        mainCamera = Camera.main;
        playerGravity = GetComponent<PlayerGravityHandler>();
        // Spawner movementPlane
        movementPlane = Instantiate(rotationPrefab, Vector3.zero, Quaternion.identity) as Transform;

        // Layer 27 is the layer the mouse ray in HandleMovement casts against (mask 1 << 27), so
        // this plane is what gives the pointer a world target.
        movementPlane.gameObject.layer = 27;

        // The ground ray reaches 0.25 units past the sphere's surface, so small bumps still count
        // as ground. The cast requires the player's collider to be a SphereCollider.
        colliderRadius = ((SphereCollider)GetComponent<Collider>()).radius + 0.25f;

        GroundState = GroundState.Floor;

        cameraZoomPinch = mainCamera.GetComponent<CameraZoomPinch>();
        objectSpawners = FindObjectsOfType<ObjectSpawner>();
        AddedRotation = Quaternion.identity;
    }
    /// <summary>
    /// Checker om alle spawner scripts ikke længere interpolere (at de altså er færdige).
    /// </summary>
    /// <returns><c>true</c>, hvis alle spawner scripts er færdige.</returns>
    public bool SpawnersDone() {
        // With no spawners, or only disabled ones, this reports done.
        bool spawnersDoneInterpolating = true;
        foreach (ObjectSpawner spawner in objectSpawners) {
            if (spawner.enabled && spawner.interpolating) {
                spawnersDoneInterpolating = false;
                break;
            }
        }
        return spawnersDoneInterpolating;
    }


    public void FixedUpdate() {
        // Kun bevæg spilleren hvis det nuværende world state er Playing, ShortPause eller GameOver
        switch (WorldState.CurrentState) {

            case WorldState.State.GameOver:
            case WorldState.State.ShortPause:
            case WorldState.State.Playing:
                HandleStates();
                break;
            // Losing and Outro force Idle every physics step, which also stops movement.
            case WorldState.State.Losing:
            case WorldState.State.Outro:
                SetStateToIdle();
                break;
                
        }

    }
    /// <summary>
    /// Bruges til at styre, hvad der sker i forhold til spillerens state.
    /// </summary>
    private void HandleStates() {
        switch (PlayerState.CurrentState) {
            case PlayerState.State.FallingLong:
            case PlayerState.State.FallingShort:
            case PlayerState.State.Walking:
            case PlayerState.State.LongIdle:
                CheckFallingState();
                RotateMovementPlane();
                HandleMovement();
                break;
            case PlayerState.State.Idle:
                // The timeout is checked before the ground check, so idleStart set on an earlier
                // step is what gets measured.
                HandleIdle();
                CheckFallingState();
                RotateMovementPlane();
                HandleMovement();
                break;
            // Landing lasts one physics step before it turns into Idle.
            case PlayerState.State.Landing:
                SetStateToIdle();
                break;
        }
    }
    /// <summary>
    /// Checker spillerens idle state og ændre til LongIdle hvis spiller ikke har rørt scene de sidste 10 sekunder.
    /// </summary>
    private void HandleIdle() {

        // The time is in seconds since idleStart, which is set whenever the state becomes Idle
        // through this class.
        if (Time.time - idleStart > longIdleTimeout) {
            PlayerState.SetState(PlayerState.State.LongIdle);
        }
    }
    /// <summary>
    /// Bruges til at styre, hvad der sker i forhold til spillerens faldende state.
    /// </summary>
    private void CheckFallingState() {
        Ray fallCheck = new Ray(GetComponent<Rigidbody>().position, playerGravity.gravityDirection);
        // The velocity is turned back into the frame before AddedRotation, so y is the speed along
        // the current gravity axis, whatever way gravity points.
        float localGravityVelocity = (Quaternion.Inverse(AddedRotation) * Rigidbody.velocity).y;
        float localGravitySpeed = Mathf.Abs(localGravityVelocity);
        // Hvis vi er på jorden
        if (Physics.Raycast(fallCheck, colliderRadius, groundMask)) {
            GetComponent<Collider>().material = normalFriction;
            inAir = false;
            // Hvis Idle er vi stadigvæk ikke faldende
            if (!PlayerStateUtility.IsIdle(PlayerState.CurrentState)) {
                idleStart = Time.time;
                PlayerState.SetState(PlayerState.State.Idle);
            }
        }
        // Hvis vi IKKE er på jorden
        else {
            // While an object is being picked up, held or dropped, the fall state is left alone
            // and friction is removed.
            if (PlayerState.CurrentInteractingState == PlayerState.InteractingState.Dropping
                || PlayerState.CurrentInteractingState == PlayerState.InteractingState.PickingUp
                || PlayerState.CurrentInteractingState.IsPickedUp()) {
                GetComponent<Collider>().material = noFriction;
                return;
            }

            switch (PlayerState.CurrentState) {
                case PlayerState.State.FallingLong:
                    break;

                case PlayerState.State.FallingShort:
                    // A short fall becomes long only after more than 0.31 s in the air and a speed
                    // above 8 along the gravity axis.
                    if (TimeInAir() > 0.31f && localGravitySpeed > 8f) {
                        PlayerState.SetState(PlayerState.State.FallingLong);
                    }
                    break;

                default:
                    // This uses the same 2.1 threshold that marks the player as no longer falling
                    // further down.
                    if (localGravitySpeed > 2.1f) {
                        PlayerState.SetState(PlayerState.State.FallingShort);
                        inAir = true;
                        inAirStart = Time.time;
                    }

                    break;
            }

            // Spiller skal lande på objektet
            GetComponent<Collider>().material = noFriction;
        }

        // During pickup or drop, landing detection and the lastFallVelocity update are both
        // skipped, so the next comparison uses the value from before the interaction.
        if (PlayerState.CurrentInteractingState == PlayerState.InteractingState.Dropping
                || PlayerState.CurrentInteractingState == PlayerState.InteractingState.PickingUp
                || PlayerState.CurrentInteractingState.IsPickedUp()) {
            return;
        }

        // This is the change in axis velocity over one physics step, not divided by time. For
        // example, -6 last step and -0.5 now gives 5.5, which is above 2.08 and counts as a
        // landing.
        float acceleration = Mathf.Abs(localGravityVelocity - lastFallVelocity);

        if (localGravitySpeed < 2.1f) {
            inAir = false;

            // TimeInAir() is only above zero after inAirStart has been set on entering
            // FallingShort. Clearing it here stops the same fall from firing Landing again.
            if (!playerGravity.InGravityChanger && acceleration > 2.08f && TimeInAir() > 0f) {
                inAirStart = null;
                PlayerState.SetState(PlayerState.State.Landing);
            }
        }

        lastFallVelocity = localGravityVelocity;
    }

    /// <summary>
    /// Udregner hvor længe spilleren har været i luften.
    /// </summary>
    /// <returns>Hvor længe spilleren har været i luften.</returns>
    private float TimeInAir() {
        if (!inAirStart.HasValue) {
            return 0f;
        }

        return Time.time - inAirStart.Value;
    }

    private float GetAccelerationFactor() {
        // With min 1 and max 4, minFac is 0.25. After 0.25 s of a 0.5 s duration the factor is
        // 0.25 + 0.5 * 0.75 = 0.625, giving a speed of 2.5.
        float minFac = minMovementSpeed / maxMovementSpeed;
        float acceleration = (Time.time - accelerationStartTime) / accelerationDuration;
        // 0/0 gives NaN when accelerationDuration is 0 right at the start. Any later time gives
        // Infinity, which Clamp01 turns into 1.
        if (float.IsNaN(acceleration)) {
            acceleration = 1f;
        }
        acceleration = Mathf.Clamp01(acceleration);
        return minFac + acceleration * (1f - minFac);
    }

    /// <summary>
    /// Bruges til at håndtere hvordan spilleren skal bevæge sig hen mod sin destination.
    /// </summary>
    private void HandleMovement() {
        if (InputState != InputState.FreeMovement || !InputAllowed() || cameraZoomPinch.IsZooming || TimeManager.FastForward) {
            IsMoving = false;
            return;
        }
        // Opretter en Ray fra kameraet til muspositionen
        Ray movementDestination = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (controllerHandler.ControllerEnabled) {
            if (controllerHandler.MovedLeftStick()) {
                IsMoving = true;

                Vector3 movement = controllerHandler.Movement;
                // Stick input is turned -45° about Y and then by AddedRotation. ClampMagnitude
                // keeps diagonals from exceeding length 1.
                movement = AddedRotation * Quaternion.Euler(0, -45, 0) * movement;
                movement = Vector3.ClampMagnitude(movement, 1);
                // Sørg for karakteren holder sig inden for cirklen
                Vector3 playerPositionTarget = Transform.position + movement;

                // The stick path moves at full maxMovementSpeed with no acceleration factor.
                // Time.deltaTime inside FixedUpdate is the fixed step.
                GetComponent<Rigidbody>().MovePosition(Transform.position + movement * maxMovementSpeed * Time.deltaTime);

                if (!inAir && PlayerState.CurrentState != PlayerState.State.Landing) {
                    PlayerState.SetState(PlayerState.State.Walking);
                }

                if (GroundState == GroundState.Slope && PlayerStateUtility.IsPickedUp(PlayerState.CurrentInteractingState)) {
                    Transform.LookAt(playerPositionTarget.ReplaceY(transform.position.y), Vector3.up);
                }
                else {
                    Transform.LookAt(playerPositionTarget, -playerGravity.gravityDirection);
                }
            }
        }
        // Tjekker om spilleren har musen over et objekt som den kan gå ind på
        else if (!useControllerOnly && Physics.Raycast(movementDestination, out hit, float.PositiveInfinity, 1 << 27)) {
            // The plane sits 0.5 below the player (see RotateMovementPlane), so raising the hit by
            // 0.5 puts the target back at the player's height.
            Vector3 playerPositionTarget = hit.point + Transform.up * 0.5f;
            leash.Target = playerPositionTarget;
            SetLastLeashUpdate();

            Vector3 movement = playerPositionTarget - Transform.position;

            if (playerGravity.OnSlope) {
                movement = AddedRotation * movement;
            }

            // GetModifiedDirection returns a unit vector, so the step length depends only on
            // speed, factor and step time, not on how far away the target is.
            GetComponent<Rigidbody>().MovePosition(Transform.position + GetModifiedDirection(movement) * (maxMovementSpeed * GetAccelerationFactor() * Time.deltaTime));

            if (!inAir && PlayerState.CurrentState != PlayerState.State.Landing) {
                PlayerState.SetState(PlayerState.State.Walking);
            }

            Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
            RigidbodyConstraints.FreezeRotationY |
            RigidbodyConstraints.FreezeRotationZ;

            // Spilleren bevæger sig stadigvæk
            IsMoving = true;
            InputState = InputState.FreeMovement;

            // When the target is within 0.5 units (0.25 squared), the player keeps its current
            // facing but still counts as moving.
            if (movement.sqrMagnitude < 0.25f) {
                return;
            }

            if (GroundState == GroundState.Slope && PlayerStateUtility.IsPickedUp(PlayerState.CurrentInteractingState)) {
                Transform.LookAt(playerPositionTarget.ReplaceY(transform.position.y), Vector3.up);
            }
            // Sørger for at spilleren kigger i den retning, hen spilleren bevæger sig?
            else {
                Transform.LookAt(Transform.position + movement, -playerGravity.gravityDirection);
            }
        }
    }
    private void SetStateToIdle() {
        idleStart = Time.time;
        PlayerState.SetState(PlayerState.State.Idle);
        IsMoving = false;
    }

    private Vector3 GetModifiedDirection(Vector3 vector) {
        Vector3 v = vector.normalized;
        // This removes the component along AddedRotation's up axis, leaving the direction flat in
        // the movement plane. The result is not renormalized.
        Vector3 snapCalcDirection = AddedRotation * (Quaternion.Inverse(AddedRotation) * v).ReplaceY(0);
        float angle = Vector3.Dot(snapCalcDirection, -wallNormal);

        // Movement is only snapped while touching an invisible wall and heading into it with a dot
        // product of at least 0.5.
        if (wallNormal == Vector3.zero || angle < 0.5f) {
            lastSnapDirection = Vector3.zero;
            return vector.normalized;
        }

        // A new snap direction is only picked when the frame rotates or the wanted direction
        // drifts below a 0.68 dot product. A new snap restarts acceleration from minMovementSpeed.
        if (lastAddedRotation != AddedRotation || Vector3.Dot(lastSnapDirection, snapCalcDirection) < 0.68f) {
            accelerationStartTime = Time.time;
            lastSnapDirection = snapCalcDirection.ToClosestDirection(directions.Select(d => AddedRotation * d));
            lastAddedRotation = AddedRotation;
        }

        return lastSnapDirection;
    }

    // Sørger for at spilleren også holder op med at gå hen imod en vegg, når rammer den invisible wall
    private void OnCollisionStay(Collision other) {
        if (other.transform.tag == "InvisibleWall") {
            // Only the first contact's normal is kept; other contacts in the same collision are
            // ignored.
            wallNormal = other.contacts.First().normal;
        }
    }
    private void OnCollisionExit(Collision other) {
        if (other.transform.tag == "InvisibleWall") {
            wallNormal = Vector3.zero;
        }
    }

    public void Update() {
        // Any control mode other than Mouse is treated as touch.
        useTouchInput = ControllerHandler.Instance.ControlMode != ControllerHandler.ControlType.Mouse;
        if (TimeManager.CurrentState == TimeManager.State.Paused) {
            return;
        }
        HandleInput();

        playerInteraction.HandleObjectInteraction();
    }

    private void SetLastLeashUpdate() {
        if (useControllerOnly) {
            return;
        }

        if (WorldState.CurrentState == WorldState.State.Playing || WorldState.CurrentState == WorldState.State.ShortPause) {
            switch (PlayerState.CurrentState) {
                case PlayerState.State.FallingLong:
                case PlayerState.State.FallingShort:
                case PlayerState.State.Walking:
                case PlayerState.State.Idle:
                case PlayerState.State.LongIdle:
                    if (!controllerHandler.ControllerEnabled && InputState == InputState.FreeMovement && InputAllowed() && !cameraZoomPinch.IsZooming) {
                        leash.LastUpdate = Time.time;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Bruges til at checke for input fra spilleren.
    /// </summary>
    private void HandleInput() {
        // Fast forward forces Idle every frame, except during the credits.
        if (TimeManager.FastForward && !SceneManager.Instance.IsCredits) {
            SetStateToIdle();
        }
        InInteractionZone = IsTouchInInteractionZone();
        if (hud.PlayerLock()) {
            InputState = InputState.Idle;
            return;
        }
        if (controllerHandler.ControllerEnabled) {
            if (controllerHandler.MovedLeftStick() && !TimeManager.FastForward) {
                InputState = InputState.FreeMovement;
            }
            else {
                InputState = InputState.Idle;
            }
            return;
        }
        // Tjekker om der er noget input på input feltet
        if (useTouchInput && !useControllerOnly) {
            if (Input.touches.Length == 0) {
                return;
            }

            // Only the first touch is read; any others are ignored.
            Touch touch = Input.GetTouch(0);

            if (debug) {
                Log.Debug("Number of touches: " + Input.touches.Length);
            }

            switch (touch.phase) {
                case TouchPhase.Began:
                    if (playerInteraction.IsPointOverObject(touch.position) || (InInteractionZone && playerInteraction.objectInFront)) {
                        moveTouchStart = Time.time;
                        InputState = InputState.Idle;
                        isInteracting = true;
                    }
                    else {
                        InputState = InputState.FreeMovement;
                        isInteracting = false;
                    }

                    break;
                case TouchPhase.Stationary:
                case TouchPhase.Moved:
                    // If you don't hold the item it stops moving
                    if (isInteracting && (playerInteraction.objectHighlighted || (InInteractionZone && playerInteraction.objectInFront))) {
                        moveTouchStart = Time.time;
                        InputState = InputState.Idle;
                    }
                    else {
                        InputState = InputState.FreeMovement;
                        isInteracting = false;
                    }

                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    // A release within 0.5 s of the last interacting touch counts as a tap.
                    // moveTouchStart is only updated on interacting touches, so releasing after
                    // plain movement usually gives Idle.
                    if (Time.time - moveTouchStart < 0.5f) {
                        InputState = InputState.Interact;
                    }
                    else {
                        InputState = InputState.Idle;
                    }

                    break;
            }
        }
        else {
            if (Input.GetButtonDown("Mouse Move")) {
                InputState = InputState.FreeMovement;
            }

            if (Input.GetButtonUp("Mouse Move")) {
                InputState = InputState.Idle;
            }
        }
    }

    private Vector2 GetPercentageFromVector(Vector2 vector) {
        // This turns percentages into pixels. For example, (50, 20) on a 1920x1080 screen gives
        // (960, 216).
        return new Vector2(Screen.width * INV100 * vector.x, Screen.height * INV100 * vector.y);
    }

    public void LateUpdate() {
        if (TimeManager.CurrentState == TimeManager.State.Paused)
            return;
        //**************** Stopper handling af input hvis min tager fingeren af skærmen fra knapperne
        if (!hud.PlayerLock() && !useTouchInput && Input.GetButtonUp("Mouse Move")) {
            InputState = InputState.Idle;
        }
    }

    #endregion

    #region helpers
    /// <summary>
    /// Rotere movementplanet afhængig af hvilket objekt spilleren står på og gravitationen.
    /// </summary>
    private void RotateMovementPlane() {
        Vector3 playerPosition = Transform.position;
        // The plane is reset to identity each step and only takes AddedRotation when the player is
        // not on a slope.
        movementPlane.position = playerPosition - Transform.up * 0.5f;
        movementPlane.rotation = Quaternion.identity;

        // Rotere spilleren afhængig af om spilleren er på et object eller ej
        // da movementPlane styrer om spilleren skal bevæge sig ind til et 
        // osv.
        if (!playerGravity.OnSlope) {
            movementPlane.rotation = AddedRotation;
        }
    }

    public bool IsTouchInInteractionZone() {
        if (useControllerOnly) {
            return false;
        }
        if (useTouchInput && Input.touches.Length == 0) {
            return false;
        }
        Vector3 position;
        if (useTouchInput) {
            position = Input.touches[0].position;
        }
        else {
            position = Input.mousePosition;
        }

        Ray touchInput = mainCamera.ScreenPointToRay(position);
        // RaycastAll checks every hit on the mask, so a DeadZone counts even when another collider
        // lies in front of it.
        RaycastHit[] rayHits = Physics.RaycastAll(touchInput, float.PositiveInfinity, deadzoneMask);

        foreach (RaycastHit rayHit in rayHits) {
            if (rayHit.collider.name == "DeadZone") {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checker om disse inputs er tilladte.
    /// Hvis musen er over en knap skal inputtet ikke tillades af hensyn til gui.
    /// </summary>
    public bool InputAllowed() {
        if (controllerHandler.ControllerEnabled) {
            return true;
        }
        // The joystick sits at half the width and 46% of the height. Input within about 44.7
        // pixels of it (sqrt of 2000) is rejected.
        Vector2 joystickCenter = new Vector2(Screen.width / 2, Screen.height * 0.46f);
        Vector2 inputPosition;
        if (useTouchInput && Input.touches.Length > 0) {
            inputPosition = Input.GetTouch(0).position;
        }
        else {
            inputPosition = Input.mousePosition.XY();
        }
        return (joystickCenter - inputPosition).sqrMagnitude >= 20 * 10 * 10;
    }

    /// <summary>
    /// Checker om spilleren er over den "safezone" der er spilleren skal kunne bevæge sig i.
    /// </summary>
    /// <returns><c>true</c> if is mouse in safe zone; otherwise, <c>false</c>.</returns>
    public bool MouseInMoveSafeZone() {
        Ray mouseFromCamera = mainCamera.ScreenPointToRay(Input.mousePosition);
        // Only layer 30 is cast against. The nearest hit there must be tagged SafeZone.
        LayerMask layer = 1 << 30;
        RaycastHit hit;
        if (Physics.Raycast(mouseFromCamera, out hit, float.PositiveInfinity, layer)) {
            return hit.collider.tag == "SafeZone";
        }
        return false;
    }

    private bool MouseInRotateSafeZone() {
        // This compares the squared distance from the GUI centre with rotateSafeZoneSquareRadius.
        // The default of 100 means a radius of 10.
        return ((new Vector2(GUIScaleUtility.WIDTH * 0.5f, GUIScaleUtility.HEIGHT * 0.5f) - GUIScaleUtility.GetMousePosition()).sqrMagnitude < rotateSafeZoneSquareRadius);
    }
    #endregion
}
