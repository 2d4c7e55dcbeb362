using UnityEngine;

public class BackgroundScale : Script
{
    private const float height = 9.4f;
    private const float width = 25.7f;

    void Update()
    {
        PerformScale();
    }

    public void PerformScale()
    { 
        float height = 2 * OrtographicSize.GetValue();                                  //The height of the camera
        float requiredScaleHeight = height/BackgroundScale.height;                          //The scale required for the background to fit vertically
        float width = height * ((float)(Screen.width)/Screen.height);                   //the width of the camera
        float requiredScaleWidth = width/BackgroundScale.width;                             //The scale required for the background to fit horizontally
        float scale = Mathf.Max(requiredScaleHeight, requiredScaleWidth);               //The chosen scale

        Transform.localScale = new Vector3(scale, scale, 1);                            //Actually scaling the GameObject we're attached to
    }

}
