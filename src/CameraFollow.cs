using UnityEngine;

/// <summary>
/// Places the camera at a fixed offset from the target each frame; target must be assigned.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target; // Target to follow
    public Vector3 offset = new Vector3(0, 1, -5); // Offset values for the camera

    void Update()
    {
        // Set the camera position to the target position plus the offset
        transform.position = target.transform.position + offset;
    }
}
