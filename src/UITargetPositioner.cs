using UnityEngine;

//Attach to a UI Elemet, will position it on its target while keeping Z position
public class UITargetPositioner : MonoBehaviour 
{

	//Variables defining what we are targeting
	public RectTransform target;
	public Vector2 pivotOffset;
	public Vector2 targetPivotOffset; 

	//my rect to transform reference
    private RectTransform rectTransform;

	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	void Update()
	{
		UpdatePosition();
	}

	void UpdatePosition()
	{
		Vector2 trgOffset = Vector2.Scale(targetPivotOffset, target.rect.size) - Vector2.Scale(pivotOffset, rectTransform.rect.size);
		rectTransform.position = Extensions.ReplaceZ(target.position + rectTransform.TransformVector(trgOffset), rectTransform.position.z);
	}

}
