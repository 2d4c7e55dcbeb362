using UnityEngine;
using UnityEngine.UI;

public abstract class Option : MonoBehaviour
{
	public abstract int Selection { get; set; }

	public abstract string Label { get; set; }

	public abstract string SubLabel { get; set; }

	public abstract string[] Values { get; set; }

	public abstract void SetAllowedValues(string[] values);

	// what the keyboard or a controller selects in the row
	public abstract Selectable Selectable { get; }
}
