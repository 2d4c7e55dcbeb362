using UnityEngine;

// the controller layout, shown from the options menu; Back (its button, Escape or a controller's Back) returns to the options
public class ControllerMenu : MonoBehaviour
{
	public OptionsMenu optionsMenu;

	public void FadeIn()
	{
		gameObject.SetActive(true);
	}

	public void BackEvent()
	{
		gameObject.SetActive(false);
		optionsMenu.FadeIn();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || ControllerHandler.Instance.Back)
		{
			BackEvent();
		}
	}
}
