/*
 * Draws a bar along the bottom of the screen whose width follows targetProgress (0 to 1 of the
 * screen width) at fillSpeed per second of unscaled time, so it still moves while the game is
 * paused.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public Texture2D barTexture;
    public float fillSpeed = 2.0f;
    public float height = 16.0f;

    private float progress;

    public float targetProgress { get; set; }

    private void Update()
    {
        progress = Mathf.MoveTowards(progress, targetProgress, fillSpeed * Time.unscaledDeltaTime);
    }

    private void OnGUI()
    {
        GUI.DrawTexture(new Rect(0, Screen.height - height, Screen.width * progress, height), barTexture);
    }
}
