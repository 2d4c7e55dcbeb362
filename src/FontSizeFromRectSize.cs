using UnityEngine;
using UnityEngine.UI;

// sizes a text's font to the height of its rect, so that a new text keeps fitting its box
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
