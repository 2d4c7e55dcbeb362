using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Toggle image.
/// 
/// Simple class that allows one or a set of button images to be given 'off'
/// and 'on' states. Good for pause menus or options screens.
/// 
/// Requires the attached object to have an Image component. Note that off
/// images will only be visible if their image component is visible.
/// 
/// Current 'on off' status is publically available.
/// </summary>
public class ToggleImage : MonoBehaviour
{
  private int state;

  public Sprite[] onSprites;
  public Sprite[] offSprites;

  Image cachedImage;

  bool awoken;

  public int State {
    get { 
      return state; 
    }

    set {
      // Assigning the current state does nothing, while setting On always reapplies the sprite.
      if (state == value)
      {
        return;
      }

      state = value;
      UpdateState();
    }
  }

  bool on = true;

  public bool On {
    get { 
      return on; 
    }

    set {
      on = value;
      UpdateState();
    }
  }

  // Pretty boring, just grab the image component and make sure we're updated.
  void Awake()
  {
    cachedImage = GetComponent<Image>();
    awoken = true;
  }

  void UpdateState()
  {
    // A negative state leaves the current sprite as it is; so does a state past the end of the
    // array.
    if (state < 0)
    {
      return;
    }

    if (on)
    {
      if (onSprites == null)
      {
        Debug.LogWarning("On Sprites Missing");
        return;
      }

      if (state < onSprites.Length)
        SetSprite(onSprites[state]);
    }
    else
    {
      if (offSprites == null)
      {
        Debug.LogWarning("Off Sprites Missing");
        return;
      }

      if (state < offSprites.Length)
        SetSprite(offSprites[state]);
    }
  }

  void SetSprite(Sprite sprite)
  {
    // A setter can run before Unity has called Awake, e.g. while the object is inactive, so Awake
    // runs here to fill cachedImage.
    if (!awoken)
    {
      Awake();
    }

    if (cachedImage == null)
    {
      Debug.LogWarning(string.Format("Image Missing from {0}", transform.name));
      return;
    }

    cachedImage.sprite = sprite;
  }
}
