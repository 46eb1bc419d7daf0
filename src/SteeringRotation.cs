/*
 * Swings this object's local yaw toward the steering input, up to maxAngle from its start
 * rotation.
 */
using UnityEngine;

public class SteeringRotation : MonoBehaviour
{
    [SerializeField] private Rigidbody rb;
    [SerializeField] private float rotationSpeed = 5f;
    [SerializeField] private float maxAngle = 75f;

    private Quaternion initialRotation;

    void Start()
    {
        initialRotation = transform.localRotation;       
    }

    void Update()
    {
        // The target flips when z velocity is negative; Mathf.Sign returns 1 at zero, so a stopped
        // car turns the forward way.
        float steeringInput = Input.GetAxisRaw("Horizontal") * maxAngle * Mathf.Sign(rb.velocity.z);
        Quaternion targetRotation = initialRotation * Quaternion.Euler(0f, steeringInput, 0f);
        // Lerp by deltaTime * rotationSpeed eases toward the target each frame.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, Time.deltaTime * rotationSpeed);
    }
}
