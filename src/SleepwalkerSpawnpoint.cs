using UnityEngine;

/// <summary>
/// Sleep walker spawn point.
/// Serves as customisable starting position for the sleepwalker.
/// </summary>
public class SleepwalkerSpawnpoint : Script 
{
	void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{	
		SetInvisible();
	}

	public static SleepwalkerSpawnpoint Instance { get; private set; }

	/// <summary>
	/// Sets the spawn point object to invisible
	/// </summary>
	private void SetInvisible()
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) 
		{
			r.enabled = false;
		}
	}

	public void SetToPosition(GameObject o)
	{
		o.transform.position = Grid.GetNearestWholeGridPosition(Transform.position);
		o.transform.rotation = Transform.rotation;
	}
}
