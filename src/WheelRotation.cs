using UnityEngine;

public class WheelRotation : MonoBehaviour
{
    public float rotationSpeedMultiplier = 100f; // Adjust this value to control the rotation speed

    private Rigidbody parentRigidbody; // Reference to the Rigidbody of the parent GameObject

    void Start()
    {
        // Find the Rigidbody component of the parent GameObject
        parentRigidbody = transform.parent.GetComponent<Rigidbody>();

        // Check if the parent Rigidbody is assigned
        if (parentRigidbody == null)
        {
            Debug.LogError("Parent GameObject does not have a Rigidbody component!");
            enabled = false; // Disable the script if the parent Rigidbody is not found
        }
    }

    void Update()
    {
        // Calculate the rotation angle based on the velocity
        float rotationAngle = parentRigidbody.velocity.z * rotationSpeedMultiplier * Time.deltaTime;

        // Apply the rotation around the X-axis
        transform.Rotate(rotationAngle, 0f, 0f);
    }
}
