// The rules that the title scene rests on, through the game's own code.
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the title scene's rules directly on the game's statics and components, without menu
/// commands: the wallet, upgrade prices and levels, the race check on bought levels, and
/// translations.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void WalletRefusesASumOverTheBalanceAndKeepsIt()
    {
        Wallet.Add(500);
        // A spend over the balance fails and leaves the balance whole.
        Assert.False(Wallet.Spend(501));
        Assert.Equal(500, Wallet.GetMoney());
        Assert.True(Wallet.Spend(500));
        Assert.Equal(0, Wallet.GetMoney());
    }

    [Fact]
    public void UpgradePriceGrowsByHalfPerLevelRoundedToHundredsAndLevelsFallBack()
    {
        Start();
        UpgradeScroller power = Find("PowerScroller").GetComponent<UpgradeScroller>();
        power.SetBought(3);
        // The base price of 1000 grows by half per bought level: 1000 × 1.5³ = 3375, rounded to
        // 3400.
        Assert.Equal("$3400", Find("PowerPrice").GetComponent<TextMeshProUGUI>().text);
        power.SetScroller(5);
        // Indexes 5 and 12, both past what is bought, fall back to 3.
        Assert.Equal(3, power.current);
        power.SetScroller(12);
        Assert.Equal(3, power.current);
        power.SetScroller(4);
        // Index 4 shows as 5 in the level label.
        Assert.Equal("5", Find("PowerLevel").GetComponent<TextMeshProUGUI>().text);
        power.SetBought(11);
        power.loop = true;
        power.SetScroller(0);
        // With loop on, Left from 0 wraps round to the top, shown as 12.
        power.Left();
        Assert.Equal("12", Find("PowerLevel").GetComponent<TextMeshProUGUI>().text);
        // A bought level of 12 is out of range: it falls back to 0 and the base price.
        power.SetBought(12);
        Assert.Equal(0, power.boughtLevel);
        Assert.Equal(1000, power.price);
    }

    [Fact]
    public void RaceIsRefusedWhileAnyChosenLevelIsNotBought()
    {
        GameData data = GameDataSaver.gameData;
        // Choosing level 1 of any one upgrade without buying it refuses the race.
        foreach (System.Action<int> choose in new System.Action<int>[] { v => data.power = v, v => data.handling = v, v => data.braking = v, v => data.durability = v })
        {
            choose(1);
            Assert.False(GameDataSaver.canGame());
            choose(0);
        }
        data.boughtBraking = 2;
        data.braking = 2;
        Assert.True(GameDataSaver.canGame());
    }

    [Fact]
    public void TranslationsGiveEnglishThenPolishAndNullForAnUnknownKey()
    {
        Start();
        Assert.Equal("Play", TranslationDictionary.GetTranslation("play"));
        TranslationDictionary.language = Language.Polish;
        Assert.Equal("Graj", TranslationDictionary.GetTranslation("Play"));
        Assert.Null(TranslationDictionary.GetTranslation("no such key"));
    }
}
