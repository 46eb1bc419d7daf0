/*
 * Keeps the player's money in a static counter shared by every scene and instance, and redraws the
 * label each frame so changes made through Add or Spend show at once.
 */
using UnityEngine;
using TMPro;

public class Wallet : MonoBehaviour
{
    private static int money = 0;

    [SerializeField]
    private TextMeshProUGUI moneyText;

    // Start is called before the first frame update
    void Start()
    {
        moneyText.text = "$" + money;
    }

    // Update is called once per frame
    void Update()
    {
        moneyText.text = "$" + money;
    }

    public static int GetMoney() { return money; }

    public static bool Spend(int amount)
    {
        // Refuses without touching the balance when short; spending exactly the whole balance is
        // allowed and leaves 0.
        if (GetMoney() < amount) return false;
        money -= amount;
        return true;
    }

    public static void Add(int amount)
    {
        money += amount;
    }

    public static void ResetMoney()
    {
        money = 0;
    }
}
