/*
 * Tracks the car's durability, turns collisions and collectibles into damage, repairs and score,
 * and runs the death sequence. When durability reaches zero, Update schedules DisablePlayer and
 * then GameOverMenu. If durability rises above zero before those run, both are cancelled and
 * control is restored. GameOverMenu freezes time, silences the car, fills the result texts from
 * Scorer, pays the earnings into Wallet and saves. The destroy and scratch methods raise Scorer's
 * multiplier before valuing the hit, then post a line to the InfoBoard.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerLife : MonoBehaviour
{
    bool died;
    [SerializeField] int durability;
    public int minDamage = 2;
    /// <summary>
    /// Durability from Start or SetDurability; the meter, bar and smoke percentages all divide by
    /// it.
    /// </summary>
    int startDurability;
    [SerializeField] float timeToDisable = .5f, timeToGameOver = 2f;
    [SerializeField] GameObject gameOverMenu, gameUI;
    [SerializeField] TextMeshProUGUI gameOverScoreText, gameOverEarnedText, gameOverDistanceText, 
        gameOverDrivingText, gameOverObjectsDestroyedText, gameOverTimeText;
    [SerializeField] AudioSource gameOverSound;
    [SerializeField] InfoBoard info;

    // Durabilitymeter
    [SerializeField] TextMeshProUGUI durabilityText;
    [SerializeField] GameObject durabilityBar;
    [SerializeField] Transform Durabilitymeter;
    Quaternion initialDurabilitymeter;

    // Sound
    [SerializeField] AudioSource impact1, impact2, impact3;

    // Particles
    [SerializeField] ParticleSystem smoke1, smoke2;

    // GameLevel
    [SerializeField] AudioSource music;
    int objectsDestroyed = 0;
    float startTime;

    public float damageToTrafficMultiplier = 1, damageToObstacleMultiplier = 1;
    
    [SerializeField] float collectibleRepairPercent = 0.2f;

    public Vector3 currentVelocity;
    public Rigidbody rb;

    void Start()
    {
        startDurability = durability;
        rb = GetComponent<Rigidbody>();
        initialDurabilitymeter = Durabilitymeter.localRotation;
        startTime = Time.time;
    }

    void Update()
    {
        currentVelocity = rb.velocity;
        // Clamping to zero keeps the meters from going negative, and died makes Die run once per
        // death.
        if (durability <= 0) { 
            durability = 0; 
            if (!died) {
                died = true;
                Die(); 
            } 
        }
        // Revival path: a repair that lands before the delayed calls fire re-enables control and
        // cancels both calls.
        if (died && durability > 0) {
            UnDisablePlayer();
            CancelInvoke("DisablePlayer");
            CancelInvoke("GameOverMenu");
            died = false;
        }

        UpdateDurabilitymeter();
        UpdateUI();
        UpdateParticles();
    }

    void Die()
    {
        Invoke("DisablePlayer", timeToDisable);
        Invoke("GameOverMenu", timeToGameOver);
    }

    void GameOverMenu()
    {

        GameObject.FindGameObjectWithTag("Info").GetComponent<InfoBoard>().RemoveAll();

        // Disable things
        GetComponent<PlayerMovement>().pauseSound = true;
        GetComponent<EngineSound>().pause = true;
        GetComponent<EngineSound>().PauseSound();
        music.Stop();

        gameOverSound.Play();
        // Show data
        Time.timeScale = 0f;
        Scorer scorer = gameObject.GetComponent<Scorer>();
        gameOverScoreText.text = scorer.GetScore().ToString();
        // Earnings are the score times earningMultiplier, truncated: 1000 points at 0.15 pays 150.
        int savedMoney = (int)(scorer.GetScore() * scorer.earningMultiplier);
        Wallet.Add(savedMoney);
        gameOverEarnedText.text = "$" + savedMoney.ToString();
        gameOverDistanceText.text = scorer.distanceScore.ToString();
        gameOverDrivingText.text = scorer.destructionScore.ToString();
        gameOverObjectsDestroyedText.text = objectsDestroyed.ToString();
        // Elapsed time is measured from Start: 125 seconds shows as 02:05.
        float time = Time.time - startTime;
        int minutes = Mathf.FloorToInt(time / 60);
        int seconds = Mathf.FloorToInt(time % 60);
        gameOverTimeText.text = string.Format("{0:00}:{1:00}", minutes, seconds);

        // Disable Scorer, stop car, enable Game Over Menu
        scorer.enabled = false;
        // A kinematic body is no longer moved by physics, so the car stays put behind the menu.
        rb.isKinematic = true;
        GameMenuScript.gameOver = true;
        gameUI.SetActive(false);
        gameOverMenu.SetActive(true);

        // Save Game
        GameDataSaver.GetMoney();
        // Saving runs last, after the earnings have been added to the wallet.
        GameDataSaver.SaveToJson();
    }

    #region damage and destroy
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Obstacle") || collision.gameObject.CompareTag("Traffic"))
        {
            // On hitting an obstacle or traffic, vertical velocity is forced to -1 while x and z
            // are kept. OnCollisionStay repeats this for as long as contact lasts.
            rb.velocity = new Vector3(rb.velocity.x, -1f, rb.velocity.z);
        }
    }
    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Obstacle") || collision.gameObject.CompareTag("Traffic"))
        {
            rb.velocity = new Vector3(rb.velocity.x, -1f, rb.velocity.z);
        }
    }

    /// <summary>
    /// Side hits count mostly the sideways difference: with Z 20 and X 5, a side hit gives 5 + 2 =
    /// 7 and a head-on hit gives 25.
    /// </summary>
    public float GetDamage(float speedDifferenceZ, float speedDifferenceX, bool side)
    {
        float damage;
        if (side)
        {
            damage = speedDifferenceX + (speedDifferenceZ * 0.1f);
            Debug.Log("DamageSide: " + damage.ToString());
        }
        else
        {
            damage = speedDifferenceZ + speedDifferenceX;
            Debug.Log("DamageFront: " + damage.ToString());
        }

        return damage;
    }

    public void DestroyTraffic(TrafficDestroyer trafficDs)
    {
        Scorer scorer = GetComponent<Scorer>();
        float multiplierIncrease = trafficDs.destroyMultiplierIncrease;
        // The multiplier is raised before the hit is valued, so this hit already earns the higher
        // rate.
        scorer.BaseScoreMultiplier += multiplierIncrease;
        scorer.UpdateScoreMultiplier();
        // Rounded up: a destroyScore of 10 at multiplier 1.25 gives 13.
        int destroyValue = (int)Mathf.Ceil(trafficDs.destroyScore * scorer.scoreMultiplier);
        scorer.destructionScore += destroyValue;

        // The multiplier gain is shown only while Scorer reports a speed streak.
        info.AddInfo(TranslationDictionary.GetTranslation("destroyed") + " " + TranslationDictionary.GetTranslation("car") + " +" + destroyValue.ToString() + (scorer.isStreakSpeed ? "  +x" + multiplierIncrease.ToString() : ""));

        Debug.Log(trafficDs.gameObject.name + " Destroyed traffic  +" + destroyValue.ToString() + "  +x" + multiplierIncrease.ToString());

        objectsDestroyed++;
    }

    public void ScratchTraffic(TrafficDestroyer trafficDs)
    {
        Scorer scorer = GetComponent<Scorer>();
        float multiplierIncrease = trafficDs.scratchMultiplierIncrease;
        scorer.BaseScoreMultiplier += multiplierIncrease;
        scorer.UpdateScoreMultiplier();
        int destroyValue = (int)Mathf.Ceil(trafficDs.scratchScore * scorer.scoreMultiplier);
        scorer.destructionScore += destroyValue;

        info.AddInfo(TranslationDictionary.GetTranslation("scratched") + " " + TranslationDictionary.GetTranslation("car") + " +" + destroyValue.ToString() + (scorer.isStreakSpeed ? "  +x" + multiplierIncrease.ToString() : ""));

        Debug.Log(trafficDs.gameObject.name + " Scratched traffic  +" + destroyValue.ToString() + "  +x" + multiplierIncrease.ToString());
    }

    public void DestroyObstacle(ObstacleDestroyer obDs)
    {
        Scorer scorer = GetComponent<Scorer>();
        float multiplierIncrease = obDs.scoreMultiplierIncrease;
        scorer.BaseScoreMultiplier += multiplierIncrease;
        scorer.UpdateScoreMultiplier();
        // Obstacle scores are truncated instead: 10 at 1.25 gives 12.
        int destroyValue = (int)(obDs.scoreForDestroy * scorer.scoreMultiplier);
        scorer.destructionScore += destroyValue;

        info.AddInfo(TranslationDictionary.GetTranslation("destroyed") + " " + TranslationDictionary.GetTranslation("obstacle") + " +" + destroyValue.ToString() + (scorer.isStreakSpeed ? "  +x" + multiplierIncrease.ToString() : ""));

        Debug.Log(obDs.gameObject.name + " Destroyed obstacle  +" + destroyValue.ToString() + "  +x" + multiplierIncrease.ToString());

        objectsDestroyed++;
    }

    void DisablePlayer()
    {
        GetComponent<PlayerMovement>().enabled = false;
        // These lookups expect a child named Car with a CameraPosition child that holds Tilter and
        // CameraAccelerator.
        transform.Find("Car").GetComponent<Tilter>().enabled = false;
        transform.Find("Car").Find("CameraPosition").GetComponent<Tilter>().enabled = false;
        transform.Find("Car").Find("CameraPosition").GetComponent<CameraAccelerator>().enabled = false;
    }
    void UnDisablePlayer()
    {
        GetComponent<PlayerMovement>().enabled = true;
        transform.Find("Car").GetComponent<Tilter>().enabled = true;
        transform.Find("Car").Find("CameraPosition").GetComponent<Tilter>().enabled = true;
        transform.Find("Car").Find("CameraPosition").GetComponent<CameraAccelerator>().enabled = true;
    }
    #endregion

    void UpdateDurabilitymeter()
    {
        if (Durabilitymeter == null) { Debug.LogWarning("Durabilitymeter is not assigned!"); return; }

        // Full durability turns the needle -100 degrees from its start rotation, and zero leaves
        // it at the start; half gives -50. The needle eases toward that angle at ten times
        // deltaTime.
        float durPercent = (float)durability / startDurability;
        float targetRotation = Mathf.Lerp(0, -100f, durPercent);
        Quaternion rotation = initialDurabilitymeter * Quaternion.Euler(0, 0, targetRotation);
        Durabilitymeter.localRotation = Quaternion.Lerp(Durabilitymeter.localRotation, rotation, Time.deltaTime * 10);
    }

    void UpdateUI()
    {
        durabilityText.text = durability.ToString();

        float durPercent = (float)durability / startDurability;
        // The bar fill eases toward the durability fraction rather than jumping to it.
        durabilityBar.GetComponent<Image>().fillAmount = Mathf.Lerp(durabilityBar.GetComponent<Image>().fillAmount, durPercent, Time.deltaTime * 10);
    }

    void UpdateParticles()
    {
        float durPercent = (float)durability / startDurability;
        // At or below 10% only the heavy smoke plays, at or below 30% only the light smoke plays,
        // and above that neither does.
        if(durPercent <= 0.1f)
        {
            if (!smoke2.isPlaying) { smoke2.Play(); }
            if (smoke1.isPlaying) { smoke1.Stop(); }
        }
        else if (durPercent <= 0.3f)
        {
            if (!smoke1.isPlaying) { smoke1.Play(); }
            if (smoke2.isPlaying) { smoke2.Stop(); }
        }
        else
        {
            if (smoke1.isPlaying) { smoke1.Stop(); }
            if (smoke2.isPlaying) { smoke2.Stop(); }
        }
    }

    public void dealDamage(int damage)
    {
        // minDamage is subtracted first. An input of 12 becomes 10, lowers durability by 10 and
        // plays impact3, because impact2 needs more than 10 and impact1 more than 50. An input
        // equal to minDamage still runs, with zero damage.
        damage -= minDamage;
        if(damage < 0) { return; } // Collision too weak

        durability -= damage;

        // Play Sound
        if(damage > 50)
        {
            impact1.Play();
        }
        else if (damage > 10)
        {
            impact2.Play();
        }
        else
        {
            impact3.Play();
        }
    }

    public void CollectibleRepair()
    {
        // Repair is a truncated share of the starting durability, capped at that value: 100 at 0.2
        // adds 20, so 90 ends at 100. The message still shows the full amount.
        int repairAmount = (int)(startDurability * collectibleRepairPercent);
        durability += repairAmount;
        if(durability > startDurability) { durability = startDurability; }

        GetComponent<PickUper>().info.AddInfo(TranslationDictionary.GetTranslation("picked up") + " +" + repairAmount.ToString() + " " + TranslationDictionary.GetTranslation("durability"));
    }

    public void SetDurability(int dur)
    {
        // Both values are set, so the new durability also becomes the 100% mark for the meters and
        // the repair share.
        durability = dur;
        startDurability = dur;
    }
}
