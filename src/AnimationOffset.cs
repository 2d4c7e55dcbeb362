/*
 * Whenever enabled, plays the default animation clip from a random time within its length.
 */
using UnityEngine;

public class AnimationOffset : MonoBehaviour
{
	void OnEnable()
	{
		Animation animation = GetComponent<Animation>();
		if (animation == null || animation.clip == null)
			return;
		animation.Play();
		animation[animation.clip.name].time = Random.Range(0f, animation.clip.length);
	}
}
