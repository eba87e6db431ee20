/*
 * Fits the camera viewport to the aspect ratio widthScale:heighScale once at start, adding black
 * bars above and below or at the sides.
 */
using UnityEngine;

public class CameraAspectRatio : MonoBehaviour
{
    public float widthScale, heighScale;

	void Start ()
    {
        float targetaspect = widthScale / heighScale;
        float windowaspect = (float)Screen.width / Screen.height;
        float scaleheight = windowaspect / targetaspect;
        Camera cam = GetComponent<Camera>();
        
        // A window narrower than the target gets bars above and below. For example, a 16:9 target
        // in a 4:3 window gives scaleheight 0.75, viewport height 0.75 and y 0.125. Otherwise the
        // width shrinks and the bars go at the sides.
        if (scaleheight < 1.0f)
        {
            Rect rect = cam.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            cam.rect = rect;
        }
        else
        {
            float scalewidth = 1.0f / scaleheight;

            Rect rect = cam.rect;


            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            cam.rect = rect;
        }
    }
}
