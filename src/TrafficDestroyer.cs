/*
 * Handles a traffic car's collisions. A player hit charges the player damage. The car is wrecked
 * when the hit's traffic damage exceeds what remains of damageToDestroy, and otherwise counts as a
 * scratch. Each hit lowers that remaining amount, so hits add up. A fast crash into other traffic
 * or an obstacle destroys the car at once.
 */
using UnityEngine;

public class TrafficDestroyer : MonoBehaviour
{
    static float timeToDestroy = 3f;
    static float scratchCooldown = 1f;

    [SerializeField]
    private float damageMultiplier = 2f;

    public int scratchScore = 40;
    public float destroyMultiplierIncrease = 0.5f;
    public float scratchMultiplierIncrease = 0.2f;


    public int destroyScore;
    public float damageToDestroy;
    public bool destroyed = false;
    public bool hit = false;
    public bool onScratchCooldown;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            CollisionSide cs = GetComponent<CollisionSide>();
            PlayerLife pl = collision.gameObject.GetComponent<PlayerLife>();

            // CollisionSide's 0.1 s cooldown merges the contacts of one impact into a single hit.
            if (cs.onCooldown)
            {
                return;
            }
            float currentZvelocity = Mathf.Abs(pl.currentVelocity.z - cs.currentVelocity.z);
            float currentXvelocity = Mathf.Abs(pl.currentVelocity.x - cs.currentVelocity.x);


            float damage = pl.GetDamage(currentZvelocity, currentXvelocity, cs.side);

            float playerDamage = damage * damageMultiplier;

            if (playerDamage > 0)
            {
                pl.dealDamage((int)playerDamage);
            }


            hit = true;
            // E.g. with damageToDestroy 50 and 30 traffic damage per hit: the first hit scratches
            // and leaves 20, and the second exceeds 20 and destroys.
            if (damage * pl.damageToTrafficMultiplier > damageToDestroy)
            {
                // A wreck already counting down returns before the subtraction and cooldown below.
                if (destroyed)
                {
                    return;
                }
                GetComponent<TrafficCarMovement>().enabled = false;
                destroyed = true;
                SelfDestruction(timeToDestroy);
                pl.DestroyTraffic(this);

            }
            else
            {
                // Scratches pay out at most once per second.
                if(onScratchCooldown)
                {
                    return;
                }
                else
                {
                    onScratchCooldown = true;
                    Invoke("ResetScratchCooldown", scratchCooldown);
                }
                pl.ScratchTraffic(this);
            }

            damageToDestroy -= damage * pl.damageToTrafficMultiplier;
            cs.InvokeResetCooldown();

        }
        else if((collision.gameObject.CompareTag("Traffic") || collision.gameObject.CompareTag("Obstacle")) && (collision.relativeVelocity.magnitude > 5))
        {


            enabled = false;
            Destr();


        }
    }
    public void SelfDestruction(float time)
    {
        Invoke("Destr", time);
    }
    void Destr()
    {
        Destroy(gameObject);
    }

    void ResetScratchCooldown()
    {
        onScratchCooldown = false;
    }
}
