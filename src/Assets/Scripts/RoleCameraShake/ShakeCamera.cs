/*
 * Shakes the assigned camera for a while after any caller invokes the static shakeCamera. The
 * static flag and timer let that call reach this instance. Update jumps the camera to a random
 * offset about fps times a second and restores the start position when the time runs out.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    private static float shakeTime = 0.0f;
    private float fps = 20.0f;
    private float frameTime = 0.0f;
    public Camera cam;
    public static bool isshakeCamera = false;
    public Vector3 originalCameraPoint;
    float shakeDelta = 0.005f;

    void Start()
    {
        shakeTime = 5f;
        fps = 20f;
        frameTime = 0.03f;
        shakeDelta = 0.01f;
        originalCameraPoint = cam.transform.position;
    }

    void Update()
    {
        if (isshakeCamera && shakeTime > 0)
        {
            shakeTime -= Time.deltaTime;
            if (shakeTime <= 0)
            {
                cam.rect = new Rect(0, 0, 1, 1);
                isshakeCamera = false;
                // After the first shake fps drops to 5, so later shakes move the camera at most
                // every 0.2 s instead of every 0.05 s.
                fps = 5.0f;
                frameTime = 0.03f;
                shakeDelta = 0.01f;

                cam.transform.position = originalCameraPoint;
            }
            else
            {
                frameTime += Time.deltaTime;
                if (frameTime > 1.0 / fps)
                {
                    frameTime = 0;
                    // Each offset is shakeDelta * (-1 + 10 * Random.value), which is -0.01 to 0.09
                    // with 0.01. x is added to the start x, y is the offset alone and z is fixed
                    // at -10.
                    cam.transform.position = new Vector3(originalCameraPoint.x + shakeDelta * (-1.0f + 10.0f * Random.value), shakeDelta * (-1.0f + 10.0f * Random.value), -10f);
                }
            }
        }
    }

    public static void shakeCamera(float time = 5.0f)
    {
        shakeTime = time;
        isshakeCamera = true;
    }
}
