// The race scene's menus and surroundings, played from the start: pause, tutorial, game over, day and
// night, cursor, settings and decoration.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the race scene's menus and surroundings from a fresh start through typed commands. Each
/// fact checks only what `show` prints, the saved gameData.json and the scene's objects. Several
/// facts set statics such as LevelController.level by hand to show that a restart or a new race
/// puts them back.
/// </summary>
public class MenuTests : Play
{
    /// <summary>
    /// True when the sounds line names no music, engine or braking sound; other sounds may still be
    /// listed.
    /// </summary>
    static bool Silent(string sounds) => !sounds.Contains("Music") && !sounds.Contains("Engine") && !sounds.Contains("Braking");

    [Fact]
    public void PauseStopsTimeAndSoundsAndLeadsToSettingsRestartOrTitle()
    {
        ToRace(Tutorialed);
        // Braking after two seconds of throttle starts the braking sound, which the pause below
        // must silence.
        Run("hold Vertical 1", "wait 2", "hold Vertical -1", "wait 0.2");
        Assert.Contains("BrakingSound", Screen()["sounds"]);
        Run("press Pause", "wait 0.1");
        Assert.Equal(("0", "Resume"), (Screen()["timeScale"], Screen()["Resume"]));
        Assert.True(Silent(Screen()["sounds"]));
        Run("press Pause", "wait 0.2");
        Assert.Equal("1", Screen()["timeScale"]);
        Assert.Contains("Music", Screen()["sounds"]);
        Assert.Contains("Engine", Screen()["sounds"]);
        // Cancel while racing also opens the pause page; settings then replaces it, so Resume is
        // gone.
        Run("press Cancel", "click settings");
        Assert.False(Screen().ContainsKey("Resume"));
        // Cancel on the settings page goes back one page, to pause, not to the race.
        Run("press Cancel");
        Assert.Equal(("Resume", false), (Screen()["Resume"], Screen().ContainsKey("VolumeLabel")));
        // Pause pressed on the settings page closes every page at once, and time runs again.
        Run("click settings", "press Pause");
        Assert.Equal(("1", false, false), (Screen()["timeScale"], Screen().ContainsKey("Resume"), Screen().ContainsKey("VolumeLabel")));
        Run("click pause", "click resume");
        Assert.Equal("1", Screen()["timeScale"]);
        Run("click pause");
        // Raised by hand so that the restart below can show it puts both back: the level to 0 and
        // the cars to spawn to 2.
        LevelController.level = 5;
        TrafficSpawner.numberOfCarsToSpawn = 6;
        Run("press Submit", "wait 0.1");
        Assert.Equal(("1", "1", "0", 0, 2), (Screen()["scene"], Screen()["timeScale"], Screen()["Speed"], LevelController.level, TrafficSpawner.numberOfCarsToSpawn));
        // Cancel on the pause page itself leads to the title, scene 0.
        Run("click pause", "press Cancel", "wait 0.1");
        Assert.Equal("0", Screen()["scene"]);
    }

    [Fact]
    public void TheFirstRaceOpensTheTutorialWhosePagesTurnAndItCanBeOpenedAgain()
    {
        Start();
        // With nothing saved, Go opens the first tutorial page, Controls, with time stopped and
        // the loops silent.
        Run("click play", "wait 1", "click go", "wait 0.1");
        Assert.Equal(("0", "Controls"), (Screen()["timeScale"], Screen()["Controls"]));
        Assert.True(Silent(Screen()["sounds"]));
        // Submit and Cancel both turn the tutorial forward: Controls, then Goal, then Interface.
        Run("press Submit");
        Assert.Equal("Goal", Screen()["Goal"]);
        Run("press Cancel");
        Assert.Equal("Interface", Screen()["Interface"]);
        // Pause closes the tutorial before its last page, and the race resumes.
        Run("press Pause", "wait 0.2");
        Assert.Equal(("1", false), (Screen()["timeScale"], Screen().ContainsKey("Interface")));
        Assert.Contains("Music", Screen()["sounds"]);
        // Once closed, the tutorial is saved as seen, and the next race starts without it.
        Run("click pause", "click menu", "wait 0.1", "click go", "wait 0.1");
        Assert.True(Saved().tutorialed);
        Assert.Equal(("1", false), (Screen()["timeScale"], Screen().ContainsKey("Controls")));
        // The settings page can open the tutorial again, replacing itself; three Next clicks close
        // it with time running.
        Run("click pause", "click settings", "click tutorial");
        Assert.Equal(("Controls", false), (Screen()["Controls"], Screen().ContainsKey("VolumeLabel")));
        Run("click next", "click next", "click next");
        Assert.Equal("1", Screen()["timeScale"]);
    }

    [Fact]
    public void GameOverShowsTheResultsAndSavesTheMoneyUnlessARepairComesInTime()
    {
        // Starts with $100 saved, so the check on money below shows the run's reward is added to
        // it.
        ToRace(Tutorialed + ", \"money\": 100");
        string log = Run("hold Vertical 1", "wait 3");
        PlayerLife life = Find("Player").GetComponent<PlayerLife>();
        life.dealDamage(150);
        Place("RepairPickup", 6.25f, Body.position.z + 20);
        log += Run("wait 2.5");
        // The 150 damage would end the run, but the repair picked up within the wait leaves
        // durability at 20 and movement enabled.
        Assert.Equal(("1", "20"), (Screen()["timeScale"], Screen()["Durability"]));
        Assert.True(Find("Player").GetComponent<PlayerMovement>().enabled);
        // Another 30 ends the run: movement is switched off within 0.6 s, before the results show.
        life.dealDamage(30);
        log += Run("wait 0.6");
        Assert.False(Find("Player").GetComponent<PlayerMovement>().enabled);
        log += Run("wait 1.5");
        var screen = Screen();
        int score = int.Parse(screen["FinalScore"]);
        // On the results time stops and only the game-over sound plays. The reward is a tenth of
        // the score in whole dollars, so 1234 points earn $123.
        Assert.Equal(("0", "GameOverSound 1.00", "$" + score / 10), (screen["timeScale"], screen["sounds"], screen["Earned"]));
        Assert.Equal(score, int.Parse(screen["DistanceScore"]) + int.Parse(screen["DrivingScore"]));
        // The destroyed count must equal the number of lines in the run's printed log that contain
        // " Destroyed ".
        Assert.Equal(log.Split('\n').Count(l => l.Contains(" Destroyed ")).ToString(), screen["ObjectsDestroyed"]);
        Assert.Equal("00:07", screen["Time"]);
        // The race's speed, info and bonus lines are gone behind the results.
        Assert.DoesNotContain(screen.Keys, k => k.StartsWith("Info") || k.StartsWith("Bonus") || k == "Speed");
        Assert.Equal(100 + score / 10, Saved().money);
        // Submit on the results restarts the race with full durability.
        Run("press Submit", "wait 0.1");
        Assert.Equal(("1", "100"), (Screen()["timeScale"], Screen()["Durability"]));
        life = Find("Player").GetComponent<PlayerLife>();
        life.dealDamage(150);
        // Cancel on a second game over leads to the title, whose money label must show the saved
        // sum.
        Run("wait 2.1", "press Cancel", "wait 0.1");
        Assert.Equal(("0", "$" + Saved().money), (Screen()["scene"], Screen()["Money"]));
    }

    [Fact]
    public void NightDarkensTheSkyAndLightsTheLampsAndCars()
    {
        // "timeOfDay": 1 gives night; the second ToRace in this fact, with nothing extra saved,
        // gives day.
        ToRace(Tutorialed + ", \"timeOfDay\": 1");
        Run("wait 1");
        Transform level = Find("Level0").transform;
        GameObject car = GameObject.FindGameObjectWithTag("Traffic");
        Assert.Equal("(0.05, 0.05, 0.10)", Screen()["sky"]);
        Assert.Equal(0, Find("Sun").GetComponent<Light>().intensity);
        Assert.True(level.Find("StreetLampRight").GetComponent<Light>().enabled);
        Assert.True(car.transform.Find("RearLights").GetComponent<Light>().enabled);
        ToRace(Tutorialed);
        Run("wait 1");
        Assert.Equal("(0.47, 0.75, 0.90)", Screen()["sky"]);
        Assert.Equal(1, Find("Sun").GetComponent<Light>().intensity);
        Assert.False(Find("Level0").transform.Find("StreetLampLeft").GetComponent<Light>().enabled);
        Assert.False(GameObject.FindGameObjectWithTag("Traffic").transform.Find("RearLights").GetComponent<Light>().enabled);
    }

    [Fact]
    public void TheRaceHidesTheCursorASecondAfterTheMouseStopsAndTheTitleKeepsItFree()
    {
        Start();
        // On the title the cursor stays shown and free even two seconds after the mouse stops.
        Run("hold Mouse X 1", "wait 0.1", "hold Mouse X 0", "wait 2");
        Assert.Equal("visible free", Screen()["cursor"]);
        Go();
        Assert.Equal("hidden locked", Screen()["cursor"]);
        Run("hold Mouse Y 1", "wait 0.1");
        Assert.Equal("visible free", Screen()["cursor"]);
        Run("hold Mouse Y 0", "wait 0.8");
        Assert.Equal("visible free", Screen()["cursor"]);
        // The cursor hides only after between 0.8 and 1.1 s without mouse movement.
        Run("wait 0.3");
        Assert.Equal("hidden locked", Screen()["cursor"]);
    }

    [Fact]
    public void RaceSettingsWorkAsInTheTitleAndAreSaved()
    {
        ToRace(Tutorialed);
        // Moving the language right switches the labels to Polish, and the pause and title pages
        // then show them too.
        Run("click pause", "click settings", "slide volume 0.2", "slide music 0.4", "click sigma", "click language.right");
        Assert.Equal(("0.2", "SigmaOff", "Pokaż Poradnik"), (Screen()["volume"], Screen()["SigmaToggle"], Screen()["ShowTutorial"]));
        Run("click settings.back");
        Assert.Equal("Wznów", Screen()["Resume"]);
        Run("click menu", "wait 0.1");
        Assert.Equal("Jedź", Screen()["Go"]);
        Run("press Cancel", "wait 1", "press Cancel");
        GameData saved = Saved();
        Assert.Equal((0.2f, 0.4f, false, 1), (saved.volume, saved.musicVolume, saved.sigmaMode, saved.language));
    }

    [Fact]
    public void DecorationTurnsBobsBlinksAndStandsOnBothSides()
    {
        ToRace(Tutorialed + ", \"difficulty\": 1");
        Transform level = Find("Level0").transform, billboard = level.Find("Billboard"), balloon = level.Find("Balloon");
        Light warning = level.Find("WarningLight").GetComponent<Light>();
        float height = balloon.position.y, intensity = warning.intensity;
        Run("wait 0.5");
        Vector3 toCamera = (Camera.main.transform.position - billboard.position).normalized;
        // The dot product of the billboard's forward and the direction to the camera is 1 to two
        // decimals, so it faces the camera.
        Assert.Equal(1, toCamera.x * billboard.forward.x + toCamera.y * billboard.forward.y + toCamera.z * billboard.forward.z, 2);
        Assert.NotEqual(height, balloon.position.y);
        Assert.InRange(balloon.position.y, 5.5f, 6.5f);
        Assert.NotEqual(intensity, warning.intensity);
        // After another 0.5 s the warning light is back at its first intensity, so it blinks on a
        // one-second cycle.
        Run("wait 0.5");
        Assert.Equal(intensity, warning.intensity);
        Assert.Equal((0f, 180f), (level.Find("StreetLampRight").rotation.eulerAngles.y, level.Find("StreetLampLeft").rotation.eulerAngles.y));
        // Spawned bins are matched by their copied names; at least one must stand beyond each edge
        // of the road.
        GameObject[] bins = Engine.Objects.Where(o => o.name.StartsWith("Bin(")).ToArray();
        Assert.Contains(bins, b => b.transform.position.x > 10.75f);
        Assert.Contains(bins, b => b.transform.position.x < -1.25f);
    }
}
