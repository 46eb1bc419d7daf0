/*
 * Rewards the player for leaving a crossing's trigger at streak speed: the multiplier base rises
 * first, the multiplier is recomputed, and the scaled score goes into destructionScore with a line
 * on the info board. Passing slower gives nothing.
 */
using UnityEngine;

public class Crossing : MonoBehaviour
{
    [SerializeField]
    private int score;
    [SerializeField]
    private float scoreMultiplierIncrease;

    /// <summary>
    /// Static and shared by all crossings; each Start finds the same object tagged Info.
    /// </summary>
    private static InfoBoard info;

    private void Start()
    {
        info = GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>();
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Scorer scorer = other.GetComponent<Scorer>();
            if (scorer.isStreakSpeed == true) {
                scorer.BaseScoreMultiplier += scoreMultiplierIncrease;
                scorer.UpdateScoreMultiplier();
                int tempScore = (int)(score * scorer.scoreMultiplier);
                scorer.destructionScore += tempScore;
                info.AddInfo(TranslationDictionary.GetTranslation("ran through") + " " + TranslationDictionary.GetTranslation("crossing") + " +" + tempScore + ((!scorer.isStreakSpeed) ? "" : ("  +x" + scoreMultiplierIncrease)));
                Debug.Log(name + " Passed through crossing" + "  +" + tempScore + "  +x" + scoreMultiplierIncrease);
            }
        }
    }
}
