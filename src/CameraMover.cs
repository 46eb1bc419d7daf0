/*
 * Eases the camera toward the cameraPositions entry at currentPosition, so changing that index
 * moves it; inPosition reports arrival, and ImmediateMove snaps there instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraMover : MonoBehaviour
{
    [SerializeField] Transform[] cameraPositions;

    // to make sure all cinematics are on camera
    public float cameraSpeed = 5.0f;
    public float cameraRotationSpeed = 5.0f;
    public bool inPosition = true;

    public int currentPosition = 0;

    private void Update()
    {
        if(currentPosition >= 0 && currentPosition < cameraPositions.Length)
        {
            float distance =  Vector3.Distance(transform.position, cameraPositions[currentPosition].position);
            if(distance > 0.01f)
            {
                inPosition = false;
                // Each frame covers deltaTime times speed of the remaining gap, about 8% at 60 fps
                // with speed 5, so motion slows near the target.
                transform.position = Vector3.Lerp(transform.position, cameraPositions[currentPosition].position, Time.deltaTime * cameraSpeed);
                transform.rotation = Quaternion.Lerp(transform.rotation, cameraPositions[currentPosition].rotation, Time.deltaTime * cameraRotationSpeed);
                
            }
            // Reports arrival within 2 units, while easing keeps going down to 0.01.
            if(distance < 2.0f)
                inPosition = true;
        }
        else
        {
            Debug.LogWarning("Current position index is out of bounds.");
        }
    }

    public void ImmediateMove()
    {
        transform.position = cameraPositions[currentPosition].position;
        transform.rotation = cameraPositions[currentPosition].rotation;
    }
}
