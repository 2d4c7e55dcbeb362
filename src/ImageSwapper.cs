/*
 * Shows the sprite at the given index on the sibling Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSwapper : Script
{
	public Sprite[] images;

	public void SetImage(int index)
	{
		GetComponent<Image>().sprite = images[index];
	}
}
