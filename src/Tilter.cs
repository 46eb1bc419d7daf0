/*
 * Tilts the player model in two passes each frame. Roll (z) follows sideways speed, clamped to
 * ±Ztilt. Pitch (x) leans by -verticalInput * Xtilt. Both smooth through Lerp, and the Rigidbody
 * and PlayerMovement are taken from player at start.
 */
using UnityEngine;

public class Tilter : MonoBehaviour
{
    [SerializeField]
    private GameObject player;
    Rigidbody rb;
    PlayerMovement pm;

    [SerializeField]
    private float Xtilt;
    [SerializeField]
    private float XrotationSmoothing = 3;

    [SerializeField]
    private float Ztilt;
    [SerializeField]
    private float ZspeedMultiplier = 1;
    [SerializeField]
    private float ZrotationSmoothing = 6;

    void Start()
    {
        rb = player.GetComponent<Rigidbody>(); 
        pm = player.GetComponent<PlayerMovement>();
    }

    void Update()
    {
        float verticalInput = Input.GetAxisRaw("Vertical");
        float horizontalInput = Input.GetAxisRaw("Horizontal");

        Vector3 currentRotation = transform.localRotation.eulerAngles;

        // E.g. vx = 4 with ZspeedMultiplier 1 and Ztilt 3 clamps to a roll of 3 degrees.
        Quaternion targetRotation = Quaternion.Euler(currentRotation.x, currentRotation.y, Mathf.Clamp(rb.velocity.x * ZspeedMultiplier, -Ztilt, Ztilt));
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, Time.deltaTime * ZrotationSmoothing);

        // && binds before ||, so pitch returns to zero when coasting without braking, or whenever
        // z speed is under 1.
        if (pm.neutral && !pm.braking || Mathf.Abs(rb.velocity.z) < 1f)
        {
            targetRotation = Quaternion.Euler(0f, currentRotation.y, currentRotation.z);
        }
        else
        {
            targetRotation = Quaternion.Euler(-verticalInput * Xtilt, currentRotation.y, currentRotation.z);
        }
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, Time.deltaTime * XrotationSmoothing);
    }
}
