/*
 * Places 3D cursor icons at the surface under the mouse. Each enabled frame it raycasts from the
 * main camera through the mouse against mask, reads the pick and place flags from the player's
 * PlayerInteraction, hides every icon, then shows at most one of them: the hand, the placement
 * marker or the arrow. Each icon is instantiated from its prefab the first time it is shown and is
 * then re-enabled and moved. Three independent disable flags combine into CursorEnabled, so any
 * one of them suppresses the cursor.
 */
using System;
using UnityEngine;

public class MouseCursorScript : Script{
	
	/// <summary>
	/// When true, icons are hidden each frame and none are shown.
	/// </summary>
	private bool isTouchDevice = false;
	
	private bool cursorDisabledByMenu = false;
	private bool cursorDisabledByOnScreenButtons = false;
	private bool cursorDisabledByWin = false;
    
    private GameObject player;
	
	// whether or not to display arrow
	public bool disableArrow=true;
	
	private Ray mouseRay;
	
	/// <summary>
	/// Only layers in this mask are hit by the mouse raycast.
	/// </summary>
	public LayerMask mask;
	/// <summary>
	/// Last surface hit and its normal; every icon is positioned from these.
	/// </summary>
	private Vector3 point;
	private Vector3 pointNormal;
	
	public UnityEngine.Object cursorPrefab;
	public UnityEngine.Object handPrefab;
	public UnityEngine.Object placePrefab;
	public UnityEngine.Object safePrefab;
		
	private GameObject cursor;
	private GameObject hand; 
	private GameObject safe; 
	private GameObject place;
	
	private bool canPickObject;
	private bool canPlaceObject;
	
	private PlayerInteraction playerInteraction;
	
	/// <summary>
	/// Icons are hidden only on the change from enabled to disabled; re-enabling shows nothing
	/// until the next Update draws.
	/// </summary>
	public bool CursorDisabledByWin {
		get {
			return cursorDisabledByWin;
		}
		set {
			if (cursorDisabledByWin != value) {
				bool wasEnabled = CursorEnabled;
				cursorDisabledByWin = value;
				if (wasEnabled && !CursorEnabled) {
					HideAllIcons();
				}
			}
		}
	}
	
	public bool CursorDisabledByMenu {
		get {
			return cursorDisabledByMenu;
		}
		set {
			if (cursorDisabledByMenu != value) {
				bool wasEnabled = CursorEnabled;
				cursorDisabledByMenu = value;
				if (wasEnabled && !CursorEnabled) {
					HideAllIcons();
				}
			}
		}
	}
	
	public bool CursorDisabledByOnScreenButtons {
		get {
			return cursorDisabledByOnScreenButtons;
		}
		set {
			if (cursorDisabledByOnScreenButtons != value) {
				bool wasEnabled = CursorEnabled;
				cursorDisabledByOnScreenButtons = value;
				if (wasEnabled && !CursorEnabled) {
					HideAllIcons();
				}
			}
		}
	}
	
	/// <summary>
	/// Enabled only when none of the three disable flags is set.
	/// </summary>
	public bool CursorEnabled {
		get {
			return (!cursorDisabledByMenu && !cursorDisabledByOnScreenButtons && !cursorDisabledByWin);
		}
	}
	/// <summary>
	/// An object tagged Player with PlayerInteraction must exist, since player is dereferenced
	/// straight away.
	/// </summary>
	void Start(){
	
		player = GameObject.FindWithTag("Player");
        playerInteraction = player.GetComponent<PlayerInteraction>();
	}
		
	void Update(){
		// The setters already hid the icons when the cursor became disabled, so returning here
		// leaves them hidden.
		if(!CursorEnabled){
			return;
		}
		DrawCursor();
	}
	
	void OnDrawGizmos()
	{
		// Marks the last hit point in the editor scene view.
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(point, 0.1f);
	}
	
	void DrawCursor(){
		// Cast a ray from
		mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);	
		
		RaycastHit hitInfo;
		// We'll now raycast with this information. 
		if(Physics.Raycast(mouseRay, out hitInfo, Mathf.Infinity, mask) ){
			
			point =  hitInfo.point;
			pointNormal = hitInfo.normal;
						
		}
		canPickObject = playerInteraction.objectHighlighted;
		canPlaceObject = playerInteraction.mousePlacedOK;
		
		// Clearing every icon first means only the one chosen below is visible.
		HideAllIcons();
		
		if(isTouchDevice){
			return;
		}
		
		// Picking takes precedence over placing, and placing over the arrow; a highlighted object
		// shows nothing while the player is already holding one.
		if(canPickObject){
			if (!PlayerStateUtility.IsPickedUp(PlayerState.CurrentInteractingState)) {
				ShowHand();
			}
		}
		else {
			if(canPlaceObject){
				ShowPlace();
			}
			else if(!disableArrow ){
				ShowCursor();
			}
		}
	}
		
	void HideAllIcons(){
		// hide all icons
		if(cursor){
			cursor.GetComponent<Renderer>().enabled = false;
		}		
		
		// hide all icons
		if(hand){
			hand.GetComponent<Renderer>().enabled = false;
		}		
		
		// hide all icons
		if(safe){
			safe.GetComponent<Renderer>().enabled = false;
		}		
		
		// hide all icons
		if(place){
			place.GetComponent<Renderer>().enabled = false;		
		}
	}
	
	void ShowHand(){
		// Hand cursor by default
		if(hand){
			hand.GetComponent<Renderer>().enabled = true;
			// Lifted 0.1 along the normal so it sits off the surface, then turned to face the
			// camera.
			hand.transform.position = point + (pointNormal*0.1f);
			hand.transform.LookAt(Camera.main.transform.position);
		}
		else{
			// A fresh icon spawns 0.5 along the normal. Example: a hit at the origin with normal
			// up gives y 0.5 on the first frame and y 0.1 from the next frame on.
			hand = (GameObject)Instantiate (handPrefab , point + (pointNormal*0.5f) , 
					Quaternion.Euler( player.transform.rotation.eulerAngles + new Vector3(0,90f,0) ));
			hand.transform.LookAt(Camera.main.transform.position);	
		}	
	}
	
	void ShowCursor(){
		if(cursor){
			cursor.GetComponent<Renderer>().enabled = true;
			// Easing
			cursor.transform.position = Vector3.Slerp(	cursor.transform.position , 
														point - (player.transform.forward * 0.3f) , 
														0.3f);

			cursor.transform.up = player.transform.up; 
			cursor.transform.localRotation = player.transform.localRotation; 
			
			// Two quarter-turns about the arrow's own up axis and then its right axis orient the
			// prefab relative to the player's rotation.
			cursor.transform.RotateAround(cursor.transform.position , cursor.transform.up , 90.0f);
			cursor.transform.RotateAround(cursor.transform.position , cursor.transform.right , 90.0f);
		}
		else{
			cursor = (GameObject)Instantiate (cursorPrefab , point + (pointNormal*0.1f) - (player.transform.forward * 0.3f) , 
					Quaternion.Euler( player.transform.rotation.eulerAngles + new Vector3(90f,90f,0) ));
			
			cursor.transform.up = player.transform.up; 
			cursor.transform.localRotation = player.transform.localRotation; 
			
			cursor.transform.RotateAround(cursor.transform.position , cursor.transform.up , 90.0f);
			cursor.transform.RotateAround(cursor.transform.position , cursor.transform.right , 90.0f);
		}	
	}
	
	void ShowPlace(){
		if(place){
			place.GetComponent<Renderer>().enabled = true;
			place.transform.position = point + (pointNormal*0.1f);
			place.transform.LookAt(Camera.main.transform.position);
		}
		else{
			place = (GameObject)Instantiate (placePrefab , point + (pointNormal*0.5f) , 
					Quaternion.Euler( player.transform.rotation.eulerAngles + new Vector3(0,90f,0) ));
			place.transform.LookAt(Camera.main.transform.position);	
		}	
	}

	/// <summary>
	/// Same placement as ShowHand, using safePrefab.
	/// </summary>
	void ShowSafe(){
		if(safe){
			safe.GetComponent<Renderer>().enabled = true;
			safe.transform.position = point + (pointNormal*0.1f);
			safe.transform.LookAt(Camera.main.transform.position);
		}
		else{
			safe = (GameObject)Instantiate (safePrefab , point + (pointNormal*0.5f) , 
					Quaternion.Euler( player.transform.rotation.eulerAngles + new Vector3(0,90f,0) ));
			safe.transform.LookAt(Camera.main.transform.position);	
		}	
	}
}
