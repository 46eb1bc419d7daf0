/*
 * Reports whether a Front-tagged trigger overlaps this car (side becomes false) and caches the
 * Rigidbody velocity each frame. TrafficDestroyer reads both, and calls InvokeResetCooldown to
 * ignore further player hits for 0.1 s.
 */
using UnityEngine;

public class CollisionSide : MonoBehaviour
{
    public bool side = true;
    public Vector3 currentVelocity = new Vector3();
    public bool onCooldown;
    private static float damageCooldown = 0.1f;

    void Update()
    {
        // Cached in Update, so a collision callback reads the velocity from before that physics
        // step.
        currentVelocity = GetComponent<Rigidbody>().velocity;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Front"))
        {
            side = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Front"))
        {
            side = true;
        }
    }

    void ResetCooldown()
    {
        onCooldown = false;
    }

    public void InvokeResetCooldown()
    {
        onCooldown = true;
        Invoke("ResetCooldown", damageCooldown);
    }
}
