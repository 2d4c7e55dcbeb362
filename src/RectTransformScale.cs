using UnityEngine;

/*
 * This class allows for the programmatic scaling of a rect transform element
 * using two different scale factors that effectively multiply. Such that if
 * we have a scale1 which scales a menu, and a scale2 which scales the size
 * of the elements of the menu, they can be applied one on top of the other,
 * instead of being applied on top of 1.
 */
public class RectTransformScale : MonoBehaviour
{
  RectTransform cachedRectTransform;

  float scaleA;
  float scaleB;

  void Awake()
  {
    scaleA = 1;
    ScaleB = 1;
    cachedRectTransform = GetComponent<RectTransform>();
  }

  void OnDisable()
  {
    // Reset the scaling when the script is disabled.
    scaleA = 1;
    scaleB = 1;
    Scale();
  }

  public float ScaleA
  {
    get { return scaleA;}
    set { 
      if (scaleA != value)
      {
        scaleA = value;
        Scale();
      }
    }
  }

  public float ScaleB
  {
    get { return scaleB;}
    set { 
      if (scaleB != value)
      {
        scaleB = value;
        Scale();
      }
    }
  }

  void Scale()
  {
    if (cachedRectTransform != null)
    {
      float scale = scaleA * scaleB;

      cachedRectTransform.localScale = new Vector3(scale,scale,scale);
    }
  }
}
