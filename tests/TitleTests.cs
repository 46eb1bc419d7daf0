// The title scene, played from the start as a user would.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game through the inherited Start, drives it with Run commands and checks
/// values that Screen returns, keyed by element name; Saved exposes the stored settings.
/// </summary>
public class TitleTests : Play
{
    [Fact]
    public void PagesMoveWithTheCameraAndAReturnFromTheRaceOpensTheLastOne()
    {
        Start();
        Assert.Equal("Play", Screen()["Play"]);
        Assert.Equal("$0", Screen()["Money"]);
        // After the Play click, 0.1 seconds is not enough for the page change: Go is still absent,
        // and it appears only after a further second, when Play is gone.
        Run("click play", "wait 0.1");
        Assert.False(Screen().ContainsKey("Go"));
        Run("wait 1");
        Assert.Equal("Go", Screen()["Go"]);
        Assert.False(Screen().ContainsKey("Play"));
        // Cancel on the Go page moves back to the title page, whereas Cancel on the title page
        // quits, as the last test shows.
        Run("press Cancel", "wait 1");
        Assert.Equal("Play", Screen()["Play"]);
        // Two Submit presses, each followed by a wait, and three next clicks bring the game to
        // scene 1, the race.
        Run("press Submit", "wait 1", "press Submit", "wait 0.1", "click next", "click next", "click next");
        Assert.Equal("1", Screen()["scene"]);
        // Leaving the race through pause and menu lands on the Go page, not on the title page
        // where the race was started from.
        Run("click pause", "click menu", "wait 0.1");
        Assert.Equal("Go", Screen()["Go"]);
    }

    [Fact]
    public void SettingsPanelSetsVolumesThatTheNextSaveKeeps()
    {
        Start();
        Run("click settings");
        Assert.False(Screen().ContainsKey("Play"));
        // Volume shows as "0.3", while the music value appears inside the sounds text with two
        // decimals, as "Music 0.50".
        Run("slide volume 0.3", "slide music 0.5");
        Assert.Equal("0.3", Screen()["volume"]);
        Assert.Contains("Music 0.50", Screen()["sounds"]);
        Run("click settings.back");
        Assert.Equal("Play", Screen()["Play"]);
        // The slider values are checked only after exit, through Saved.
        Run("click exit");
        Assert.Equal((0.3f, 0.5f), (Saved().volume, Saved().musicVolume));
    }

    [Fact]
    public void SigmaToggleFlipsItsSpriteAndTheSigmaModeSpriteAndHoldsInTheRace()
    {
        Start();
        // Sigma starts on, so the first click turns it off, and the sprites entry becomes empty.
        Run("click settings", "click sigma", "wait 0.1");
        Assert.Equal(("SigmaOff", ""), (Screen()["SigmaToggle"], Screen()["sprites"]));
        Run("click sigma", "wait 0.1");
        Assert.Equal(("SigmaOn", "SigmaMode"), (Screen()["SigmaToggle"], Screen()["sprites"]));
        // A third click turns sigma off again, and the race's own settings panel still shows
        // SigmaOff while the saved value is false.
        Run("click sigma", "click settings.back");
        Go();
        Run("click pause", "click settings");
        Assert.Equal("SigmaOff", Screen()["SigmaToggle"]);
        Assert.False(Saved().sigmaMode);
    }

    [Fact]
    public void LanguageScrollerTranslatesEveryLabelAndScroller()
    {
        Start();
        // One step right from English gives Polish, and the language label is translated as well.
        Run("click settings", "click language.right");
        Assert.Equal(("Polish", "Język"), (Screen()["Language"], Screen()["LanguageLabel"]));
        Run("click settings.back", "click play", "wait 1");
        Assert.Equal(("Jedź", "Latwy", "Dzien"), (Screen()["Go"], Screen()["Difficulty"], Screen()["TimeOfDay"]));
        Run("click settings", "click language.left", "click settings.back", "wait 0.1");
        // The language name is read from its TextMeshProUGUI text, which must also return to
        // English.
        Assert.Equal(("Go", "Easy", "English"), (Screen()["Go"], Screen()["Difficulty"], Find("Language").GetComponent<TMPro.TextMeshProUGUI>().text));
        Run("click settings", "click language.right", "click settings.back", "click back", "wait 1", "click exit");
        // Polish is stored as language index 1.
        Assert.Equal(1, Saved().language);
    }

    [Fact]
    public void RaceOptionsStepRoundAndSetTheLaneDirectionsAndNight()
    {
        Start();
        // Difficulty steps Easy, Medium, Hard and back to Easy. Easy sets both lane flags true,
        // Medium only the right one, and Hard neither.
        Run("click play", "wait 1", "click difficulty.right");
        Assert.Equal(("Medium", true, false), (Screen()["Difficulty"], LevelController.rightLaneDirection, LevelController.leftLaneDirection));
        Run("click difficulty.right");
        Assert.Equal(("Hard", false, false), (Screen()["Difficulty"], LevelController.rightLaneDirection, LevelController.leftLaneDirection));
        Run("click difficulty.right");
        Assert.Equal(("Easy", true, true), (Screen()["Difficulty"], LevelController.rightLaneDirection, LevelController.leftLaneDirection));
        // Left from Easy wraps round to Hard, saved as 2, and one step right on time gives Night,
        // saved as 1.
        Run("click difficulty.left", "click time.right");
        Assert.Equal(("Night", true), (Screen()["TimeOfDay"], LevelController.night));
        Run("click back", "wait 1", "click exit");
        Assert.Equal((2, 1), (Saved().difficulty, Saved().timeOfDay));
    }

    [Fact]
    public void ShopSellsTheNextLevelOnlyForItsPrice()
    {
        // The string passed to Start seeds the saved data, here 5000 money.
        Start("\"money\": 5000");
        Run("click play", "wait 1", "click power.right", "wait 0.1");
        // Level 2 is not owned yet, so it shows in grey with a price of $1000.
        Assert.Equal(("2 (0.50, 0.50, 0.50)", "$1000"), (Screen()["PowerLevel"], Screen()["PowerPrice"]));
        Run("click power.buy", "wait 0.1");
        // The purchase takes $1000, changes the level colour and removes the price.
        Assert.Equal(("$4000", "2 (0.00, 0.78, 0.78)"), (Screen()["Money"], Screen()["PowerLevel"]));
        Assert.False(Screen().ContainsKey("PowerPrice"));
        Run("click power.right", "click power.right", "wait 0.1");
        Assert.Equal(("3 (0.50, 0.50, 0.50)", "$1500"), (Screen()["PowerLevel"], Screen()["PowerPrice"]));
        // The money trace runs 5000 − 1000 − 1500 − 2200 (level 4) = 300, after which the handling
        // buy changes neither money nor boughtHandling.
        Run("click power.buy", "click power.right", "wait 0.1", "click power.buy", "click handling.right", "wait 0.1", "click handling.buy", "wait 0.1");
        Assert.Equal(("$300", "2 (0.50, 0.50, 0.50)"), (Screen()["Money"], Screen()["HandlingLevel"]));
        Assert.Equal((3, 0), (GameDataSaver.gameData.boughtPower, GameDataSaver.gameData.boughtHandling));
    }

    [Fact]
    public void GoSavesAndStartsTheRaceOnlyWithBoughtLevelsAndSpentMoneyStaysSpent()
    {
        Start("\"money\": 5000, \"tutorialed\": true");
        // With an unbought power level chosen, Go keeps scene 0, and the save file still holds
        // 5000.
        Run("click play", "wait 1", "click power.right", "wait 0.1", "click go", "wait 0.1");
        Assert.Equal("0", Screen()["scene"]);
        Assert.Contains("5000", File.ReadAllText("gameData.json"));
        Run("click power.buy", "press Submit", "wait 0.1");
        Assert.Equal(("1", 4000, 1), (Screen()["scene"], Saved().money, Saved().power));
        Run("click pause", "click menu", "wait 0.1");
        Assert.Equal("$4000", Screen()["Money"]);
        // A fresh Start still shows $4000, so the spent money stays spent.
        Start();
        Assert.Equal("$4000", Screen()["Money"]);
    }

    [Fact]
    public void ANewStartShowsWhatWasSaved()
    {
        // Every setting is seeded so that the first screens show it, in Polish.
        Start("\"money\": 3000, \"difficulty\": 2, \"timeOfDay\": 1, \"power\": 1, \"boughtPower\": 2, \"volume\": 0.4, " +
            "\"musicVolume\": 0.6, \"sigmaMode\": false, \"language\": 1");
        Assert.Equal(("$3000", "0.4", "Graj", ""), (Screen()["Money"], Screen()["volume"], Screen()["Play"], Screen()["sprites"]));
        Run("click settings");
        Assert.Equal(("Polish", "0.6", "SigmaOff"), (Screen()["Language"], Screen()["MusicSlider"], Screen()["SigmaToggle"]));
        Run("click settings.back", "click play", "wait 1");
        Assert.Equal(("Trudny", "Noc", "2 (0.00, 0.78, 0.78)"), (Screen()["Difficulty"], Screen()["TimeOfDay"], Screen()["PowerLevel"]));
        // Two steps right from the owned level 2 reach level 4, priced at $2200.
        Run("click power.right", "click power.right", "wait 0.1");
        Assert.Equal(("4 (0.50, 0.50, 0.50)", "$2200"), (Screen()["PowerLevel"], Screen()["PowerPrice"]));
    }

    [Fact]
    public void CancelOnTheMainPageQuitsAndSaves()
    {
        Start();
        Run("press Cancel");
        Assert.True(Engine.HasQuit);
        // Quitting saves, and the volume keeps its default of 1.
        Assert.Equal(1f, Saved().volume);
    }
}
