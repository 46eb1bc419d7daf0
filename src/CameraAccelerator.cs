/*
 * Slides the camera along its forward axis by throttle input, full forward pulling it back by
 * distance and full reverse pushing it ahead, easing there each frame.
 */
using UnityEngine;

public class CameraAccelerator : MonoBehaviour
{
    [SerializeField]
    private float distance = 0;
    [SerializeField]
    private float smoothing = 5;

    [SerializeField]
    private GameObject player;
    private Rigidbody rb;
    private PlayerMovement pm;

    private Vector3 startPosition;

    // Start is called before the first frame update
    void Start()
    {
        rb = player.GetComponent<Rigidbody>();
        pm = player.GetComponent<PlayerMovement>();
        startPosition = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        float input = Input.GetAxisRaw("Vertical");
        // No offset while coasting in neutral without braking, or when forward speed is under 1.
        Vector3 direction = transform.forward * ((pm.neutral == true && pm.braking == false) ||
                            Mathf.Abs(rb.velocity.z) < 1 ? 0 : (-input * distance));

        // Lerp by smoothing times deltaTime: with 5 at 60 frames per second about 8% of the gap
        // closes each frame.
        transform.localPosition = Vector3.Lerp(transform.localPosition, startPosition + direction, smoothing * Time.deltaTime);
    }
}
