/*
 * Calls Bark repeatedly, waiting a random time between minInterval and maxInterval seconds after
 * each call and drawing a new wait every time.
 */
using UnityEngine;

public class DogBark : Script 
{
	public GameObject soundWave;
	public float minInterval = 0.5f;
	public float maxInterval = 3.0f;
	
	private float timer;
	private float maxTime;
	
	private void Start() 
	{
		maxTime = Random.Range(minInterval,maxInterval);
		timer = Time.time;
	}
	
	private void Update() 
	{
		if(Time.time-timer>=maxTime)
		{
			maxTime = Random.Range(minInterval,maxInterval);
			timer = Time.time;
			Bark ();
		}
	}
	
	public void Bark()
	{		
		SpawnSoundWave();
	}
	
	private void SpawnSoundWave()
	{
	}
}
