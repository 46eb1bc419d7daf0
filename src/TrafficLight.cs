/*
 * Traffic light that flips between red and green on a fixed period and rewards the player for
 * leaving its trigger while red. Both lamps are always set together through
 * TrafficLightController.
 */
using UnityEngine;

public class TrafficLight : MonoBehaviour
{
    public bool red = false;

    [SerializeField]
    private float swichTime;
    [SerializeField]
    private TrafficLightController light1;
    [SerializeField]
    private TrafficLightController light2;

    public int score = 400;
    public float scoreMultiplierIncrease = 0.5f;

    private static InfoBoard info;

    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so the start is 50/50; the random first
        // delay keeps lights out of step with each other.
        red = Random.Range(0, 2) == 1;
        light1.SetLight(red);
        light2.SetLight(red);
        InvokeRepeating("SwitchLight", Random.Range(0, swichTime), swichTime);

        info = GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>();
    }

    void SwitchLight()
    {
        red = !red;
        light1.SetLight(red);
        light2.SetLight(red);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Only the state at the moment the player exits counts, and unlike Crossing no streak
            // speed is required.
            if (red == true)
            {
                Scorer scorer = other.GetComponent<Scorer>();
                scorer.BaseScoreMultiplier += scoreMultiplierIncrease;
                scorer.UpdateScoreMultiplier();
                int tempScore = (int)(score * scorer.scoreMultiplier);
                scorer.destructionScore += tempScore;
                info.AddInfo(TranslationDictionary.GetTranslation("ran through2") + " " + TranslationDictionary.GetTranslation("red light") + " +" + tempScore + ((!scorer.isStreakSpeed) ? "" : ("  +x" + scoreMultiplierIncrease)));
                Debug.Log(name + " Passed red light" + "  +" + tempScore + "  +x" + scoreMultiplierIncrease);
            }
        }
    }
}
