using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Class used to take screenshots of the game.
/// </summary>
public class TakeScreenShot : MonoBehaviour
{
	#region Public Fields
	/// <summary>
	/// The width of the image being taken, 1920 by default.
	/// </summary>
    public int width = 1920;

	/// <summary>
	/// The height of the image being taken, 1080 by default.
	/// </summary>
    public int height = 1080;
  
	/// <summary>
	/// If false, hides the player.
	/// </summary>
	public bool showPlayer = true;

	/// <summary>
	/// If false, hides the sleepwalker.
	/// </summary>
	public bool showSleepwalker = true;

	/// <summary>
	/// If true, color correction is taken into account.
	/// </summary>
	public bool enableColorCorrection = true;

	/// <summary>
	/// If true, bloom is enabled.
	/// </summary>
	public bool enableBloom = true;

	/// <summary>
	/// If true, vignetting is enabled.
	/// </summary>
	public bool enableVignetting = true;
	
	/// <summary>
	/// The directory that the images should be saved to.
	/// </summary>
    public string directory = @"C:\Screenshots\";
	#endregion

	/// <summary>
	/// The current state of the process of taking the screenshot.
	/// </summary>
	enum CaptureState{
		/// <summary>
		/// Each step lasts at least one frame. Disable gives the camera one frame with effects off
		/// before the manual render. Copy is handled in OnPostRender, and Enable restores
		/// everything.
		/// </summary>
		None,	// no screenshot is being taken
		Disable, // full screen effects are being disabled
		Render, // the renderer is rendering with the current settings
		Copy, // the image is being copied to the texture
		Enable, // full screen effects is being enabled again
	}

	/// <summary>
	/// The render texture. Used to store the image.
	/// </summary>
	RenderTexture renderTexture;
	RenderTexture previousRenderTexture;

	/// <summary>
	/// The current state we're in.
	/// </summary>
	CaptureState state = CaptureState.None;
	
	/// <summary>
	/// A cached version of the main camera,
	/// </summary>
	Camera cachedCamera;

	ColorCorrectionCurves colorCorrection;
	Vignetting vignetting;
	Bloom bloom;

	Queue<Renderer> hiddenRenderers;
	Queue<GameObject> hiddenObjects;

    #region Setup Methods
	
	/// <summary>
	/// Cache the camera.
	/// </summary>
	void Start()
	{
		// The main camera must carry ColorCorrectionCurves, Vignetting and Bloom, because
		// SetFullScreenEffectsEnabled uses them without null checks.
		cachedCamera = Camera.main;
		colorCorrection = cachedCamera.GetComponent<ColorCorrectionCurves>();
		vignetting = cachedCamera.GetComponent<Vignetting>();
		bloom = cachedCamera.GetComponent<Bloom>();
		hiddenRenderers = new Queue<Renderer>();
		hiddenObjects = new Queue<GameObject>();
	}

	/// <summary>
	/// Handles each state of the render process.
	/// </summary>
	void Update()
    {
		// based on what state we're in
	    switch (state)
	    {
	        // The camera effects are switched off so they are not applied twice.
	        // AddFullScreenEffects applies them by hand, following the enable flags.
	        case CaptureState.None: // if there's no captures
	            {
					// check if the F9 button has been pressed
	                if (Input.GetKeyDown("f9"))
	                {
						// disable all full screen effects
						SetFullScreenEffectsEnabled(false);

						// go to the next state
	                    state = CaptureState.Disable;
	                }
	            } break;

			// after the full screen effects has been disabled
	        case CaptureState.Disable:
	            {
					// go to the next state
	                state = CaptureState.Render;
	            } break;

			// after the render targetTexture is ready
	        case CaptureState.Render:
	            {
					// Hidden objects stay hidden until the Enable state restores them.
					HideRenderers();
					Capture();
	            } break;

			// after the image has been copied and we need to restore the camera
	        case CaptureState.Enable:
	            {
					RestoreRenderers();
					SetFullScreenEffectsEnabled(true);

					// go back to the waiting state
	                state = CaptureState.None;
	            } break;
	    }
	}

	/// <summary>
	/// Captures the screenshot.
	/// </summary>
	void Capture()
	{
		// The active render texture is saved here so it can be restored after ReadPixels.
		previousRenderTexture = RenderTexture.active;

		// create a new texture with the right size
		renderTexture = RenderTexture.GetTemporary(Width, Height, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 8);

		// set this to the main camera
		Camera.main.targetTexture = renderTexture;

		// render the texture
		Camera.main.Render();

		// go to the next state
		state = CaptureState.Copy;
	}
    #endregion

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    int Width { get { return width > 0 ? width : Screen.width; } }
    
    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    int Height { get { return height > 0 ? height : Screen.height; } }
    
    #region Image Handling
	/// <summary>
	/// If we are in the Copy state, it will copy the image and save it to the path.
	/// </summary>
    void OnPostRender()
    {
        // OnPostRender is only called on a script attached to a camera. Copy is set after Render()
        // returns, so the copy happens in a later post-render call.
        if (state == CaptureState.Copy){
			// because the vignetting and color correction plugin requires a RGB source
			// we'll have to imitate the OnRenderImage workflow
            RenderTexture fullScreenEffectsRT = AddFullScreenEffects(renderTexture);

            // The effects result is always a different temporary than the source, so the source
            // can be released here.
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = fullScreenEffectsRT;
            
            // set the render texture
            RenderTexture.active = fullScreenEffectsRT;
		
			cachedCamera.targetTexture = fullScreenEffectsRT;

            // create a new texture
            Texture2D image = new Texture2D(Width, Height, TextureFormat.RGB24, false, true);

            // read the pixels from our target so we can save it
            image.ReadPixels(new Rect(0, 0, Width, Height), 0, 0);
            image.Apply();
            
            // The camera goes back to drawing on screen. ReadPixels has already read from the
            // active texture.
            RenderTexture.active = previousRenderTexture;
            Camera.main.targetTexture = null;

            // release the render target
            RenderTexture.ReleaseTemporary(renderTexture);

            // convert our image to bytes
            byte[] bytes = image.EncodeToPNG();
            // save it to the filesystem
            File.WriteAllBytes(GetPath(), bytes);

            // destroy it because we dont need it anymore
            DestroyObject(image);

            // continue to the next state
            state = CaptureState.Enable;
        }
    }
    #endregion
    
    void SetFullScreenEffectsEnabled(bool enabled)
    {
		colorCorrection.enabled = enabled;
		vignetting.enabled = enabled;
		bloom.enabled = enabled;
    }

    /// <summary>
    /// This ping-pongs between two temporaries: each enabled effect writes to the destination, and
    /// the swap makes that output the next source. With color correction and bloom on, origin goes
    /// to A, A goes to B, A is released and B is returned. The caller owns the result and the
    /// origin.
    /// </summary>
    RenderTexture AddFullScreenEffects(RenderTexture origin)
    {
		// create temporary render textures
        RenderTexture tmpRenderTexture = RenderTexture.GetTemporary(origin.width, origin.height, origin.depth, origin.format, RenderTextureReadWrite.Default, origin.antiAliasing);
        RenderTexture tmpRenderTexture2 = RenderTexture.GetTemporary(origin.width, origin.height, origin.depth, origin.format, RenderTextureReadWrite.Default, origin.antiAliasing);

        RenderTexture source = origin;
        RenderTexture destination = tmpRenderTexture;

		bool changedSource = false;
		
		if (enableColorCorrection) {
			colorCorrection.OnRenderImage (source, destination);
			Swap (ref tmpRenderTexture, ref tmpRenderTexture2);
			source = tmpRenderTexture2;
			destination = tmpRenderTexture;

			changedSource = true;
		}

		if (enableVignetting) {
			vignetting.OnRenderImage (source, destination);
			Swap (ref tmpRenderTexture, ref tmpRenderTexture2);
			source = tmpRenderTexture2;
			destination = tmpRenderTexture;

			changedSource = true;
		}

		if (enableBloom) {
			bloom.OnRenderImage (source, destination);
			Swap (ref tmpRenderTexture, ref tmpRenderTexture2);
			source = tmpRenderTexture2;
			destination = tmpRenderTexture;
			
			changedSource = true;
		}

		// With no effect enabled, a plain copy keeps the result separate from origin, which the
		// caller releases.
		if (!changedSource) {
			Graphics.Blit(source, destination);
			Swap (ref tmpRenderTexture, ref tmpRenderTexture2);
			source = tmpRenderTexture2;
			destination = tmpRenderTexture;
		}

		// Only the temporary that is not returned is released here.
		RenderTexture.ReleaseTemporary (destination);

        return source;
    }

	static void Swap(ref RenderTexture a, ref RenderTexture b){
		var tmp = b;
		b = a;
		a = tmp;
	}

    #region Setup Methods
	/// <summary>
	/// Generates a path to save to and makes sure that we're not overwriting any screenshots.
	/// </summary>
	/// <returns>The path.</returns>
    string GetPath()
    {
		// create the directory if it's not there
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        
        // The scan starts at 000.png and takes the first free number, so a deleted number is
        // reused. Past 999 the names just grow longer.
        int counter = 0;
        
        string path;
        
        // find the next path available
        do
        {
            // format our string with 3 digits
			path = Path.Combine(directory, string.Format("{0:000}.png", counter));
            
            counter++;
        } while (File.Exists(path));

        return path;
    }
    #endregion

	void HidePlayer(){
		var renderers = GetPlayerRenderers();
		
		foreach(var renderer in renderers){
			renderer.enabled = false;
			hiddenRenderers.Enqueue(renderer);
		}
	}

	IEnumerable<Renderer> GetPlayerRenderers(){
		var player = GameObject.FindGameObjectWithTag ("Player");

		if (player != null) {

			foreach (var renderer in player.GetComponentsInChildren<Renderer>()) {
				if (renderer != null) {
					yield return renderer;
				}
			}
		}
	}

	void HideSleepWalker(){
		var renderers = GetSleepwalkerRenderers();
		
		foreach(var renderer in renderers){
			renderer.enabled = false;
			hiddenRenderers.Enqueue(renderer);
		}
	}

	void HideSleepwalkerShadow(){
		var sleepwalker = GameObject.FindGameObjectWithTag("Sleepwalker");

		if (sleepwalker != null) {

			var shadowCaster = sleepwalker.GetComponentInChildren<BlobShadowCaster>();

			// Only a shadow that was active is hidden, so restoring never activates one that was
			// already off.
			if (shadowCaster != null && shadowCaster.localShadow != null && shadowCaster.localShadow.gameObject.activeSelf) {
				shadowCaster.localShadow.gameObject.SetActive(false);
				hiddenObjects.Enqueue(shadowCaster.localShadow.gameObject);
			}
		}
	}

	void HidePlayerShadow(){
		var player = GameObject.FindGameObjectWithTag("Player");
		
		if (player != null) {
			
			var shadowCaster = player.GetComponentInChildren<BlobShadowCaster>();
			
			if (shadowCaster != null && shadowCaster.localShadow != null && shadowCaster.localShadow.gameObject.activeSelf) {
				shadowCaster.localShadow.gameObject.SetActive(false);
				hiddenObjects.Enqueue(shadowCaster.localShadow.gameObject);
			}
		}
	}

	void HideSleepwalkerFootprints(){
		var footprintsParent = GameObject.Find("Footprints");

		if (footprintsParent != null && footprintsParent.activeSelf) {
			footprintsParent.SetActive(false);
			hiddenObjects.Enqueue(footprintsParent);
		}
	}

	IEnumerable<Renderer> GetSleepwalkerRenderers(){
		var sleepwalker = GameObject.FindGameObjectWithTag ("Sleepwalker");

		if (sleepwalker != null) {

			var shadowCaster = sleepwalker.GetComponentInChildren<BlobShadowCaster>();

			if (shadowCaster != null && shadowCaster.localShadow != null) {
				var shadowRenderer = shadowCaster.localShadow.GetComponent<Renderer>();
				
				if (shadowRenderer != null) {
					yield return shadowRenderer;
				}
			}

			foreach (var renderer in sleepwalker.GetComponentsInChildren<Renderer>()) {
				if (renderer != null) {
					yield return renderer;
				}
			}
		}
	}

	void HideRenderers(){
		if (!showPlayer) {
			HidePlayer ();
			HidePlayerShadow();
		}

		if (!showSleepwalker) {
			HideSleepWalker ();
			HideSleepwalkerFootprints ();
			HideSleepwalkerShadow();
		}
	}

	/// <summary>
	/// Draining the queues leaves them empty for the next capture.
	/// </summary>
	void RestoreRenderers(){
		while (hiddenRenderers.Count > 0) {
			var hidden = hiddenRenderers.Dequeue();
			hidden.enabled = true;
		}

		
		
		while (hiddenObjects.Count > 0) {
			var hidden = hiddenObjects.Dequeue();
			hidden.SetActive(true);
		}
	}
}
