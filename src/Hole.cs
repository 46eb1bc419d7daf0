/*
 * Pothole trigger that damages and slows the player according to forward speed and always awards
 * score.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    public float minDamageSpeed = 1;
    public float maxDamage = 50;
    public float speedDamageMultiplier = 0.5f;
    public float stopForce = 2;

    public int score = 100;
    public float scoreMultiplierIncrease = 0.2f;

    private static InfoBoard info;

    private void Start()
    {
        info = GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>();
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>();

            int damage;
            // Faster hits hurt less: damage is maxDamage minus speed times speedDamageMultiplier,
            // floored at 0, and speed below minDamageSpeed, reversing included, causes none. With
            // the defaults at speed 40: 50 - 20 = 30 damage.
            if (rb.velocity.z < minDamageSpeed)
            {
                damage = 0;
            }
            else
            {
                damage = (int)(maxDamage-(rb.velocity.z * speedDamageMultiplier));
                Debug.Log(damage);
                if (damage < 0)
                {
                    damage = 0;
                }
            }
            // Speed drops by the damage's share of maxDamage: 40 - 30/50 * 40 = 16. Dividing the
            // int damage by the float maxDamage keeps the fraction.
            float newSpeed = rb.velocity.z - (damage / maxDamage) * rb.velocity.z;
            if(newSpeed < 0)
            {
                newSpeed = 0;
            }
            rb.velocity = new Vector3(rb.velocity.x, rb.velocity.y, newSpeed);

            collision.gameObject.GetComponent<PlayerLife>().dealDamage(damage);

            Scorer scorer = collision.gameObject.GetComponent<Scorer>();
            // Unlike Crossing, the multiplier base grows and score is paid at any speed; the +x
            // suffix is shown only at streak speed.
            scorer.BaseScoreMultiplier += scoreMultiplierIncrease;
            scorer.UpdateScoreMultiplier();
            int tempScore = (int)(score * scorer.scoreMultiplier);
            scorer.destructionScore += tempScore;
            info.AddInfo(TranslationDictionary.GetTranslation("ran over") + " " + TranslationDictionary.GetTranslation("hole") + " +" + tempScore + ((!scorer.isStreakSpeed) ? "" : ("  +x" + scoreMultiplierIncrease)));
            Debug.Log(name + " Ran over hole" + "  +" + tempScore + "  +x" + scoreMultiplierIncrease);
        }
    }
}
