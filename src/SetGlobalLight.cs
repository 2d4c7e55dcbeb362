/*
 * Sets the shader-global _GlobalLight float to value once, at Start.
 */
using UnityEngine;

public class SetGlobalLight : MonoBehaviour
{
	public float value = 1;

	private void Start()
	{
		Shader.SetGlobalFloat("_GlobalLight", value);
	}
}
