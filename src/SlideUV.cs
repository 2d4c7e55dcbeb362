using UnityEngine;

/// <summary>
/// Gives the appearance of the material's texture sliding in a specific direction at a specific rate.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class SlideUV : MonoBehaviour
{
	/// <summary>
	/// The velocity of the texture on the x and y axis. 
	/// </summary>
	public Vector2 velocity;
	
	/// <summary>
	/// The speed the slide happens at. This will accelerate over time making it appear the material is constantly sliding faster and faster.
	/// </summary>
	public float minimumSpeed = 1.0f;
	
	/// <summary>
	/// The maximum speed.
	/// </summary>
	public float maximumSpeed = 2.0f;
	
	/// <summary>
	/// The acceleration.
	/// </summary>
	public float acceleration = 0.5f;
	
	/// <summary>
	/// The texture to slide.
	/// </summary>
	private const string MAIN = "_MainTex";
	private const string BUMP = "_BumpMap";
	private const string SECONDARY = "_SecTex";
	
	/// <summary>
	/// The start time.
	/// </summary>
	private float startTime;
	
	/// <summary>
	/// The speed.
	/// </summary>
	private float speed;
	
	/// <summary>
	/// The current texture.
	/// </summary>
	private Texture mainTex;
	private Texture secTex;
	private Texture bumpTex;
	
	private Material material;
	
	private Vector2 mainOffset;
	private Vector2 bumpOffset;
	private Vector2 secondaryOffset;
	
	public void Start()
	{
		// Reading Renderer.material gives this renderer its own material instance, so the offsets
		// slide only this object.
		material = GetComponent<Renderer>().material;
		
		startTime = Time.time;
		
		// Each slot starts from the material's own offset.
		if(material.HasProperty(MAIN)){
			mainTex = material.GetTexture(MAIN);
			mainOffset = material.GetTextureOffset(MAIN);
		}else{
			mainTex = null;
		}
		
		if(material.HasProperty(SECONDARY)){
			secTex = material.GetTexture(SECONDARY);
			secondaryOffset = material.GetTextureOffset(SECONDARY);
		}else{
			secTex = null;
		}
		
		if(material.HasProperty(BUMP)){
			bumpTex = material.GetTexture(BUMP);
			bumpOffset = material.GetTextureOffset(BUMP);
		}else{
			bumpTex = null;
		}
	}
	
	/// <summary>
	/// Updates the speed and moves the selected texture offset.
	/// </summary>
	public void Update()
	{
		UpdateSpeed();
		MoveTexture();
	}
	
	/// <summary>
	/// Updates the speed.
	/// </summary>
	private void UpdateSpeed()
	{
		float timePassed = Time.time - startTime;
		
		// Speed ramps up from minimumSpeed and is held at maximumSpeed. With the defaults, speed
		// is 1 at start, 1.5 after one second, and 2 from two seconds on.
		speed = Mathf.Clamp(minimumSpeed + timePassed*acceleration, minimumSpeed, maximumSpeed);
	}
	
	/// <summary>
	/// Moves the texture.
	/// </summary>
	private void MoveTexture()
	{
		// A slot is skipped if the shader lacks it or no texture was assigned to it.
		if(mainTex != null){
			mainOffset = UpdatedOffset(mainOffset);
			material.SetTextureOffset(MAIN, mainOffset);
		}
		
		if(secTex != null){
			secondaryOffset = UpdatedOffset(secondaryOffset);
			material.SetTextureOffset(SECONDARY, secondaryOffset);
		}
		
		if(bumpTex != null){
			bumpOffset = UpdatedOffset(bumpOffset);
			material.SetTextureOffset(BUMP, bumpOffset);
		}
	}
	
	private Vector2 UpdatedOffset(Vector2 offset)
	{
		// The offset advances by velocity times speed times frame time, so the slide rate does not
		// depend on frame rate. For example, velocity (1, 0) at speed 2 with a 0.02 s frame moves
		// 0.04 along x.
		Vector2 output = offset + velocity * speed * Time.deltaTime;
		
		// C# % keeps the sign of the dividend, so each axis stays within (-1, 1) and cannot grow
		// without bound. A negative velocity gives negative offsets, which look the same on a
		// repeating texture.
		output.x %= 1;
		
		output.y %= 1;
		
		return output;
	}
}
