/*
 * Colors a UI Text from a palette by index and remembers that index, so the color can be applied
 * again when the palette changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextColorSetter : MonoBehaviour {

	public Color[] colors;
	
	private Text cachedText;
	
	private int index;
		
	private void Awake () {
		cachedText = GetComponent<Text>();
	}
	
	public void SetColor(int index){
		
		if(colors == null){
			Debug.LogWarning("Color array not set");
			return;
		}
		
		if(cachedText == null){
			Debug.LogWarning("Could not find text");
			return;
		}
		
		// An index outside the palette is ignored, and both the color and the stored index stay as
		// they were.
		if(index >=0 && index < colors.Length){
			cachedText.color = colors[index];
			this.index = index;
		}
		
	}
	
	public Color GetColor(){
		return cachedText.color;
	}
	
	public void ColorChanged(){
		SetColor(index);
	}
	
	public Color PrimaryColor{
		get{
			return colors[0];
		}
		set{
			// The text is only recolored when entry 0 is the one shown; index starts at 0.
			if(colors[0] != value){
				colors[0] = value;
				
				// update the color if its being displayed
				if(index == 0){
					SetColor(index);
				}
			}
			
		}
	}
}
