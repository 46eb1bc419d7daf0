/*
 * Awards a close-overtake bonus when the player leaves this trigger, unless the parent car has
 * already been hit by the player (TrafficDestroyer.hit). The InfoBoard is found once by the Info
 * tag and kept in a static field that every instance shares.
 */
using UnityEngine;

public class CloseOvertake : MonoBehaviour
{
    static InfoBoard info;
    static int closeOvertakeScore = 40;
    static float closeOvertakeMultiplierIncrease = 0.2f;
    void Start()
    {
        info = GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>();
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (transform.parent.GetComponent<TrafficDestroyer>().hit)
            {
                return;
            }
            else
            {
                Scorer sc = other.GetComponent<Scorer>();
                // The increase is added before UpdateScoreMultiplier, which resets
                // BaseScoreMultiplier to 1 below streak speed, so only at streak speed does the
                // increase last; the points use the resulting multiplier, e.g. 40 at x2.5 gives
                // 100.
                sc.BaseScoreMultiplier += closeOvertakeMultiplierIncrease;
                sc.UpdateScoreMultiplier();
                int overtakeScore = (int)(closeOvertakeScore * sc.scoreMultiplier);
                sc.destructionScore += overtakeScore;
                info.AddInfo(TranslationDictionary.GetTranslation("close overtake") + "  +" + overtakeScore + (!sc.isStreakSpeed ? "" : "  +x" + closeOvertakeMultiplierIncrease));
                Debug.Log(transform.parent.name + " Close Overtake  +" + overtakeScore + "  +x" + closeOvertakeMultiplierIncrease);
            }
            
            
        }
    }
}
