/*
 * Stretches the object's x scale by the screen's aspect relative to 16:9 and recomputes it
 * whenever the resolution changes.
 */
using UnityEngine;


public class WallDistortion : MonoBehaviour
{
    Vector2 resolution;


    private void Awake()
    {
        // For example, 1920x1080 gives 1 and 2560x1080 gives 23040 / 17280 = 1.333.
        float size = Screen.width * 9f / (Screen.height * 16);

        
        transform.localScale = new Vector2(size, 1);
        resolution = new Vector2(Screen.width, Screen.height);
    }

    void Update()
    {
        if (resolution.x != Screen.width || resolution.y != Screen.height)
        {
            float size = Screen.width * 9f / (Screen.height * 16);

            transform.localScale = new Vector2(size, 1);
            resolution = new Vector2(Screen.width, Screen.height);
        }
    }
}
