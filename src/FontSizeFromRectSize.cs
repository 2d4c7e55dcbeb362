/*
 * Sets the sibling Text font size to the RectTransform height times heightFraction when
 * PerformUpdate is called; height 50 with 0.8 gives 40.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FontSizeFromRectSize : MonoBehaviour
{
	public float heightFraction = 0.8f;

	public void PerformUpdate()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		if (rectTransform != null)
		{
			GetComponent<Text>().fontSize = Mathf.RoundToInt(rectTransform.rect.height * heightFraction);
		}
	}
}
