/*
 * Fills a UI Text with the localized string for its ID and refreshes it on every language change,
 * then lets an optional font sizer recalculate.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLocalizer : MonoBehaviour {
	public string localizationID;
	
	private Text cachedText;

	private FontSizeFromRectSize fontSizeFromRectSize;

	private void Awake()
	{
		fontSizeFromRectSize = GetComponent<FontSizeFromRectSize>();
	}

	private void Start () 
	{
		cachedText = GetComponent<Text>();
		
		// This subscription is made in Start and removed in OnDestroy, so the static event does
		// not keep calling destroyed components.
		LocalizationManager.OnLanguageChanged += LanguageChanged;
		
		UpdateText();
	}
	
	private void LanguageChanged(int obj){
		UpdateText();
	}
	
	public void UpdateText(){
		if(cachedText == null){
			Debug.LogWarning("Missing Text Component");
			return;
		}
		
		cachedText.text = LocalizationManager.GetStringResource(localizationID);

		if (fontSizeFromRectSize != null) {
			fontSizeFromRectSize.PerformUpdate();
		}
	}
	
	private void OnDestroy(){
		LocalizationManager.OnLanguageChanged -= LanguageChanged;
	}
}
