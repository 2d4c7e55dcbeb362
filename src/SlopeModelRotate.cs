using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used to rotate the models to the aprioiate slope angle giving the appearance of moving on slopes.
/// </summary>
public class SlopeModelRotate : Script
{
	public string controllerName;
	public string modelName;
	public float entityHeight;
	
	private LinkedList<SlopeInformation> slopes;
	private Transform controller;
	private Transform model;
	
	private Quaternion slopeRotation{ get{ return model.rotation; } }
	
	// Use this for initialization
	void Start ()
	{
		slopes = new LinkedList<SlopeInformation>();
		controller = transform.FindChild(controllerName);
		model = transform.FindChild(modelName);
	}
	
	// Update is called once per frame
	void Update ()
	{
		HandleSlopeGravity();
	}
	
	/// <summary>
	/// If there are slopes that have the character attached, we set the rotation based on the most center slope gravity.
	/// </summary>
	private void HandleSlopeGravity()
	{
		float t = 0.0f;
		float tmp;
		float outT = 0.0f;
		float min = float.PositiveInfinity;
		SlopeInformation outSlope = null;
		
		foreach(SlopeInformation slope in slopes){
			t = GetT(slope);
			tmp = Mathf.Abs(t - 0.5f);
			
			if(tmp < min){
				min = tmp;
				outT = t;
				outSlope = slope;
			}
		}
		
		if(outSlope != null){
			SetSlopeGravity(outT, outSlope);
		}
	}
	
	private float GetT(SlopeInformation slope)
	{
		return GetT(slope.StartPosition, slope.EndPosition);
	}
	
	// finds the closest point on the slope glider
	private float GetT(Vector3 start, Vector3 end)
	{
		// get the rotation between the start position and the end position
		// look rotation converts a normal to an upwards position
		// a slope is however horizontal in length, so look at (right) is requried to normalize the slope
		// This question was also very helpful: http://stackoverflow.com/questions/3791626/quaternion-lookrotation-inverse
		Quaternion localRot = Quaternion.LookRotation(Vector3.right) * Quaternion.Inverse(Quaternion.LookRotation((end - start).normalized));
		
		// I don't know why x is appropriate to use, but it seems to be correct
		float xStart = (localRot * start).x;
		float xPost = (localRot * Transform.position).x;
		float xEnd = (localRot * end).x;
		
		return (xPost - xStart)/(xEnd - xStart);
	}
		
	/// <summary>
	/// Sets the slope gravity based on the T value and the slope.
	/// </summary>
	/// <param name='t'>
	/// T.
	/// </param>
	/// <param name='slope'>
	/// Slope.
	/// </param>
	private void SetSlopeGravity(float t, SlopeInformation slope)
	{
		t = Mathf.Clamp01(t);
		
		float ua, ub, uc, percent;
		
		// slerping from the current rotation of the model to the slope to smooth the slope change effect
		if(t < 0.4f){
			percent = t * 2.5f; // 1/.4
		
			controller.rotation = Quaternion.Slerp(model.rotation, slope.Rotation * slopeRotation, percent);
		}else if(t > 0.6f){
			percent = (t - 0.6f) * 2.5f;
		
			controller.rotation = Quaternion.Slerp(slope.Rotation * slopeRotation, model.rotation, percent);
		}else{
			controller.rotation = slope.Rotation * slopeRotation;
		}
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Slope"){
			slopes.AddLast(collider.GetComponent<SlopeGravity>().GetSlopeInformation(entityHeight));
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if(collider.tag == "Slope"){
			SlopeInformation info = collider.GetComponent<SlopeGravity>().GetSlopeInformation(entityHeight);
			
			RemoveSlope(info.ID);
			
			if(slopes.Count < 1){
				controller.localRotation = Quaternion.identity;
			}
		}
	}
	
	private void RemoveSlope(int id)
	{
		LinkedListNode<SlopeInformation> current = slopes.First;
		LinkedListNode<SlopeInformation> next = null;
		
		while(current != null){
			next = current.Next;
			
			if(current.Value.ID == id){
				slopes.Remove(current);
			}
			
			current = next;
		}
	}
}
