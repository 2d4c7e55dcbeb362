/*
 * Syncs the Toggle and its ToggleImage with AudioManager.active each time the object is enabled.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class SoundButtonBinding : MonoBehaviour
{
	public void OnEnable()
	{
	  bool active = AudioManager.active;
	  GetComponent<Toggle>().isOn = active;
	  GetComponent<ToggleImage>().On = active;
	}
}
