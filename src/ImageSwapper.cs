using UnityEngine;
using UnityEngine.UI;

// shows one of a number of sprites on the object's image
public class ImageSwapper : Script
{
	public Sprite[] images;

	public void SetImage(int index)
	{
		GetComponent<Image>().sprite = images[index];
	}
}
