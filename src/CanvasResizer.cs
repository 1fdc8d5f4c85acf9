/*
 * Scales this object once on Awake to fit the screen. Canvases and images are scaled against a
 * 16:9 ratio, and spawned objects against a 1080-pixel height; IsSpawned wins over IsCanvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasResizer : MonoBehaviour
{
    public bool IsCanvas;
    public bool IsSpawned;
    private void Awake()
    {
        if (IsSpawned)
        {
            SpawnResize();
        }
        else if (IsCanvas)
        {
            CanvasResize();
        }
        else
        {
            ImageResize();
        }
    }
    private void CanvasResize()
    {
        float TargetRatio = 1.77777777777778f;
        float CurrentRatio = (float)Screen.width / Screen.height;
        // Example: on a 1920x1200 screen the current ratio is 1.6, so the y scale becomes about
        // 1.11. Assigning a Vector2 sets the z scale to 0.
        float CanvasYScale = TargetRatio / CurrentRatio;
        gameObject.transform.localScale = new Vector2(1, CanvasYScale);
    }
    private void ImageResize()
    {
        float TargetRatio = 1.77777777777778f;
        float CurrentRatio = (float)Screen.width / Screen.height;
        float ScaleFactor = CurrentRatio / TargetRatio;

        gameObject.transform.localScale = new Vector2(gameObject.transform.localScale.x, ScaleFactor * gameObject.transform.localScale.y);
    }

    private void SpawnResize()
    {
        float TargetResolution = 1080f;
        float CurrentResolution = Screen.height;
        float ScaleFactor = TargetResolution / CurrentResolution;
        // Multiplies both axes by Screen.height / 1080, so on a screen 720 pixels high the object
        // shrinks to two thirds.
        gameObject.transform.localScale = new Vector2(1 / ScaleFactor * gameObject.transform.localScale.x, 1 / ScaleFactor * gameObject.transform.localScale.y);
    }
}
