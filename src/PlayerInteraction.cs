/*
 * Lets the player pick up, carry, preview and drop usable objects on a one-unit grid, and
 * highlights the object that would be picked. HandleObjectInteraction is the per-frame entry
 * point: it refreshes the gravity flag, turns interact input into interacting-state changes, and
 * tints the current target. FixedUpdate runs HandleStates, which moves the state from PickingUp to
 * a carried state, keeps the carried object at the player's hand, and slides a dropped object to
 * its final cell before restoring its colliders and returning to Idle. Most fields are shared
 * state between these paths: objectInFront is the handled object, while finalPosition,
 * canPlaceObject and objectsHit are computed while carrying and read again when dropping.
 * Placement height comes from the objectsHit left by the previous CheckForObstructions call,
 * because CalculatePosition runs before it within the same frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerInteraction : Script
{
    /// <summary>
    /// Tolerance used when mapping an entity's position to grid tiles. For example, an entity at x
    /// = 3.02 gives FloorToInt(3.07) = 3 and CeilToInt(2.97) = 3, so it occupies one column; at x =
    /// 3.5 it gives 3 and 4, so it counts as standing on both columns.
    /// </summary>
    private const float ENTITYOFFSET = 0.05f;
    /// <summary>
    /// Layers used for the floor, line-of-sight and per-cell placement raycasts.
    /// </summary>
    public LayerMask blockingMask;
    /// <summary>
    /// Layers used for the screen-ray picking tests; several of those tests also mask out layer 19.
    /// </summary>
    public LayerMask placementMask;
    /// <summary>
    /// Instantiated lazily by DrawGhost as the placement preview and destroyed when no valid
    /// preview exists or when the object is dropped.
    /// </summary>
    public GameObject ghostPrefab;
    public bool showGrid;
    /// <summary>
    /// Ghost materials: index 0 is used when the object can be placed, index 1 when it cannot, so
    /// at least two entries are required.
    /// </summary>
    public Material[] materials;
    /// <summary>
    /// The object being picked up, carried or dropped. It is cleared to null once a drop finishes,
    /// and the carrying paths expect it to be set.
    /// </summary>
    internal GameObject objectInFront;
    private GameObject objectTargeted;
    /// <summary>
    /// The object currently tinted by HighlightCurrentTarget. With pointer input, CheckForObjects
    /// only accepts a tap on this exact object.
    /// </summary>
    internal GameObject objectHighlighted;
    public AudioClip fishSound;
    public AudioClip fruitSound;
    public AudioClip fishPlaceSound;
    public AudioClip fruitPlaceSound;
    /// <summary>
    /// originalColors and renderers are parallel arrays. Together they hold what
    /// ResetPreviousHighlight needs to undo the tint.
    /// </summary>
    private Color[] originalColors;
    private Renderer[] renderers;
    /// <summary>
    /// Set by CheckForObstructions when a plank cell has nothing below it. On landing, needsWalls1
    /// enables wall colliders 0 and 1, and needsWalls2 enables colliders 2 and 3.
    /// </summary>
    private bool needsWalls1;
    private bool needsWalls2;
    /// <summary>
    /// Maintained by the trigger callbacks. Dropping is refused while it is true.
    /// </summary>
    private bool inPortal;
    /// <summary>
    /// Where the carried object will land. It is null when no floor was found under the player,
    /// which blocks both the ghost and placement.
    /// </summary>
    private Vector3? finalPosition;
    /// <summary>
    /// Set by CalculateTargetPosition and drawn as a gizmo.
    /// </summary>
    private Vector3 targetPosition;
    private Camera mainCamera;
    /// <summary>
    /// Player position applied each fixed step while dropping, computed once when the drop begins.
    /// </summary>
    private Vector3 dropFinalPosition;
    /// <summary>
    /// Degrees of spin still to apply to the carried object. PickUpObject sets it to 0.
    /// </summary>
    private float amountRotated;
    /// <summary>
    /// Facing of the carried object, snapped to a multiple of 90 degrees. The dropped object is
    /// turned to look along it.
    /// </summary>
    private Vector3 snappedRotationVector;
    /// <summary>
    /// Half the object's footprint in cells on the world X and Z axes, with the axes swapped when
    /// the object is turned sideways.
    /// </summary>
    private Vector3 objectDiagonal;
    /// <summary>
    /// Layer to restore when the object lands, because carrying moves it to layer 11.
    /// </summary>
    private int objectOriginalLayer;
    /// <summary>
    /// Footprint in cells, taken from localScale. Both CalculateDimensions and
    /// GetObjectTiles(GameObject) overwrite these, so the last caller wins.
    /// </summary>
    private int objectWidthCells;
    private int objectHeightCells;
    private float targetPositionX;
    private float targetPositionZ;
    private Vector3 playerSnappedVector;
    private Vector3 placementVector;
    /// <summary>
    /// Reset to true by CalculatePosition each frame, and cleared by any failing check in
    /// CheckForObstructions.
    /// </summary>
    private bool canPlaceObject;
    public bool mousePlacedOK;
    private GameObject ghost;
    private PlayerGravityHandler playerGravity;
    private PlayerRaycastMovement playerMovement;
    /// <summary>
    /// Hand bone that the carried object is pulled toward.
    /// </summary>
    private Transform appleDummy;
    /// <summary>
    /// Transforms that block plank pickup and any placement: the sleepwalker, every Dog and every
    /// WheelClock found in Awake.
    /// </summary>
    private List<Transform> entities;
    /// <summary>
    /// Floor height, raised by 0.02, at which the ghost is drawn.
    /// </summary>
    private float floorYPosition;
    /// <summary>
    /// Candidates for controller-mode highlighting, gathered once in Start.
    /// </summary>
    private GameObject[] collectableObjects;
    /// <summary>
    /// Set by HighlightCurrentTarget when an entity stands on a highlighted plank. Pickup is
    /// refused while it is set.
    /// </summary>
    private bool objectBlocked;
    /// <summary>
    /// Manhole whose box colliders were switched off under a placed plank. PickUpObject re-enables
    /// them.
    /// </summary>
    private GameObject disabledManHole;
    public bool debug;
    private ControllerHandler controllerHandler;
    private EntityMovement sleepwalkerEntity;

    public float pickRange = 4f;
    public float lightStrength = 1f;
    /// <summary>
    /// Filled from plank children 2 to 5 by DisablePlankWalls, and re-enabled selectively by
    /// DropUntilPlaced.
    /// </summary>
    private BoxCollider[] wallColliders = new BoxCollider[4];
    /// <summary>
    /// Degrees applied per fixed step when amountRotated is positive.
    /// </summary>
    private float objectRotationSpeed = 10f;
    /// <summary>
    /// True only while gravity points exactly down. Dropping and the ghost both need it.
    /// </summary>
    private bool normalGravity = true;
    /// <summary>
    /// Starts empty so that CalculateHeightSameSquare and DrawGhost see zero hits before the first
    /// obstruction check.
    /// </summary>
    private RaycastHit[] objectsHit = new RaycastHit[0];
    private float cellSpan = 1f;

    /// <summary>
    /// True when the current interacting state differs from the previous one. The Dropping branch
    /// of HandleStates uses it to run its one-time setup.
    /// </summary>
    public bool StateChanged
    {
        get
        {
            return !(PlayerState.CurrentInteractingState == PlayerState.PreviousInteractingState);
        }
    }

    /// <summary>
    /// Caches components and scene objects. It needs an object named "Sleepwalker" with an
    /// EntityMovement child and the hand dummy at the given path, or the lookups will throw.
    /// </summary>
    private void Awake()
    {
        // Makes sure layers 11 and 19 collide at startup. The IgnoreWalls triggers switch this off
        // and on later.
        Physics.IgnoreLayerCollision(11, 19, false);
        mainCamera = Camera.main;
        playerGravity = GetComponent<PlayerGravityHandler>();
        playerMovement = GetComponent<PlayerRaycastMovement>();
        appleDummy = GameObject.Find("/Player/KatSubBobAnimation11/Dummy002").transform;
        entities = new List<Transform>();
        GameObject sleepwalker = GameObject.Find("Sleepwalker");
        sleepwalkerEntity = sleepwalker.GetComponentInChildren<EntityMovement>();
        entities.Add(sleepwalker.GetComponent<Transform>());
        entities.AddRange(GameObject.FindGameObjectsWithTag("Dog").Select(x => x.transform));
        entities.AddRange(GameObject.FindGameObjectsWithTag("WheelClock").Select(x => x.transform));
    }

    private void Start()
    {
        finalPosition = null;
        PlayerState.SetState(PlayerState.InteractingState.Idle);
        collectableObjects = GameObject.FindGameObjectsWithTag("UsableObject");
        controllerHandler = ControllerHandler.Instance;
    }

    /// <summary>
    /// Gravity is updated first because GetActionInput checks normalGravity. Highlighting runs
    /// after input, so a pickup made this frame clears the highlight before it could be reapplied.
    /// </summary>
    public void HandleObjectInteraction()
    {
        UpdateGravityFlag();
        GetActionInput();
        HighlightObject();
    }

    private void FixedUpdate()
    {
        HandleStates();
    }

    /// <summary>
    /// Turns interact input into state changes. Idle may start a pickup, and a carried state may
    /// start a drop. No input is handled during long falls, spawning or despawning.
    /// </summary>
    private void GetActionInput()
    {
        if (PlayerState.CurrentState == PlayerState.State.FallingLong
            || PlayerState.CurrentState == PlayerState.State.Despawning
            || PlayerState.CurrentState == PlayerState.State.Spawning)
        {
            return;
        }

        switch (PlayerState.CurrentInteractingState)
        {
            case PlayerState.InteractingState.Idle:
                // Picks the object, then refuses the pickup if the player is not on solid ground,
                // the object's spawner is still interpolating, or an entity stands on it.
                if (CanPickUpObject())
                {
                    if (debug)
                    {
                        Log.Debug("Checking for objects under touch.");
                    }

                    CheckForObjects();

                    if (objectInFront)
                    {
                        if (!IsStandingOnFloor())
                        {
                            return;
                        }

                        var spawner = objectInFront.GetComponent<ObjectSpawner>();
                        if (spawner != null && spawner.enabled && spawner.interpolating)
                        {
                            return; // object is enabled and interpolating, do not try to pick
                        }
                    }

                    if (debug)
                    {
                        Log.Debug("Object found.");
                    }
                    
                    // objectBlocked comes from the last HighlightCurrentTarget call, not from a
                    // fresh check.
                    if (objectBlocked)
                    {
                        if (debug)
                        {
                            Log.Debug("Object blocked.");
                        }
                        return;
                    }
                    
                    // If no object was chosen, PickUpObject sets Idle again, so the state only
                    // moves to PickingUp when objectInFront is set.
                    PickUpObject();

                    if (objectInFront)
                    {
                        ResetPreviousHighlight();
                        PlayerState.SetState(PlayerState.InteractingState.PickingUp);
                    }
                }
                break;
            case PlayerState.InteractingState.PickingUp:
                break;
            case PlayerState.InteractingState.PickedUpApple:
            case PlayerState.InteractingState.PickedUpFish:
                // Refreshes finalPosition, canPlaceObject and the ghost every frame while
                // carrying, so the drop test below uses this frame's result.
                CalculatePositionAndDrawPreview();
                if (CanDropObject() && canPlaceObject && normalGravity && !inPortal)
                {
                    PlayerState.SetState(PlayerState.InteractingState.Dropping);

                    // Planks play fishPlaceSound, and every other object plays fruitPlaceSound.
                    if (objectInFront.name == "Plank")
                    {
                        Audio.clip = fishPlaceSound;
                        Audio.Play();
                    }
                    else
                    {
                        Audio.clip = fruitPlaceSound;
                        Audio.Play();
                    }
                }
                break;
            case PlayerState.InteractingState.Dropping:
                break;
        }
    }

    /// <summary>
    /// Casts a 2-unit ray along the placed plank's forward axis, starting 1.1 units behind its
    /// centre and 0.2 up. The first ManHole in the returned array, which is not sorted by distance,
    /// has all its child box colliders disabled. That manhole is remembered so the next plank
    /// pickup can turn them back on.
    /// </summary>
    private void DisableManHole()
    {
        Transform t = objectInFront.transform;
        Debug.DrawRay(objectInFront.transform.position - objectInFront.transform.forward * 1.1f + Vector3.up * 0.2f, objectInFront.transform.forward * 2, Color.red, 3f);
        RaycastHit[] hits = Physics.RaycastAll(t.position - t.forward * 1.1f + Vector3.up * 0.2f, t.forward, 2f);
        foreach (var hit in hits)
        {
            var hTransform = hit.transform;
            if (hTransform.tag == "ManHole")
            {
                disabledManHole = hTransform.gameObject;
                var boxes = disabledManHole.GetComponentsInChildren<BoxCollider>();
                foreach (var box in boxes)
                    box.enabled = false;
                return;
            }
        }
    }

    /// <summary>
    /// In mouse mode without a controller, this follows the movement component's input state;
    /// otherwise it reads the controller interact button.
    /// </summary>
    private bool CanPickUpObject()
    {
        if (controllerHandler.ControlMode == ControllerHandler.ControlType.Mouse && !controllerHandler.ControllerEnabled)
        {
            return playerMovement.InputState == InputState.Interact;
        }
        else
        {
            return ControllerHandler.GetInteract();
        }
    }

    /// <summary>
    /// Pointer drops also need the tap to be in the movement component's interaction zone or on a
    /// tile the carried object would cover.
    /// </summary>
    private bool CanDropObject()
    {
        if (controllerHandler.ControlMode == ControllerHandler.ControlType.Mouse && !controllerHandler.ControllerEnabled)
        {
            return playerMovement.InputState == InputState.Interact && (playerMovement.InInteractionZone || InObjectZone());
        }
        else
        { 
            return ControllerHandler.GetInteract();
        }
    }

    /// <summary>
    /// Casts from the first touch against layer 27 only. It then checks whether the grid cell under
    /// the hit matches any tile from GetObjectTiles(), which is based on the player's current cell.
    /// It returns false with no touches.
    /// </summary>
    private bool InObjectZone()
    {
        if (Input.touches.Length == 0)
            return false;

        Camera camera = Camera.main;
        Ray ray = camera.ScreenPointToRay(Input.GetTouch(0).position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 27))
        {
            var occupiedTiles = GetObjectTiles();
            foreach (var tile in occupiedTiles)
            {
                var belowMouse = Grid.GetNearestWholeGridPosition(hit.point).XZ();
                if (tile.x == belowMouse.x && tile.y == belowMouse.y)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the nearest hit counts, so a usable object behind another collider returns false. Layer
    /// 19 is ignored.
    /// </summary>
    public bool IsMouseOverObject()
    {
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, placementMask & ~(1 << 19)))
        {
            if (hit.collider.tag == "UsableObject")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike IsMouseOverObject, any hit along the ray counts, and layer 19 is not excluded.
    /// </summary>
    public bool IsPointOverObject(Vector2 point)
    {
        Ray ray = mainCamera.ScreenPointToRay(point);
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, placementMask);
        foreach (var hit in hits)
        {
            if (hit.collider.tag == "UsableObject")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Drives the interacting states on the physics step. PickingUp lasts a single step, the
    /// carried states pull the object along, and Dropping places the object and moves the player.
    /// </summary>
    private void HandleStates()
    {
        if (PlayerState.CurrentState == PlayerState.State.Despawning
            || PlayerState.CurrentState == PlayerState.State.Spawning)
        {
            return;
        }

        switch (PlayerState.CurrentInteractingState)
        {
            case PlayerState.InteractingState.Idle:
                mousePlacedOK = false;
                break;
            case PlayerState.InteractingState.PickingUp:
                // The object's name picks the carried state: "Plank" becomes PickedUpFish, and
                // anything else becomes PickedUpApple.
                if (objectInFront != null && objectInFront.name == "Plank")
                {
                    PlayerState.SetState(PlayerState.InteractingState.PickedUpFish);
                }
                else
                {
                    PlayerState.SetState(PlayerState.InteractingState.PickedUpApple);
                }
                break;
            case PlayerState.InteractingState.PickedUpApple:
            case PlayerState.InteractingState.PickedUpFish:
                MoveObjectWithPlayer();
                break;
            case PlayerState.InteractingState.Dropping:
                if (StateChanged) //just dropped this frame
                {
                    // Unparenting stops MoveObjectWithPlayer from acting on the object.
                    objectInFront.transform.parent = null;

                    if (ghost)
                        Destroy(ghost);

                    float finalHeight;
                    // Without a Floor hit under the player, the state goes back to the previous
                    // interacting state and nothing is placed.
                    if (!CalculateHeightSameSquare(out finalHeight))
                    {
                        PlayerState.SetState(PlayerState.PreviousInteractingState);
                        return;
                    }

                    // The player is lifted onto the object. Planks and gloves add 0.2 along up,
                    // and other objects add 1. For a floor hit at y = 0, finalHeight is 0.5, so a
                    // plank puts the player at y = 0.7.
                    if (objectInFront.name == "Plank" || objectInFront.name == "Glove")
                    {
                        dropFinalPosition = new Vector3(Transform.position.x, finalHeight, Transform.position.z) + Transform.up * 0.2f;
                    }
                    else
                    { 
                        dropFinalPosition = new Vector3(Transform.position.x, finalHeight, Transform.position.z) + Transform.up * 1f;
                    }
                }
                // Both run on every Dropping step. The player is held at dropFinalPosition until
                // DropUntilPlaced finishes and sets Idle.
                DropUntilPlaced();
                MovePlayerUp();
                break;
        }
        // Re-sets the current state at the end of each step. StateChanged compares the state
        // against this.
        PlayerState.SetState(PlayerState.CurrentInteractingState);
    }

    /// <summary>
    /// Casts 2 units along the player's gravity direction and accepts floor, solid, stair and ramp
    /// colliders. A collider named "Plank" counts only when the object in front is not the plank,
    /// because &amp;&amp; binds before ||. It reads objectInFront, so callers must have set it.
    /// </summary>
    private bool IsStandingOnFloor()
    {
        if (PlayerState.CurrentState == PlayerState.State.FallingLong)
            return false;

        RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position, playerGravity.gravityDirection), 2, blockingMask);
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.tag == "Floor" 
                || hit.collider.tag == "SolidObject"
                || hit.collider.tag == "Stairs"
                || hit.collider.tag == "Ramp"
                || hit.collider.name == "Plank" && objectInFront.GetComponent<Collider>().name != "Plank")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Equals compares components exactly, so any gravity that is not exactly straight down after
    /// normalising clears normalGravity.
    /// </summary>
    private void UpdateGravityFlag()
    {
        Vector3 grav = playerGravity.gravityDirection;
        grav.Normalize();
        if (Vector3.Equals(grav, Vector3.down))
            normalGravity = true;
        else
            normalGravity = false;
    }

    /// <summary>
    /// Returns the tagged object nearest the camera along the pointer ray. Mouse mode uses the
    /// mouse position, and other modes use the first touch, returning null when there is none.
    /// Layer 19 is masked out, and distances are compared squared.
    /// </summary>
    private GameObject CheckGameobjectUnderMouse(string ObjectTag)
    {
        Ray ray;
        if (controllerHandler.ControlMode == ControllerHandler.ControlType.Mouse)
        {
            ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        }
        else
        {
            if (Input.touches.Length == 0)
            {
                return null;
            }

            ray = mainCamera.ScreenPointToRay(Input.GetTouch(0).position);
        }

        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, placementMask & ~(1 << 19));
        float shortest = Mathf.Infinity;
        GameObject result = null;
        foreach (var hit in hits)
        {
            if (hit.transform.tag == ObjectTag)
            {
                var distance = (Camera.main.transform.position - hit.point).sqrMagnitude;
                if (distance < shortest)
                {
                    shortest = distance;
                    result = hit.transform.gameObject;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Only runs while Idle. It chooses a candidate, checks range and line of sight, then re-tints
    /// it. With a target and no line of sight, it returns without clearing the previous highlight.
    /// </summary>
    private void HighlightObject()
    {
        if (PlayerState.CurrentInteractingState != PlayerState.InteractingState.Idle)
        {
            return;
        }

        GameObject nearestObjectToCheck = null;
        // Controller mode picks the candidate with the smallest horizontal distance, rounded to
        // whole cells with a minimum of 1. Ties go to the one most in front of the player. For
        // example, objects 1.4 and 0.6 away both round to 1, and the one with the larger dot
        // product against forward wins. Only objects within pickRange in 3D are considered.
        if (controllerHandler.ControllerEnabled)
        {
            if (collectableObjects != null)
            {
                int distance = int.MaxValue;
                float angle = -1f;
                for (int i = 0; i < collectableObjects.Length; i++)
                {
                    // The inverse AddedRotation puts the offset in the player's rotated frame.
                    // Flattening Y is then done in that frame.
                    Vector3 position = Quaternion.Inverse(playerMovement.AddedRotation) * (Transform.position - collectableObjects[i].transform.position);
                    float checkDistance = position.magnitude;
                    int newDistance = Mathf.Clamp(Mathf.RoundToInt(position.ReplaceY(0.0f).magnitude), 1, int.MaxValue);
                    if (checkDistance <= pickRange)
                    {
                        if (newDistance < distance)
                        {
                            distance = newDistance;
                            angle = Vector3.Dot(Transform.forward, (collectableObjects[i].transform.position - Transform.position).normalized);
                            nearestObjectToCheck = collectableObjects[i];
                        }
                        else if (newDistance == distance)
                        {
                            float newAngle = Vector3.Dot(Transform.forward, (collectableObjects[i].transform.position - Transform.position).normalized);
                            if (newAngle > angle)
                            {
                                angle = newAngle;
                                nearestObjectToCheck = collectableObjects[i];
                            }
                        }
                    }
                }
            }

        }
        else
        {
            nearestObjectToCheck = CheckGameobjectUnderMouse("UsableObject");
        }

        if (nearestObjectToCheck != null)
        {
            if (Vector3.Distance(transform.position, nearestObjectToCheck.transform.position) <= pickRange)
            {
                Vector3 direction = nearestObjectToCheck.transform.position - transform.position;
                Ray ray = new Ray(transform.position, direction);
                RaycastHit hit;

                // Any non-UsableObject collider in blockingMask between the player and the
                // candidate cancels the highlight update.
                if (Physics.Raycast(ray, out hit, direction.magnitude, blockingMask))
                {
                    if (hit.collider.tag != "UsableObject")
                        return;
                }

                objectTargeted = nearestObjectToCheck;
                // Resetting first restores the real colors before HighlightCurrentTarget records
                // them. Without it, re-highlighting the same object each frame would record
                // already-tinted colors and the tint would build up.
                ResetPreviousHighlight();
                HighlightCurrentTarget();
            }
        }
        else
        {
            ResetPreviousHighlight();
        }
    }

    /// <summary>
    /// Records the target's colors and brightens them by lightStrength. The tint is red only when
    /// the object is blocked, and white otherwise. Nothing happens during spawn, despawn, the outro
    /// or the win state.
    /// </summary>
    private void HighlightCurrentTarget()
    {
        if (PlayerState.CurrentState != PlayerState.State.Spawning
            && PlayerState.CurrentState != PlayerState.State.Despawning
            && WorldState.CurrentState != WorldState.State.Outro
            && WorldState.CurrentState != WorldState.State.YouWin)
        {
            objectHighlighted = objectTargeted;
            objectBlocked = false;

            // Only planks can be blocked. Any entity at or above the plank's height whose tile
            // bounds match an occupied tile blocks it.
            if (objectHighlighted.name == "Plank")
            {
                var occupiedTiles = GetObjectTiles(objectHighlighted);
                foreach (var tile in occupiedTiles)
                {
                    foreach (var entityTransform in entities)
                    {
                        if (entityTransform.position.y < objectHighlighted.transform.position.y)
                            continue;

                        int entityMaxX = Mathf.FloorToInt(entityTransform.position.x + ENTITYOFFSET);
                        int entityMinX = Mathf.CeilToInt(entityTransform.position.x - ENTITYOFFSET);
                        int entityMaxZ = Mathf.FloorToInt(entityTransform.position.z + ENTITYOFFSET);
                        int entityMinZ = Mathf.CeilToInt(entityTransform.position.z - ENTITYOFFSET);
                        if (tile.x == entityMaxX || tile.x == entityMinX)
                        {
                            if (tile.y == entityMaxZ || tile.y == entityMinZ)
                            {
                                objectBlocked = true;
                                break;
                            }
                        }
                    }

                    if (objectBlocked)
                        break;
                }
            }

            // Shadow renderers are skipped so they keep their color.
            renderers = GetMainColorRenderers(objectHighlighted).ToArray();

            originalColors = new Color[renderers.Length];
            for (int i = 0; i < originalColors.Length; i++)
            {
                originalColors[i] = renderers[i].material.color;
            }

            // colors refers to the same array as originalColors. The sums below produce new Color
            // values, so the stored originals stay unchanged.
            var colors = originalColors;
            for (int i = 0; i < originalColors.Length; i++)
            {
                if (objectBlocked)
                {
                    renderers[i].material.color = colors[i] + new Color(lightStrength, 0, 0);
                }                    
                else
                {
                    renderers[i].material.color = colors[i] + new Color(lightStrength, lightStrength, lightStrength);
                }                    
            }
        }
    }

    /// <summary>
    /// Lazily yields every renderer under the object except those whose direct parent is named
    /// "Shadow".
    /// </summary>
    private IEnumerable<Renderer> GetMainColorRenderers(GameObject gameObject)
    {
        foreach (var renderer in gameObject.GetComponentsInChildren<Renderer>())
        {
            if (renderer.transform.parent == null || renderer.transform.parent.name != "Shadow")
                yield return renderer;
        }
    }

    /// <summary>
    /// Restores colors only if the highlighted object still exists. It always clears the cached
    /// arrays and the highlight reference.
    /// </summary>
    private void ResetPreviousHighlight()
    {
        if (objectHighlighted)
        {
            for (int i = 0; i < originalColors.Length; i++)
            {
                renderers[i].material.color = originalColors[i];
            }
        }
        originalColors = null;
        renderers = null;
        objectHighlighted = null;
    }

    private void MovePlayerUp()
    {
        Transform.position = dropFinalPosition;
    }

    /// <summary>
    /// Each step, moves the object 35% of the way toward finalPosition with Slerp and turns it to
    /// face snappedRotationVector. Nothing moves unless placement is allowed and finalPosition is
    /// set. Once within 0.01, the object is finalised: its shadow is shown, plank walls and
    /// colliders or the glove collider are re-enabled, its box collider and layer are restored, and
    /// it is snapped and logged. Then objectInFront is cleared and the state goes back to Idle.
    /// </summary>
    private void DropUntilPlaced()
    {
        if (objectInFront != null && canPlaceObject && finalPosition != null)
        {
            objectInFront.transform.position = Vector3.Slerp(objectInFront.transform.position, (Vector3)finalPosition, 0.35f);
            objectInFront.transform.LookAt(objectInFront.transform.position + snappedRotationVector);
            if ((objectInFront.transform.position - (Vector3)finalPosition).magnitude < 0.01)
            {
                SetShadowEnabled(objectInFront, true);
                if (objectInFront.name == "Plank")
                {
                    // Must run while objectInFront still refers to the plank, because the manhole
                    // ray starts from its transform.
                    DisableManHole();
                    if (needsWalls1)
                    {
                        wallColliders[0].enabled = true;
                        wallColliders[1].enabled = true;
                    }
                    if (needsWalls2)
                    {
                        wallColliders[2].enabled = true;
                        wallColliders[3].enabled = true;
                    }
                    // The plank's IgnoreWallsTrigger collider is only re-enabled when at least one
                    // wall pair was needed.
                    if (needsWalls1 || needsWalls2)
                    {
                        SetPlankTriggerCollider(true);
                    }
                    SetPlankColliders(true);

                }

                if (objectInFront.name == "Glove")
                {
                    EnableGloveCollider();
                }

                objectInFront.GetComponent<BoxCollider>().enabled = true;
                objectInFront.layer = objectOriginalLayer;
                // Snap runs after the smooth move so the final transform lands exactly on the
                // grid.
                objectInFront.transform.Snap();

                Flurry.LogLevelPlaceEvent(objectInFront);

                objectInFront = null;
                PlayerState.SetState(PlayerState.InteractingState.Idle);
            }
        }
    }

    /// <summary>
    /// Runs only while the object is parented to the player. It moves the object 20% of the way per
    /// step to 0.45 units ahead of the hand dummy. Because pickup sets amountRotated to 0, the else
    /// branch normally holds the object at identity local rotation, aligned with the player.
    /// </summary>
    private void MoveObjectWithPlayer()
    {
        if (objectInFront != null && objectInFront.transform.parent != null)
        {
            objectInFront.transform.position = Vector3.Slerp(objectInFront.transform.position, appleDummy.position + appleDummy.forward * 0.45f, 0.2f);

            if (amountRotated > 0)
            {
                objectInFront.transform.Rotate(new Vector3(0, objectRotationSpeed, 0));
                amountRotated -= objectRotationSpeed;
            }
            else
            {
                objectInFront.transform.localRotation = Quaternion.identity;
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(targetPosition, 0.2f);
        if (finalPosition != null)
            Gizmos.DrawSphere((Vector3)finalPosition, 0.2f);
    }
    
    /// <summary>
    /// While the player is inside an IgnoreWalls trigger, collisions between layers 11 and 19 are
    /// switched off. Stay repeats this every physics step, and Exit switches them back on. Portal
    /// triggers toggle inPortal the same way.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "IgnoreWalls")
        {
            Physics.IgnoreLayerCollision(11, 19, true);
        }
        else if (other.tag == "Portal")
        {
            inPortal = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "IgnoreWalls")
        {
            Physics.IgnoreLayerCollision(11, 19, true);
        }
        else if (other.tag == "Portal")
        {
            inPortal = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "IgnoreWalls")
        {
            Physics.IgnoreLayerCollision(11, 19, false);
        }
        else if (other.tag == "Portal")
        {
            inPortal = false;
        }
    }

    /// <summary>
    /// Order matters: CalculatePosition resets canPlaceObject and sets finalPosition before
    /// CheckForObstructions narrows it. The ghost is drawn only under normal gravity and outside
    /// the win state.
    /// </summary>
    private void CalculatePositionAndDrawPreview()
    {
        if (objectInFront != null)
        {
            CalculatePosition();
            CheckForObstructions();
            if (normalGravity && WorldState.CurrentState != WorldState.State.YouWin)
            {
                DrawGhost();
            }
            else
            {
                DestroyGhost();
            }
        }
    }

    private void DestroyGhost()
    {
        if (ghost)
            Destroy(ghost);
    }

    private void DrawDebug()
    {
    }

    /// <summary>
    /// In controller mode, it takes the highlighted object when interact is pressed. With pointer
    /// input, it takes the object under the pointer only if it is the highlighted one, and clears
    /// objectInFront otherwise.
    /// </summary>
    private void CheckForObjects()
    {
        GameObject hitGameobject = CheckGameobjectUnderMouse("UsableObject");
        
        if (controllerHandler.ControllerEnabled)
        {
            if (ControllerHandler.GetInteract())
            {
                objectInFront = objectHighlighted;
            }
        }
        else
        {
            if (hitGameobject != null)
            {
                if (objectHighlighted == hitGameobject)
                {
                    objectInFront = hitGameobject;
                }
                else
                {
                    objectInFront = null;
                }
            }
            else
            {
                objectInFront = null;
            }
        }
    }

    /// <summary>
    /// True when the nearest placementMask hit under the mouse is the given collider's transform.
    /// </summary>
    private bool CheckMousePlacement(Collider collider)
    {
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, placementMask))
        {
            if (hit.transform == collider.transform)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Prepares objectInFront for carrying. It hides its shadow and turns off plank walls,
    /// colliders and triggers or the glove collider. It re-enables any manhole the plank had
    /// disabled, plays the pickup sound and parents the object to the player. With no object, it
    /// resets to Idle.
    /// </summary>
    private void PickUpObject()
    {
        if (objectInFront != null)
        {
            SetShadowEnabled(objectInFront, false);
            if (objectInFront.name == "Plank")
            {
                DisablePlankWalls();
                DisableWallIgnorer();
                SetPlankColliders(false);
                SetPlankTriggerCollider(false);
                Audio.clip = fishSound;
                Audio.Play();
                if (disabledManHole != null)
                {
                    var boxes = this.disabledManHole.GetComponentsInChildren<BoxCollider>();
                    foreach (var box in boxes)
                        box.enabled = true;
                    disabledManHole = null;
                }
            }
            else
            {
                Audio.clip = fruitSound;
                Audio.Play();
                // The apple achievement update only runs in world 0, level 7.
                if (SceneManager.Instance.CurrentLevel.WorldID == 0 && SceneManager.Instance.CurrentLevel.ID == 7)
                {
                    AchievementUnlocker.UpdateConservingYourResourcesApple(objectInFront);
                }
            }

            if (objectInFront.name == "Glove")
            {
                DisableGloveCollider();
            }

            objectInFront.GetComponent<BoxCollider>().enabled = false; //disable collider to be able to move smoothly
            objectOriginalLayer = objectInFront.layer;
            objectInFront.layer = 11; //11 = no collisions with walls
            // Parenting is the condition MoveObjectWithPlayer checks before moving the object.
            objectInFront.transform.parent = Transform;
            amountRotated = 0;
            // Turns the object to face the player's forward direction when it is picked up.
            objectInFront.transform.LookAt(objectInFront.transform.position + transform.forward);
        }
        else
        {
            PlayerState.SetState(PlayerState.InteractingState.Idle);
        }
    }

    /// <summary>
    /// Returns true only when the object has a BlobShadowCaster child that received the setting.
    /// </summary>
    private static bool SetShadowEnabled(GameObject gameobject, bool enabled)
    {
        if (gameobject != null)
        {
            var blobCaster = gameobject.GetComponentInChildren<BlobShadowCaster>();
            if (blobCaster != null)
            {
                blobCaster.SetShadowEnabled(enabled);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Relies on the glove's second child holding its extra BoxCollider.
    /// </summary>
    private void DisableGloveCollider()
    {
        objectInFront.transform.GetChild(1).GetComponent<BoxCollider>().enabled = false;
    }

    private void EnableGloveCollider()
    {
        objectInFront.transform.GetChild(1).GetComponent<BoxCollider>().enabled = true;
    }
    
    /// <summary>
    /// Restores collisions between layers 11 and 19 and disables the collider on the plank's first
    /// child.
    /// </summary>
    private void DisableWallIgnorer()
    {
        Physics.IgnoreLayerCollision(11, 19, false);
        objectInFront.transform.GetChild(0).gameObject.GetComponent<Collider>().enabled = false;
    }
    
    /// <summary>
    /// Caches the BoxColliders of plank children 2 to 5 into wallColliders. DropUntilPlaced later
    /// re-enables them by these same indices.
    /// </summary>
    private void DisablePlankWalls()
    {
        for (int i = 0; i < 4; i++)
        {
            wallColliders[i] = objectInFront.transform.GetChild(i + 2).gameObject.GetComponent<BoxCollider>();
            wallColliders[i].enabled = false;
        }
    }
    
    private void SetPlankTriggerCollider(bool enabled)
    {
        objectInFront.transform.FindChild("IgnoreWallsTrigger").GetComponent<Collider>().enabled = enabled;
    }

    private void SetPlankColliders(bool enabled)
    {
        objectInFront.transform.FindChild("Elevation").GetComponent<Collider>().enabled = enabled;
        objectInFront.transform.FindChild("Model").GetComponent<Collider>().enabled = enabled;
    }

    /// <summary>
    /// Order matters: the snapped rotation feeds CalculateDimensions, which fills objectDiagonal
    /// for CalculatePositionSameSquare.
    /// </summary>
    private void CalculatePosition()
    {
        float cachedObjectRotation = objectInFront.transform.rotation.eulerAngles.y;
        snappedRotationVector = GetSnappedVector(cachedObjectRotation, 90);

        CalculateDimensions();
        canPlaceObject = true;

        CalculatePositionSameSquare();
    }

    /// <summary>
    /// Lists the tiles the carried object would cover around the player's grid cell, using the
    /// current width and height, and stepping in the sign of the snapped facing. For example, width
    /// 1, height 4 and facing 0° at cell (2,3) give firstTile (2,7) and tiles (2,7) to (2,10).
    /// </summary>
    private IEnumerable<Vector2> GetObjectTiles()
    {
        float objectRotation = objectInFront.transform.rotation.eulerAngles.y;
        Vector3 rotationVector = GetSnappedVector(objectRotation, 90);
        Vector2 objectTilePosition = Grid.GetNearestWholeGridPosition(transform.position).XZ();

        // Start counting at the top left corner
        Vector2 firstTile = objectTilePosition * cellSpan - new Vector2(objectWidthCells * cellSpan * -rotationVector.x,
                                                                        objectHeightCells * cellSpan * -rotationVector.z);

        for (int i = 0; i < objectWidthCells; i++)
        {
            for (int j = 0; j < objectHeightCells; j++)
            {
                yield return firstTile + new Vector2(i * cellSpan * Mathf.Sign(rotationVector.x), j * cellSpan * Mathf.Sign(rotationVector.z));
            }
        }
    }

    /// <summary>
    /// Lists the tiles a placed object covers, centred on its own position, and overwrites
    /// objectWidthCells and objectHeightCells. For example, a plank with scale (1,1,4) at (5,7)
    /// facing 0° gets diagonal (0.5,2) and firstTile (ceil 4.5, ceil 5) = (5,5), then tiles (5,5)
    /// to (5,8).
    /// </summary>
    private IEnumerable<Vector2> GetObjectTiles(GameObject gameObject)
    {
        float objectRotation = gameObject.transform.rotation.eulerAngles.y;
        Vector3 rotationVector = GetSnappedVector(objectRotation, 90);
        Vector2 objectTilePosition = gameObject.transform.position.XZ();
        Vector3 objectScale = gameObject.transform.localScale;
        objectWidthCells = Mathf.RoundToInt(objectScale.x / cellSpan);
        objectHeightCells = Mathf.RoundToInt(objectScale.z / cellSpan);

        Vector2 diagonal;
        Vector2 firstTile;
        // A near-zero x means the object faces along Z, so width stays on X. Otherwise the axes
        // swap. Floor replaces Ceil on the axis where the facing is negative.
        if (Mathf.Abs(rotationVector.x) < 0.01)
        {
            diagonal = new Vector2(objectWidthCells / 2.0f, objectHeightCells / 2.0f);
            if (rotationVector.z > 0)
            {
                firstTile = new Vector2(Mathf.CeilToInt(objectTilePosition.x - diagonal.x),
                                        Mathf.CeilToInt(objectTilePosition.y - diagonal.y * rotationVector.z));
            }
            else
            {
                firstTile = new Vector2(Mathf.CeilToInt(objectTilePosition.x - diagonal.x),
                                        Mathf.FloorToInt(objectTilePosition.y - diagonal.y * rotationVector.z));
            }
        }
        else
        {
            diagonal = new Vector2(objectHeightCells / 2.0f, objectWidthCells / 2.0f);
            if (rotationVector.x > 0)
            {
                firstTile = new Vector2(Mathf.CeilToInt(objectTilePosition.x - diagonal.x * rotationVector.x),
                                        Mathf.CeilToInt(objectTilePosition.y - diagonal.y));
            }
            else
            {
                firstTile = new Vector2(Mathf.FloorToInt(objectTilePosition.x - diagonal.x * rotationVector.x),
                                        Mathf.CeilToInt(objectTilePosition.y - diagonal.y));
            }
        }

        for (int i = 0; i < Mathf.RoundToInt(diagonal.x * 2); i++)
        {
            for (int j = 0; j < Mathf.RoundToInt(diagonal.y * 2); j++)
            {
                yield return firstTile + new Vector2(i * cellSpan * Mathf.Sign(rotationVector.x), j * cellSpan * Mathf.Sign(rotationVector.z));
            }
        }
    }

    /// <summary>
    /// Places the object relative to the player's cell. An axis with an odd cell count has a
    /// half-extent ending in .5 and gets no offset, while an even count gets 0.5. Planks are also
    /// pushed one cell along the player's snapped facing. For example, a 1x4 plank facing +Z with
    /// the player at (3.2, 5.9) gives (3, h, 6 + 0.5 + 1) = (3, h, 7.5).
    /// </summary>
    private void CalculatePositionSameSquare()
    {
        float offsetX = 0;
        float offsetZ = 0;

        if (objectDiagonal.x % 1 == 0.5f)
        {
            offsetX = 0;
        }
        else
        {
            offsetX = 0.5f;
        }

        if (objectDiagonal.z % 1 == 0.5f)
        {
            offsetZ = 0;
        }
        else
        {
            offsetZ = 0.5f;
        }

        playerSnappedVector = GetSnappedVector(Transform.rotation.eulerAngles.y, 90);

        offsetX *= Mathf.Sign(playerSnappedVector.x);
        offsetZ *= Mathf.Sign(playerSnappedVector.z);

        float finalHeight;
        // Height comes from the objectsHit stored by the previous CheckForObstructions, so with no
        // Floor hit there, finalPosition is cleared for this frame.
        if (!CalculateHeightSameSquare(out finalHeight))
        {
            finalPosition = null;
            return;
        }

        if (objectInFront.name == "Plank")
        {
            finalPosition = new Vector3(Mathf.RoundToInt(Transform.position.x / cellSpan) + offsetX, finalHeight, Mathf.RoundToInt(Transform.position.z / cellSpan) + offsetZ) + playerSnappedVector;
        }
        else
        {
            finalPosition = new Vector3(Mathf.RoundToInt(Transform.position.x / cellSpan), finalHeight, Mathf.RoundToInt(Transform.position.z / cellSpan));
        }
    }

    /// <summary>
    /// Narrows canPlaceObject. First it checks for a grounded player, a non-plank on a tile the
    /// sleepwalker blocks, a floor under the player, and no BlockedTile. Then, for every footprint
    /// cell, it checks for entities and what lies below. The downward ray's hits are kept in
    /// objectsHit for height and ghost use.
    /// </summary>
    private void CheckForObstructions()
    {
        if (PlayerState.CurrentState == PlayerState.State.FallingLong
            || playerMovement.GroundState != GroundState.Floor)
        {
            canPlaceObject = false;
            if (debug)
            {
                Log.Debug("1. Can place: " + canPlaceObject + " PlayerState: " + PlayerState.CurrentState + " GroundState: " + playerMovement.GroundState);
            }
            return;
        }

        Vector3 playerPosition = Grid.GetNearestWholeGridPosition(transform.position);
        if (objectInFront.name != "Plank" && sleepwalkerEntity.IsBlockingTile(playerPosition))
        {
            canPlaceObject = false;
            return;
        }

        // Starts at the rigidbody's height over the player's snapped cell and looks 1 unit down.
        Ray floorCheckRay = new Ray(playerPosition.ReplaceY(GetComponent<Rigidbody>().position.y), Vector3.down);
        objectsHit = Physics.RaycastAll(floorCheckRay, 1, blockingMask);

        if (finalPosition == null)
        {
            canPlaceObject = false;
            return;
        }

        float hitFloor = Mathf.Infinity;
        bool hasHitFloor = false;
        for (int i = 0; i < objectsHit.Length; i++)
        {
            if (objectsHit[i].collider.tag == "BlockedTile")
            {
                canPlaceObject = false;
                floorYPosition = objectsHit[i].point.y + 0.02f;
                if (debug)
                {
                    Log.Debug("2. Can place: " + canPlaceObject);
                }
                return;
            }
            else if (objectsHit[i].collider.tag == "Floor")
            {
                hasHitFloor = true;
                // The Floor hit closest to the player sets the ghost's height.
                float hitSqrDistance = Vector3.SqrMagnitude(objectsHit[i].point - transform.position);
                if (hitFloor > hitSqrDistance)
                {
                    floorYPosition = objectsHit[i].point.y + 0.02f;
                    hitFloor = hitSqrDistance;
                }
            }
        }

        if (!hasHitFloor)
        {
            canPlaceObject = false; //floor is not there!
            if (debug)
            {
                Log.Debug("3. Can place: " + canPlaceObject);
            }
            return;
        }

        //only the plank can spawn over walls
        bool isPlank = objectInFront.name == "Plank";

        needsWalls1 = false;
        needsWalls2 = false;

        float desiredFloorDistance = 0;
        // Samples each cell centre, one cellSpan above the landing height. For a 1x4 plank at (3,
        // 7.5), diagonal (0.5,0,2) makes i only 0 and the centres (3, 6), (3, 7), (3, 8), (3, 9).
        // These are whole numbers, so the exact comparisons with the entities' integer tile bounds
        // can match.
        for (int i = 0; i < Mathf.RoundToInt(objectDiagonal.x * 2); i++)
        {
            for (int j = 0; j < Mathf.RoundToInt(objectDiagonal.z * 2); j++)
            {
                Vector3 position = (Vector3)finalPosition - objectDiagonal * cellSpan + new Vector3((i + 0.5f) * cellSpan, cellSpan, ((j + 0.5f) * cellSpan));
                
                foreach (var entityTransform in entities)
                {
                    if (entityTransform != null)
                    {
                        int entityMaxX = Mathf.FloorToInt(entityTransform.position.x + ENTITYOFFSET);
                        int entityMinX = Mathf.CeilToInt(entityTransform.position.x - ENTITYOFFSET);
                        int entityMaxZ = Mathf.FloorToInt(entityTransform.position.z + ENTITYOFFSET);
                        int entityMinZ = Mathf.CeilToInt(entityTransform.position.z - ENTITYOFFSET);
                        if (position.x == entityMaxX || position.x == entityMinX)
                        {
                            if (position.z == entityMaxZ || position.z == entityMinZ)
                            {
                                canPlaceObject = false;
                                if (debug)
                                {
                                    Log.Debug("4. Can place: " + canPlaceObject + " Subbob: " + position + " Bob: " + string.Format("{0},{1},{2},{3}", entityMaxX, entityMinX, entityMaxZ, entityMinZ) + " " + entityTransform.position);
                                }
                                return;
                            }
                        }
                    }
                }
                RaycastHit hit;
                // Casts down from 2 units above the sample point with no length limit.
                if (Physics.Raycast(position + Vector3.up * 2, Vector3.down, out hit, Mathf.Infinity, blockingMask)) //there is something below
                {
                    if (isPlank)
                    {
                        // For an unrotated 1x4 plank, cells j = 1 and 2 are the middle and may
                        // span gaps but not sit on objects. Cells j = 0 and 3 are the ends and
                        // must rest on Floor.
                        if (i == 1 || j == 1 || i == 2 || j == 2)
                        {
                            if (hit.collider.tag == "UsableObject"
                                || hit.collider.tag == "SolidObject"
                                || hit.collider.tag == "Sleepwalker"
                                || hit.collider.tag == "Dog"
                                || hit.collider.tag == "Slope"
                                || hit.collider.tag == "Stairs"
                                || hit.collider.tag == "Rails"
                                || hit.collider.tag == "Whale"
                                || hit.collider.tag == "WheelClock"
                                || hit.collider.tag == "DogDoor"
                                || hit.collider.name == "Door"
                                || hit.collider.name == "Plank"
                                )
                            {
                                if (debug)
                                {
                                    Log.Debug("5. Can place: " + canPlaceObject);
                                }
                                canPlaceObject = false; //can't stack objects unless they're the plank
                            }
                        }
                        else
                        {
                            if (hit.collider.tag != "Floor") //needs pits to be tagged floor
                            {
                                canPlaceObject = false;
                                if (debug)
                                {
                                    Log.Debug("6. Can place: " + canPlaceObject + " Tag: " + hit.collider.tag + " Name: " + hit.collider.name);
                                }
                            }
                            else if (i == 0 && j == 0)
                            {
                                // The first end cell records the floor distance. The far end must
                                // be within 0.1 of it.
                                desiredFloorDistance = hit.distance;
                            }
                            else if (i == 3 || j == 3)
                            {
                                // don't allow plank to drop off the edge of a cliff
                                if (hit.distance > desiredFloorDistance + 0.1f
                                    || hit.distance < desiredFloorDistance - 0.1f)
                                {
                                    canPlaceObject = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (hit.collider.tag == "UsableObject"
                            || hit.collider.tag == "SolidObject"
                            || hit.collider.tag == "Sleepwalker"
                            || hit.collider.tag == "Dog"
                            || hit.collider.tag == "Slope"
                            || hit.collider.tag == "Stairs"
                            || hit.collider.tag == "ManHole"
                            || hit.collider.tag == "Rails"
                            || hit.collider.tag == "Whale"
                            || hit.collider.tag == "WheelClock"
                            || hit.collider.tag == "DogDoor"
                            || hit.collider.name == "Door"
                            ) //stackable objects go here
                        {
                            canPlaceObject = false;
                            if (debug)
                            {
                                Log.Debug("7. Can place: " + canPlaceObject);
                            }
                        }
                    }
                }
                else //there is nothing below
                {
                    // With nothing below, a plank is rejected only at cells (0,0) and (0,3).
                    // Middle gaps instead choose wall pairs from the snapped facing. With facing
                    // (0,0,1), a gap at j = 1 sets only needsWalls1, and a gap at j = 2 sets both
                    // flags.
                    if (isPlank)
                    {
                        if (i == 0 && j == 3)
                        {
                            canPlaceObject = false; //this means planks will never be able to bridge
                            if (debug)
                            {
                                Log.Debug("8. Can place: " + canPlaceObject);
                            }
                        }
                        else if (i == 0 && j == 0)
                        {
                            canPlaceObject = false; //this means planks will never be able to bridge
                            if (debug)
                            {
                                Log.Debug("8. Can place: " + canPlaceObject);
                            }
                        }
                        else
                        {
                            if (i == 1 || j == 1)
                            {
                                if (snappedRotationVector.z < 0)
                                {
                                    needsWalls2 = true;
                                }
                                else 
                                {
                                    needsWalls1 = true;
                                }
                                if (snappedRotationVector.x < 0)
                                {
                                    needsWalls2 = true;
                                }
                                else
                                {
                                    needsWalls1 = true;
                                }
                            }
                            else
                            {
                                if (snappedRotationVector.z > 0)
                                {
                                    needsWalls2 = true;
                                }
                                else
                                {
                                    needsWalls1 = true;
                                }
                                if (snappedRotationVector.x > 0)
                                {
                                    needsWalls2 = true;
                                }
                                else
                                {
                                    needsWalls1 = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the first Floor hit in objectsHit, not the nearest, and puts the object's centre half a
    /// cell above it. For example, a floor point at y = 2 gives 2.5. It fails when there are no
    /// hits or none is tagged Floor.
    /// </summary>
    private bool CalculateHeightSameSquare(out float positionHeight)
    {
        positionHeight = 0;

        if (objectsHit.Length == 0)
            return false;

        for (int i = 0; i < objectsHit.Length; i++)
        {
            if (objectsHit[i].collider.tag == "Floor")
            {
                positionHeight = objectsHit[i].point.y + cellSpan / 2;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Computes a cell one unit ahead of the player. A half-cell offset is added on each axis whose
    /// cell count is even, signed by the player's facing. For example, width 2 facing +X gives
    /// offsetX 0.5 added to the rounded X.
    /// </summary>
    private void CalculateTargetPosition()
    {
        playerSnappedVector = GetSnappedVector(Transform.rotation.eulerAngles.y, 90);
        placementVector = Transform.forward * 1;
        float offsetX = 0;
        float offsetZ = 0;

        if (Mathf.Abs(snappedRotationVector.x) < 0.01)
        {
            offsetX = objectWidthCells % 2 == 0 ? cellSpan / 2 : 0;
            offsetZ = objectHeightCells % 2 == 0 ? cellSpan / 2 : 0;
        }
        else
        {
            offsetX = objectHeightCells % 2 == 0 ? cellSpan / 2 : 0;
            offsetZ = objectWidthCells % 2 == 0 ? cellSpan / 2 : 0;
        }

        offsetX *= Mathf.Sign(playerSnappedVector.x);
        offsetZ *= Mathf.Sign(playerSnappedVector.z);

        targetPositionX = Mathf.RoundToInt(Transform.position.x + placementVector.x) + offsetX;
        targetPositionZ = Mathf.RoundToInt(Transform.position.z + placementVector.z) + offsetZ;

        targetPosition = new Vector3(targetPositionX * cellSpan, cellSpan, targetPositionZ * cellSpan);
    }

    /// <summary>
    /// Reads the footprint from localScale and needs a current snappedRotationVector. For example,
    /// scale (1,1,4) turned 90° gives objectDiagonal (2, 0, 0.5).
    /// </summary>
    private void CalculateDimensions()
    {
        Vector3 objectDims = objectInFront.transform.localScale;

        objectWidthCells = Mathf.RoundToInt(objectDims.x / cellSpan);
        objectHeightCells = Mathf.RoundToInt(objectDims.z / cellSpan);

        if (Mathf.Abs(snappedRotationVector.x) < 0.01)
        {
            objectDiagonal = new Vector3(objectWidthCells / 2.0f, 0.0f, objectHeightCells / 2.0f);
        }
        else
        {
            objectDiagonal = new Vector3(objectHeightCells / 2.0f, 0.0f, objectWidthCells / 2.0f);
        }
    }

    /// <summary>
    /// Hides the ghost when placement cannot be evaluated, otherwise creates it once and reuses it.
    /// Its position is finalPosition at the floor height, nudged slightly. Its scale is 0.1 times a
    /// box 2.04 half-extents wide and one cell tall. For example, diagonal (0.5,0,2) gives scale
    /// (0.102, 0.1, 0.408).
    /// </summary>
    private void DrawGhost()
    {
        if (PlayerState.CurrentState == PlayerState.State.FallingLong
            || playerMovement.GroundState != GroundState.Floor
            || objectsHit.Length == 0
            || finalPosition == null)
        {
            DestroyGhost();
            return;
        }
        if (!ghost)
        {
            ghost = Instantiate(ghostPrefab);
        }
        ghost.transform.position = ((Vector3)finalPosition).ReplaceY(floorYPosition) + new Vector3(-0.04f, 0.01f, -0.04f);
        ghost.transform.localScale = (objectDiagonal * 2.04f + new Vector3(0, cellSpan, 0)) * 0.1f;

        if (objectInFront.name == "Glove")
        {
            var ghostCollider = ghost.GetComponent<BoxCollider>();
            ghostCollider.size = new Vector3(20, 18, 20);
        }

        if (canPlaceObject)
        {
            ghost.GetComponent<Renderer>().material = materials[0];
        }
        else
        {
            ghost.GetComponent<Renderer>().material = materials[1];
        }
    }

    /// <summary>
    /// Rounds the angle to the nearest multiple of degreeSnap and returns that heading as a unit XZ
    /// vector. Mathf.RoundToInt sends .5 to the even integer, so 225° becomes 180° and gives (≈0,
    /// 0, -1), while 100° becomes 90° and gives (1, 0, ≈0).
    /// </summary>
    private Vector3 GetSnappedVector(float angle, int degreeSnap)
    {
        Vector3 snappedVector = new Vector3();
        angle = Mathf.RoundToInt(angle / degreeSnap) * degreeSnap;
        snappedVector.x = Mathf.Sin(angle * Mathf.Deg2Rad);
        snappedVector.y = 0;
        snappedVector.z = Mathf.Cos(angle * Mathf.Deg2Rad);

        return snappedVector;
    }

    /// <summary>
    /// Rounds X and Z to whole cell indices and keeps Y. For example, (2.6, 1, -0.4) with cellSpan
    /// 1 becomes (3, 1, 0).
    /// </summary>
    private Vector3 GetCell(Vector3 pos)
    {
        return new Vector3(Mathf.RoundToInt(pos.x / cellSpan), pos.y, Mathf.RoundToInt(pos.z / cellSpan));
    }
}
