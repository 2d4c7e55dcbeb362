/*
 * Base component that keeps its transform, game object and sibling components after the first
 * read, so later reads skip the lookup.
 */
using UnityEngine;

public class Script : MonoBehaviour
{
	private Transform cachedTransform;
	private GameObject cachedGameObject;
	private Rigidbody cachedRigidbody;
	private AudioSource cachedAudio;
	private Animation cachedAnimation;
	private Camera cachedCamera;

	public Transform Transform
	{
		get
		{
			if (cachedTransform == null)
				cachedTransform = transform;
			return cachedTransform;
		}
	}

	public GameObject GameObject
	{
		get
		{
			if (cachedGameObject == null)
				cachedGameObject = gameObject;
			return cachedGameObject;
		}
	}

	public Rigidbody Rigidbody
	{
		get
		{
			// A missing component leaves the field null, so it is looked up again on every read.
			if (cachedRigidbody == null)
				cachedRigidbody = GetComponent<Rigidbody>();
			return cachedRigidbody;
		}
	}

	public AudioSource Audio
	{
		get
		{
			if (cachedAudio == null)
				cachedAudio = GetComponent<AudioSource>();
			return cachedAudio;
		}
	}

	public Animation Animation
	{
		get
		{
			if (cachedAnimation == null)
				cachedAnimation = GetComponent<Animation>();
			return cachedAnimation;
		}
	}

	public Camera Camera
	{
		get
		{
			if (cachedCamera == null)
				cachedCamera = GetComponent<Camera>();
			return cachedCamera;
		}
	}
}
