/*
 * An option row whose value is a button: setting Values shows its first entry in the value text,
 * and clicking runs the action given through Event.
 */
using System;
using UnityEngine.UI;

public class OptionsButton : Option
{
	public Text labelTextElement;
	public Text valueTextElement;
	public Button valueButtonElement;

	private string[] values;
	private Action buttonEvent;

	public Action Event
	{
		set { buttonEvent = value; }
	}

	/// <summary>
	/// Stored as is; nothing displayed depends on it.
	/// </summary>
	public override int Selection { get; set; }

	public override string Label
	{
		get { return labelTextElement.text; }
		set { labelTextElement.text = value; }
	}

	public override string SubLabel { get; set; }

	public override string[] Values
	{
		get { return values; }
		set
		{
			values = value;
			// A null or empty array shows empty text.
			valueTextElement.text = values != null && values.Length > 0 ? values[0] : string.Empty;
		}
	}

	public override void SetAllowedValues(string[] values)
	{
	}

	public override Selectable Selectable
	{
		get { return valueButtonElement; }
	}

	public void ClickEvent()
	{
		if (buttonEvent != null)
		{
			buttonEvent();
		}
	}
}
