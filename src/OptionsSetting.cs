/*
 * A menu option row that steps through an array of value strings with left and right arrows.
 * Assigning Selection or Values redraws the value text and then shows each arrow only when a step
 * in that direction is possible. Label and SubLabel push their text straight into the matching
 * Text elements. MoveEvent maps left and right navigation onto MoveBackEvent and MoveForwardEvent,
 * which clamp the index and play the main menu's button sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionsSetting : Option
{

	public Image leftButton;
	public Image rightButton;
	public Text labelTextElement;
	public Text subLabelTextElement;
	public Text valueTextElement;
	public Button valueButtonElement;

    private int selected;
	private string labelText;
	private string subLabelText;
	private string[] valueText;
  	private MainMenuGUI mainMenu;

    public override int Selection {
      get { 
        return selected; 
      } 
      set {
        // No range check is made here, so callers must keep the value between 0 and Values.Length
        // - 1, because UpdateValueText indexes the array directly.
        selected = value;

        UpdateValueText();
        SetButtonVisibility();
      } 
    }

    public override string Label {
      get { 
        return labelText; 
      } 
      set {
        labelText = value;

        UpdateLabelText();
      } 
    }

    public override string SubLabel {
      get { 
        return subLabelText; 
      } 
      set {
        subLabelText = value;

        UpdateSubLabel();
      } 
    }

    public override string[] Values {
      get { 
        return valueText; 
      } 
      set {
        // The current index is kept when the array is replaced, so it must still be valid for the
        // new array.
        valueText = value;

        UpdateValueText();
        SetButtonVisibility();
      } 
    }


	void Awake()
	{
		// This can stay null if no MainMenuGUI is found, which is why both move handlers check it
		// before playing a sound.
		mainMenu = FindObjectOfType<MainMenuGUI>();
	}

	public override void SetAllowedValues(string[] values)
	{
	}

	void UpdateLabelText()
	{
		labelTextElement.text = labelText;
	}

	void UpdateValueText()
	{
		if (valueText != null)
        {
            valueTextElement.text = valueText[selected];
        }
	}

	void UpdateSubLabel()
	{
		subLabelTextElement.text = subLabelText;
	}

	private bool CanMoveForward
	{
	  get {
	  	// With 3 values and selected at 2, 3 < 3 is false, so the right arrow hides on the last
	  	// entry.
	  	return valueText != null && selected + 1 < valueText.Length;
	  }
	}

	private bool CanMoveBack
	{
	  get {
	  	return valueText != null && selected > 0;
	  }
	}

	public void MoveForwardEvent()
	{
		// At the end this still reassigns and plays the sound: with 3 values and selected at 2,
		// Clamp(3, 0, 2) gives 2. Values must be non-null here.
		Selection = Mathf.Clamp(selected + 1, 0, valueText.Length - 1);

      if(mainMenu != null)
      {
        mainMenu.ButtonSound();
      }
	}

	public void MoveBackEvent()
	{
		Selection = Mathf.Clamp(selected -1, 0, valueText.Length - 1);

		if(mainMenu != null) 
      {
        mainMenu.ButtonSound();
      }
	}

    //make sure the arrows are only visible when needed, not necessarily the case after calling MoveForwardEvent and MoveBackEvent
    void SetButtonVisibility()
    {
        leftButton.enabled = CanMoveBack;
        rightButton.enabled = CanMoveForward;
    }

    public void MoveEvent(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                MoveBackEvent();
                break;
            case MoveDirection.Right:
                MoveForwardEvent();
                break;
            default:
                break;
        }
    }

    public override Selectable Selectable {
      get {
        return valueButtonElement;
      }
    }
}
