/*
 * Moves an object each frame against the camera's movement since the last frame, smoothed with a
 * lerp, to make a parallax layer.
 */
using UnityEngine;

public class GameObjectParallaxing : MonoBehaviour
{
    private Transform cam; // Camera which is moving parallax speed
    private Vector3 previousCamPos; // Position of the camera in previos frame
    /// <summary>
    /// Multiplier for the per-frame lerp fraction: at 60 fps the default 39 gives t = 0.65, and any
    /// frame where parallaxScale * deltaTime is above 1 has t clamped to 1, so the object jumps
    /// straight to its target.
    /// </summary>
    public float parallaxScale = 39;

    void Awake()
    {
        // FindObjectOfType returns any active Camera, so with several cameras in the scene the
        // tracked one is not fixed.
        cam = FindObjectOfType<Camera>().transform; // Getting camera transform
    }

    void Start()
    {
        // Get current position of camera
        previousCamPos = cam.position;
    }

    void Update()
    {
        // Math to find how much moved and in each direction
        float parallaxSpeedX = previousCamPos.x - cam.position.x;
        // Previous minus current, so the target moves opposite to the camera: a camera moving +2
        // on x gives -2.
        float parallaxSpeedY = previousCamPos.y - cam.position.y;
        float parallaxSpeedZ = previousCamPos.z - cam.position.z;
        float pos_X = transform.position.x + parallaxSpeedX;
        float pos_Y = transform.position.y + parallaxSpeedY;
        float pos_Z = transform.position.z + parallaxSpeedZ;
        // The target is built from the current position, so each frame the object moves t times
        // the camera delta: a delta of -2 with t = 0.65 moves it -1.3, and the rest is not carried
        // over.
        Vector3 newPosition = new Vector3(pos_X, pos_Y, pos_Z);

        // Gameobject tracks to camera position (considering parallax scale
        transform.position = Vector3.Lerp(transform.position, newPosition, parallaxScale * Time.deltaTime);

        // Current cam position becomes previous position to be used on later frame
        previousCamPos = cam.position;
    }
}
