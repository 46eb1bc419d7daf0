/*
 * Keeps the player's score in two parts: distance, raised every 0.1 s by new forward progress
 * times the multiplier, and destruction, which other scripts add to. UpdateScoreMultiplier
 * rebuilds scoreMultiplier from BaseScoreMultiplier, a speed tier and a wrong-way bonus, and it
 * writes the matching InfoBoard texts. BaseMultiplierDecrease runs every 2 s and wears the base
 * down. Other scripts raise BaseScoreMultiplier and then call UpdateScoreMultiplier.
 */
using TMPro;
using UnityEngine;

public class Scorer : MonoBehaviour
{
    [SerializeField]
    private InfoBoard info;

    [SerializeField]
    private TextMeshProUGUI scoreText;
    [SerializeField]
    private TextMeshProUGUI multiplierText;

    [SerializeField]
    private float[] speedMultipliers;
    [SerializeField]
    private float[] speedMultiplierSpeeds;
    [SerializeField]
    private float wrongLaneMultiplier = 2f;
    [SerializeField]
    private float collectibleIncreaseMultiplierAmount = 1f;
    public float earningMultiplier = 0.1f;

    public float scoreMultiplier = 1f;
    public float BaseScoreMultiplier = 1f;
    public int distanceScore;
    public int destructionScore;
    public static float streakSpeed = 70;

    float maxZ;
    Rigidbody rb;

    public bool isStreakSpeed;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // maxZ is the furthest z reached, so only forward progress past it scores; backing up and
        // driving forward again earns nothing.
        maxZ = rb.position.z;

        InvokeRepeating("UpdateScore", 0, 0.1f); // Call UpdateScore every 0.1 seconds
        InvokeRepeating("BaseMultiplierDecrease", 0, 2);
        // The arrays are paired by index: speedMultiplierSpeeds[i] in km/h unlocks
        // speedMultipliers[i].
        if(speedMultipliers.Length != speedMultiplierSpeeds.Length )
        {
            Debug.LogError("Speed Multiplier Arrays must have same length");
        }
    }

    void Update()
    {
        
    }
    void UpdateScore()
    {
        UpdateScoreMultiplier();
        if (rb.position.z > maxZ)
        {
            // E.g. 3.2 units of new progress at x1.5 is 4.8, which rounds up to 5 points.
            float distance = rb.position.z - maxZ;
            distance *= scoreMultiplier;
            distanceScore += (int)Mathf.Ceil(distance);
            maxZ = rb.position.z;
        }
        UpdateUI();
    }

    public bool IsStreakSpeed()
    {
        // z velocity in m/s times 3.6 gives km/h, so 70 km/h needs about 19.4 m/s either way along
        // z.
        return Mathf.Abs(rb.velocity.z) * 3.6f >= streakSpeed;
    }

    public void UpdateScoreMultiplier()
    {
        // Dropping below streak speed wipes any built-up base multiplier back to 1.
        if(!IsStreakSpeed())
        {
            isStreakSpeed = false;
            BaseScoreMultiplier = 1.0f;
        }
        else
        {
            isStreakSpeed = true;         
        }

        if (BaseScoreMultiplier > 10f)
        {
            BaseScoreMultiplier = 10f;
        }

        // Base is capped at 10 and rounded to one decimal, e.g. 2.34 becomes 2.3.
        BaseScoreMultiplier = Mathf.Round(BaseScoreMultiplier * 10) / 10;
        scoreMultiplier = BaseScoreMultiplier;

        float speed = Mathf.Abs(rb.velocity.z) * 3.6f;

        info.speedInfo = null;
        // Searches from the last index down and takes the first threshold exceeded; with ascending
        // thresholds {100, 150}, 120 km/h fails 150 and matches 100.
        for(int i = speedMultiplierSpeeds.Length - 1; i >= 0; i--)
        {
            
            if(speed > speedMultiplierSpeeds[i])
            {
                scoreMultiplier *= speedMultipliers[i];
                info.speedInfo = TranslationDictionary.GetTranslation("high speed") + "  x" + speedMultipliers[i];
                break;
            }
        }

        info.wrongWayInfo = null;
        // The road splits at x = 4.75; driving on a side whose LevelController direction flag is
        // false doubles the multiplier by default.
        if (!LevelController.leftLaneDirection && rb.position.x < 4.75f)
        {
            scoreMultiplier *= wrongLaneMultiplier;
            info.wrongWayInfo = TranslationDictionary.GetTranslation("wrong way") + "  x" + wrongLaneMultiplier;
        }
        else if (!LevelController.rightLaneDirection && rb.position.x >= 4.75f)
        {
            scoreMultiplier *= wrongLaneMultiplier;
            info.wrongWayInfo = TranslationDictionary.GetTranslation("wrong way") + "  x" + wrongLaneMultiplier;
        }
        scoreMultiplier = Mathf.Round(scoreMultiplier * 10) / 10;
    }

    public void BaseMultiplierDecrease()
    {
        // The larger the base, the faster it falls every 2 s, e.g. 7.5 becomes 7.1 and 2.0 becomes
        // 1.9.
        if (BaseScoreMultiplier <= 1)
        {
            return;
        }
        else if (BaseScoreMultiplier >= 7)
        {
            BaseScoreMultiplier -= 0.4f;
        }
        else if(BaseScoreMultiplier >= 5)
        {
            BaseScoreMultiplier -= 0.3f;
        }
        else if (BaseScoreMultiplier >= 3)
        {
            BaseScoreMultiplier -= 0.2f;
        }
        else
        {
            BaseScoreMultiplier -= 0.1f;
        }
    }

    public void CollectibleIncreaseMultiplier()
    {
        // Outside streak speed the pickup does not raise the multiplier.
        if (!isStreakSpeed)
        {
            return;
        }
        BaseScoreMultiplier += collectibleIncreaseMultiplierAmount;
        UpdateScoreMultiplier();
        GetComponent<PickUper>().info.AddInfo(TranslationDictionary.GetTranslation("picked up") + " +x" + collectibleIncreaseMultiplierAmount);


    }

    public int GetScore()
    {
        return distanceScore + destructionScore;
    }

    void UpdateUI()
    {
        scoreText.text = (distanceScore + destructionScore).ToString();
        multiplierText.text = "x" + scoreMultiplier;
        // Grey means no streak; cyan from x5 and red from x10 grow the font to 45 and 50.
        if (!isStreakSpeed)
        {
            multiplierText.color = Color.gray;
            multiplierText.fontSize = 40;
        }
        else if(scoreMultiplier >= 10)
        {
            multiplierText.color = new Color(200 / 255f, 0f, 70 / 255f);
            multiplierText.fontSize = 50;
        }
        else if(scoreMultiplier >= 5)
        {
            multiplierText.color = new Color(0f, 200 / 255f, 200 / 255f);
            multiplierText.fontSize = 45;
        }
        else
        {
            multiplierText.color = Color.white;
            multiplierText.fontSize = 40;
        }
    }
}
