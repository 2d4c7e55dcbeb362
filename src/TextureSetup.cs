using UnityEngine;

/// <summary>
/// Assigns a texture by layer when loading a scene. This is useful to allow for prefabs with difficult textures handling.
/// </summary>
[ExecuteInEditMode]
public class TextureSetup : MonoBehaviour {
	public Material material;
	public string textureName;
	public Texture2D texture;
	public Vector2 tiling;
	public Vector2 offset;
	[Range(-0.5f, 0.5f)]
	public float fineOffsetX;
	[Range(-0.5f, 0.5f)]
	public float fineOffsetY;
	
	private void Start () {
		SetValues();
	}
	
	private void SetValues(){
		if(material != null){
			// Fine offsets are added and the sum is wrapped into [0, 1). For example, 0.9 + 0.3
			// gives 0.2, and -0.25 gives 0.75.
			Vector2 updatedOffset = offset + new Vector2(fineOffsetX, fineOffsetY);
			// textureName must be a texture property of the material's shader.
			material.SetTextureOffset(textureName, Range01(updatedOffset));
			material.SetTextureScale(textureName, tiling);
			material.SetTexture(textureName, texture);
		}
	}

	static Vector2 Range01(Vector2 vector){
		return new Vector2 (Mod(vector.x, 1), Mod(vector.y, 1));
	}

	static float Mod(float a, float b){
		var r = a % b;
		// C# % keeps the dividend's sign, so a negative remainder is shifted up by b. For example,
		// -0.25 % 1 gives -0.25, which becomes 0.75.
		return r * b < 0 ? r + b : r;
	}
}
