/*
 * Breakable roadside obstacle that absorbs player hits until one exceeds the strength left in
 * damageToDestroy, then flies off and is removed. Every counted player hit damages the player; a
 * hit that does not break it, or any traffic contact, snaps it back to its starting pose and makes
 * it kinematic until contact ends, so it cannot be shoved around. A cooldown on the sibling
 * CollisionSide component stops one contact from counting several times.
 */
using UnityEngine;

public class ObstacleDestroyer : MonoBehaviour
{
    public float damageMultiplier;

    public float damageToDestroy;
    public int scoreForDestroy;
    public float scoreMultiplierIncrease;
    public float maxDamage = 50;

    public bool destroyed;

    [SerializeField]
    private float jumpOnDestroy = 1000;
    private Rigidbody rb;

    private Quaternion currentRotation;
    private Vector3 currentPosition;

    private static float timeToDestroy = 3f;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.isKinematic = false;

        currentRotation = transform.rotation;
        currentPosition = transform.position;

        // Rotation stays frozen for the first second, letting it settle on the road before it can
        // tip over.
        rb.freezeRotation = true;
        Invoke("UnfreezeRotation", 1f);
    }

    private void Update()
    {
        // Anything below y = -2 is removed, so a fallen obstacle never lingers.
        if (rb.position.y < -2)
            Destr();
    }
    private void UnfreezeRotation()
    {
        rb.freezeRotation = false;
    }

    public void Hit(bool destroy)
    {
        if (destroyed)
            return;

        // Breaking disables the collider at once so no further contacts arrive, launches it with a
        // random up and sideways push, and removes it after timeToDestroy seconds.
        if (destroy)
        {
            rb.isKinematic = false;

            destroyed = true;
            NoCollider();
            Invoke("Destr", timeToDestroy);
            rb.AddForce(transform.up * jumpOnDestroy * Random.Range(0.5f, 1.5f) + 
                transform.right * Random.Range(-0.75f, 0.75f) * jumpOnDestroy);
        } 
        else
        {
            transform.rotation = currentRotation;
            transform.position = currentPosition;
            rb.velocity = new Vector3(0, 0, 0);
            rb.angularVelocity = new Vector3(0, 0, 0);

            rb.isKinematic = true;
        }
    }

    private void Destr()
    {
        Destroy(gameObject);
    }

    private void NoCollider()
    {
        GetComponent<Collider>().enabled = false;
    }

    private void ResetKinematic()
    {
        rb.isKinematic = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Traffic"))
        {
            Hit(false);
        }
        if (collision.gameObject.CompareTag("Player"))
        {
            // Vertical velocity is cleared on every player contact, even one the cooldown then
            // ignores.
            rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);

            CollisionSide side = GetComponent<CollisionSide>();
            PlayerLife player = collision.gameObject.GetComponent<PlayerLife>();

            if (side.onCooldown)
                return;

            if (destroyed)
                return;

            // The player's damage is capped at maxDamage; the player takes that times
            // damageMultiplier, and the obstacle loses it times the player's
            // damageToObstacleMultiplier. A hit must exceed what is left, not equal it: with 30
            // left and a multiplier of 1, a 20 hit leaves 10 and a later 15 hit breaks it.
            float speedZ = Mathf.Abs(player.currentVelocity.z);
            float speedX = Mathf.Abs(player.currentVelocity.x);
            float tempDamage = player.GetDamage(speedZ, speedX, side.side);
            if (tempDamage > maxDamage)
                tempDamage = maxDamage;
            float damage = tempDamage * damageMultiplier;
            
            player.dealDamage((int)damage);

            
            

            if (tempDamage * player.damageToObstacleMultiplier > damageToDestroy)
            {
                Hit(true);
                player.DestroyObstacle(this);
            }
            else
            {
                Hit(false);
                damageToDestroy -= tempDamage * player.damageToObstacleMultiplier;
            }
            side.InvokeResetCooldown();
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("Traffic"))
        {
            rb.isKinematic = false;
        }
    }

    public void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player") && destroyed == false)
        {
            transform.rotation = currentRotation;
            transform.position = currentPosition;
            rb.velocity = new Vector3(0, 0, 0);
            rb.angularVelocity = new Vector3(0, 0, 0);
        }
    }
}
