/*
 * Rescales the main camera's projection horizontally once at startup by the ratio of the screen's
 * aspect to the aspect given in CurrentResolutionVector2.
 */
using UnityEngine;

public class CameraAspectControll : MonoBehaviour
{
    public Vector2 CurrentResolutionVector2;

    private float baseAspect;

    void Awake()
    {
        baseAspect = CurrentResolutionVector2.x / CurrentResolutionVector2.y;
        float screenAspect = (1f * Screen.width) / Screen.height;
        // Example: design 1920x1080 (1.78) on a 1024x768 screen (1.33) gives scale 0.75, and that
        // factor multiplies clip-space x.
        float scale = screenAspect / baseAspect;

        Camera.main.projectionMatrix =
            Matrix4x4.Scale(new Vector3(scale, 1f, 1f)) * Camera.main.projectionMatrix;
    }
}
