/*
 * Removes its GameObject as soon as its AudioSource stops playing, or at once if it has none.
 */
using UnityEngine;

public class DestroyWhenDonePlaying : MonoBehaviour 
{
	private AudioSource source;

	
	private void Start()
	{
		source = GetComponent<AudioSource>();
		if(source == null)
		{
			Destroy(gameObject);
		}
	}
	
	private void Update()
	{
		if(source != null && !source.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
