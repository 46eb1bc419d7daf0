/*
 * Level picker for one car upgrade with the price of the next level. Levels run 0 to maxLevel-1
 * and are shown one higher; the picker reaches every bought level and the single next one, where
 * the text turns gray and the buy panel appears. Buy spends from the Wallet and, on success,
 * unlocks that next level and reprices.
 */
using UnityEngine;
using TMPro;

public class UpgradeScroller : MonoBehaviour
{
    private static int maxLevel = 12;
    private static int basePrice = 1000;
    private static float priceIncrease = 1.5f;

    [SerializeField]
    private TextMeshProUGUI textObj;

    [SerializeField]
    private GameObject buyMenu;

    [SerializeField]
    private TextMeshProUGUI priceText;

    public int current;
    public bool loop;

    public int price;
    public int boughtLevel;

    [SerializeField]
    private AudioSource sound;

    // Start is called before the first frame update
    void Start()
    {
        textObj.text = (current + 1).ToString();
        SetPrice();
    }

    // Update is called once per frame
    void Update()
    {
        if(boughtLevel + 1 == current)
        {
            textObj.color = Color.gray;
            buyMenu.SetActive(true);
        }
        else {
            textObj.color = new Color(0, (float)200 / 255, (float)200 / 255);
            buyMenu.SetActive(false);
        }
    }

    public void Left()
    {
        sound.Play();

        // With loop set, stepping left from level 0 wraps to the next buyable level, or to the top
        // level once all are bought; without it the value stays at 0.
        if(current == 0)
        {
            if (loop == true)
            {
                current = Mathf.Min(boughtLevel + 1, maxLevel - 1);
            }
        }
        else {
            current--;
        }
        textObj.text = (current + 1).ToString();
    }

    public void Right()
    {
        sound.Play();

        // Right stops, or wraps to 0 when looping, at the next buyable level or at the top level.
        if (current == boughtLevel + 1 || current == maxLevel - 1)
        {
            if (loop == true)
            {
                current = 0;
            }
        }
        else {
            current++;
        }
        textObj.text = (current + 1).ToString();
    }

    public void SetScroller(int setTo)
    {
        // Requests beyond the top level or past the next buyable level fall back to the highest
        // bought level.
        if (setTo >= maxLevel ||
            setTo > boughtLevel + 1)
            current = boughtLevel;
        else
            current = setTo;
        textObj.text = (current + 1).ToString();
    }

    public void SetBought(int setTo)
    {
        // An out-of-range saved level resets to 0 rather than being clamped.
        if (setTo >= maxLevel)
        {
            boughtLevel = 0;
        }
        else
        {
            boughtLevel = setTo;
        }
        SetPrice();
    }

    /// <summary>
    /// The base price grows by 1.5 for each bought level, truncated to a whole number at every
    /// step, then rounded to the nearest hundred. With boughtLevel 3: 1000, 1500, 2250, 3375, shown
    /// as $3400.
    /// </summary>
    public void SetPrice()
    {
        float price = basePrice;
        for (int i = 0; i < boughtLevel; i++)
        {
            price = (int)(price * priceIncrease);
        }
        price = Mathf.Round(price / 100.0f) * 100.0f;

        this.price = (int)price;
        priceText.text = "$" + this.price;
    }

    public void Buy()
    {
        sound.Play();
        if (Wallet.Spend(price) == true)
        {
            boughtLevel++;
            GameDataSaver.GetMoney();
        }
        SetPrice();
    }
}
