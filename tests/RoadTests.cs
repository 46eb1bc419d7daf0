// The race scene's road, played from the start: driving, the endless road, traffic,
// crashes, scoring, pickups and hazards.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the race scene's road from a fresh start and checks speed, gears, sounds, damage, score
/// and pickups. It reads what `show` prints, the player's Rigidbody, and private members through
/// reflection. Most facts clear the traffic with EmptyRoad and place template copies at chosen
/// lanes and distances, so the only cars and obstacles are the ones the fact sets up. Numbers such
/// as the level step of 198.5 and the 2 taken off each hit's durability loss are the game's
/// expected rules, so changing its tuning means changing these checks.
/// </summary>
public class RoadTests : Play
{
    /// <summary>
    /// Among the sounds whose names start with the prefix, returns the name of the loudest:
    /// "EngineIdle 0.20, EngineOn 0.80" gives EngineOn. Each entry must read name, space, volume,
    /// or the parse throws, and no match makes First throw.
    /// </summary>
    string Loudest(string prefix) => Screen()["sounds"].Split(", ").Where(s => s.StartsWith(prefix))
        .OrderByDescending(s => float.Parse(s.Split(' ')[1])).First().Split(' ')[0];

    [Fact]
    public void ThrottleClimbsThroughTheGearsAndBrakingStopsThenReverses()
    {
        ToRace(Tutorialed);
        Assert.Equal("EngineIdle", Loudest("Engine"));
        Run("hold Vertical 1", "wait 0.3");
        Assert.Equal("EngineOn", Loudest("Engine"));
        var gears = new List<string>();
        // Samples the gear every 0.1 s for six seconds and records only changes, so the list shows
        // neutral between the gears.
        for (int i = 0; i < 60; i++)
        {
            Run("wait 0.1");
            if (gears.LastOrDefault() != Screen()["Gear"]) gears.Add(Screen()["Gear"]);
        }
        Assert.Equal(new[] { "1", "N", "2", "N", "3", "N", "4" }, gears);
        Assert.InRange(int.Parse(Screen()["Speed"]), 95, 110);
        Assert.Equal("EngineMax", Loudest("Engine"));
        Run("hold Vertical 0", "wait 1");
        Assert.Equal("EngineOff", Loudest("Engine"));
        Run("hold Vertical -1", "wait 0.5");
        Assert.Contains("BrakingSound", Screen()["sounds"]);
        // Holding the brake goes past a stop into reverse: the gear reads R and the car moves
        // towards negative z.
        Run("wait 3");
        Assert.Equal("R", Screen()["Gear"]);
        Assert.True(Body.velocity.z < -1);
    }

    [Fact]
    public void SteeringMovesSidewaysNoFasterThanTheHandling()
    {
        ToRace(Tutorialed);
        Run("hold Vertical 1", "wait 2", "hold Horizontal -1", "wait 2");
        // Full steering settles at 9.5 to 10 sideways, and letting go brings the car back to
        // nearly no sideways speed.
        Assert.InRange(Body.velocity.x, -10, -9.5f);
        Run("hold Horizontal 0", "wait 2");
        Assert.InRange(Body.velocity.x, -0.1f, 0.1f);
    }

    [Fact]
    public void ChosenUpgradesSetPowerAndDurability()
    {
        ToRace(Tutorialed);
        Run("hold Vertical 1", "wait 3");
        float basePower = Body.velocity.z;
        // Power level 3 and durability level 1 are both marked bought, as the race check needs;
        // durability then starts at 120 instead of 100.
        ToRace(Tutorialed + ", \"power\": 3, \"boughtPower\": 3, \"durability\": 1, \"boughtDurability\": 1");
        Assert.Equal("120", Screen()["Durability"]);
        Run("hold Vertical 1", "wait 3");
        Assert.True(Body.velocity.z > basePower + 2);
    }

    /// <summary>The race with no traffic but what a test places, driving in lane 2 for the given seconds.</summary>
    void EmptyRoad(float drive, string saved = Tutorialed)
    {
        ToRace(saved);
        Run("hold Vertical 1", "wait " + drive);
        // Removes the spawned cars so the fact's own placed cars are the only traffic.
        foreach (GameObject car in GameObject.FindGameObjectsWithTag("Traffic")) Object.Destroy(car);
        TrafficLight light = Find("Level0").transform.Find("TrafficLight").GetComponent<TrafficLight>();
        // Stops the light's repeating switch. If the light is red, the private SwitchLight is
        // called once by reflection, so the road starts green and stays green.
        light.CancelInvoke("SwitchLight");
        if (light.red) typeof(TrafficLight).GetMethod("SwitchLight", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(light, null);
    }

    static float Z => Body.position.z;

    [Fact]
    public void PassingALevelPlacesTheNextAndLeavingItRemovesItWithItsObstacles()
    {
        ToRace(Tutorialed);
        Vector3 anihilator = Find("TrafficAnihilator").transform.position;
        Run("hold Vertical 1", "wait 2");
        // After two seconds the next level stands one step ahead, at z 198.5.
        Assert.Equal(198.5f, Find("Level1").transform.position.z);
        Run("wait 6");
        // Leaving level 0 moves TrafficAnihilator forward by the same step, while the first
        // level's obstacles are still there.
        Assert.Equal(anihilator.z + 198.5f, Find("TrafficAnihilator").transform.position.z);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Obstacle"), o => o.transform.position.z < 198.5f);
        // The next level's name comes from this counter, not from how many levels were placed. Set
        // to 7, the third level is Level8, yet it stands at 397, two steps of 198.5, and the cars
        // to spawn become 4.
        LevelController.level = 7;
        Run("wait 2");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Level0");
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Obstacle"), o => o.transform.position.z < 198.5f);
        Assert.Equal((397f, 4), (Find("Level8").transform.position.z, TrafficSpawner.numberOfCarsToSpawn));
    }

    [Fact]
    public void TrafficSpawnsInTheDifficultysDirectionsAndKeepsComing()
    {
        ToRace(Tutorialed + ", \"difficulty\": 1");
        Run("wait 1");
        GameObject[] cars = GameObject.FindGameObjectsWithTag("Traffic");
        Assert.NotEmpty(cars);
        foreach (GameObject car in cars)
        {
            // Lanes above 2 are oncoming: their cars face 180 degrees and move towards negative z.
            bool oncoming = car.GetComponent<TrafficCarMovement>().currentLane > 2;
            Assert.Equal(oncoming ? 180 : 0, car.transform.rotation.eulerAngles.y, 1);
            Assert.Equal(oncoming, car.GetComponent<Rigidbody>().velocity.z < 0);
        }
        int spawned = TrafficSpawner.carsSpawned;
        Run("wait 10");
        Assert.True(TrafficSpawner.carsSpawned > spawned);
    }

    [Fact]
    public void CarsBrakeBehindSlowerOnesAndChangeLaneWithBlinkers()
    {
        EmptyRoad(0.1f);
        // A van in lane 4 crawls with forward force 0.4, ten metres ahead of the sedan.
        Place("Van", 0.25f, 10, 4).GetComponent<TrafficCarMovement>().forwardForce = 0.4f;
        GameObject car = Place("Sedan", 0.25f, -10, 4);
        Run("wait 1");
        Assert.True(car.transform.Find("BrakeLights").GetComponent<Light>().enabled);
        // The sedan brakes and holds about 6, matched to whole units.
        Assert.Equal(6, car.GetComponent<Rigidbody>().velocity.z, 0);
        bool blinked = false;
        // Waits up to six seconds for the sedan to pass x 3 into lane 3, noting whether its right
        // blinker was lit at any sample.
        for (int i = 0; i < 60 && car.transform.position.x < 3; i++)
        {
            Run("wait 0.1");
            blinked |= car.transform.Find("BlinkerRight").GetComponent<Light>().enabled;
        }
        Assert.True(blinked);
        Assert.Equal(3, car.GetComponent<TrafficCarMovement>().currentLane);
        Assert.True(car.GetComponent<Rigidbody>().velocity.z > 12);
    }

    [Fact]
    public void CarsStopBeforeARedLightGoAtGreenAndSlowAtACrossingInEitherDirection()
    {
        EmptyRoad(0.1f);
        TrafficLight light = Find("Level0").transform.Find("TrafficLight").GetComponent<TrafficLight>();
        light.red = true;
        GameObject car = Place("Sedan", 3.25f, 30, 3), oncoming = Place("Van", 0.25f, 125, 4);
        // The van is turned to face negative z, as oncoming cars do.
        oncoming.transform.Rotate(0, 180, 0);
        Run("wait 4");
        // At red the sedan waits between z 40 and 57.5, nearly still.
        Assert.InRange(car.transform.position.z, 40, 57.5f);
        Assert.InRange(car.GetComponent<Rigidbody>().velocity.z, -2, 2);
        float slowest = 0;
        light.red = false;
        for (int i = 0; i < 30; i++)
        {
            Run("wait 0.1");
            // The van's velocity z is negative, so the maximum marks its slowest moment; above -8
            // means it slowed below 8 at the crossing.
            slowest = System.Math.Max(slowest, oncoming.GetComponent<Rigidbody>().velocity.z);
        }
        Assert.True(car.transform.position.z > 62);
        Assert.True(oncoming.transform.position.z < 98 && slowest > -8);
    }

    [Fact]
    public void CarsGoWhenTheyLeaveTheRoadTouchTheAnihilatorOrCrashIntoEachOther()
    {
        EmptyRoad(0.1f);
        // The sedan lifted off the road, the sedan placed 150 back and the van driven at 20 into
        // the one ahead each stand for one way out named in the fact.
        GameObject lifted = Place("Sedan", 9.25f, 30, 1), behind = Place("Sedan", 9.25f, -150, 1);
        lifted.transform.position = new Vector3(9.25f, 1, 30);
        GameObject first = Place("Van", 0.25f, 60, 4), second = Place("Van", 0.25f, 55.6f, 4), gentle = Place("Van", 3.25f, 55.6f, 3);
        second.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
        // The van at 4 touches the van ahead in lane 3 gently and must stay.
        gentle.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 4);
        Place("Van", 3.25f, 60, 3);
        Run("wait 0.1");
        Assert.All(new[] { lifted, behind, first, second }, car => Assert.DoesNotContain(car, Engine.Objects));
        Assert.Contains(gentle, Engine.Objects);
    }

    /// <summary>
    /// Reads the first number printed after the label, so "DamageFront: 7.5" gives 7.5; no match
    /// makes float.Parse throw.
    /// </summary>
    static float Logged(string output, string what) => float.Parse(Regex.Match(output, what + @": ([\d.]+)").Groups[1].Value);

    [Fact]
    public void HittingACarDealsDamageByTheRelativeSpeedAndScratchesOrDestroysIt()
    {
        EmptyRoad(2);
        Place("Sedan", 6.25f, Z + 12);
        float weak = Logged(Run("wait 2"), "DamageFront");
        Assert.InRange(weak, 1, 15);
        Assert.StartsWith("Scratched Car +", Screen()["Bonus1"]);
        // A car hit costs twice the logged damage, truncated, less 2: a logged 7.5 takes 15 - 2 =
        // 13 and leaves 87.
        Assert.Equal(100 - ((int)(weak * 2) - 2), int.Parse(Screen()["Durability"]));
        GameObject still = Place("Van", 6.25f, Z + 15);
        // A stopped van makes the relative speed, and with it the damage, large enough to destroy
        // it.
        still.GetComponent<TrafficCarMovement>().forwardForce = 0;
        float strong = Logged(Run("wait 1"), "DamageFront");
        Assert.True(strong > 15);
        Assert.StartsWith("Destroyed Car +", Screen()["Bonus1"]);
        Assert.Equal(100 - ((int)(weak * 2) - 2) - ((int)(strong * 2) - 2), int.Parse(Screen()["Durability"]));
        Assert.Contains("Impact", Screen()["sounds"]);
        // A destroyed car stops dead and is removed within three seconds.
        Assert.InRange(still.GetComponent<Rigidbody>().velocity.magnitude, 0, 0.1f);
        Run("wait 3");
        Assert.DoesNotContain(still, Engine.Objects);
    }

    [Fact]
    public void AnObstacleTakesHitsUntilOneExceedsWhatIsLeftThenFliesOffAndGoes()
    {
        EmptyRoad(2);
        GameObject barrier = Place("Barrier", 6.25f, Z + 15);
        float hit = Logged(Run("wait 1"), "DamageFront");
        // An obstacle hit costs the damage truncated, less 2, not doubled. The obstacle's
        // damageToDestroy falls from 30 by the same hit, so 12.4 takes 10 off the car and leaves
        // 17.6 to go.
        Assert.Equal(100 - ((int)hit - 2), int.Parse(Screen()["Durability"]));
        Assert.Equal(30 - hit, barrier.GetComponent<ObstacleDestroyer>().damageToDestroy, 3);
        // Put back in front so that the second hit, exceeding what is left, destroys it.
        barrier.transform.position = new Vector3(6.25f, 0, Z + 15);
        Run("wait 1");
        Assert.StartsWith("Destroyed Obstacle +", Screen()["Bonus1"]);
        Assert.True(barrier.GetComponent<Rigidbody>().velocity.y > 5);
        Run("wait 3");
        Assert.DoesNotContain(barrier, Engine.Objects);
    }

    [Fact]
    public void DamageRulesForSidesWeakHitsSoundsAndSmoke()
    {
        ToRace(Tutorialed);
        PlayerLife life = Find("Player").GetComponent<PlayerLife>();
        Assert.Equal((3.5f, 13f), (life.GetDamage(10, 2.5f, true), life.GetDamage(10, 3, false)));
        // Each dealt hit takes 2 less off durability, so 2 changes nothing. Then 12, 13 and 53
        // take 10, 11 and 51, leaving 28 with Smoke. The next 20 takes 18, leaving 10 with
        // ThickSmoke. Each size of hit plays its own impact sound.
        life.dealDamage(2);
        Run("wait 0.1");
        Assert.Equal(("100", ""), (Screen()["Durability"], Screen()["smoke"]));
        foreach ((int damage, string sound) in new[] { (12, "LightImpact"), (13, "Impact 1.00"), (53, "HeavyImpact") })
        {
            life.dealDamage(damage);
            Assert.Contains(sound, Run("wait 0.1", "show"));
            Run("wait 1");
        }
        Assert.Equal(("28", "Smoke"), (Screen()["Durability"], Screen()["smoke"]));
        life.dealDamage(20);
        Run("wait 0.1");
        Assert.Equal(("10", "ThickSmoke"), (Screen()["Durability"], Screen()["smoke"]));
    }

    [Fact]
    public void ScoreGrowsWithDistanceAndBonusesRaiseTheMultiplierOnlyAtStreakSpeed()
    {
        EmptyRoad(1, Tutorialed + ", \"difficulty\": 1");
        // Below streak speed the multiplier reads x1 with the colour triple (0.50, 0.50, 0.50).
        Assert.Equal("x1 (0.50, 0.50, 0.50)", Screen()["Multiplier"]);
        int score = int.Parse(Screen()["Score"]);
        Run("wait 2");
        Assert.Equal("x1", Screen()["Multiplier"]);
        Assert.True(int.Parse(Screen()["Score"]) > score + 30);
        // A stopped van in lane 3 is passed closely, which raises the base multiplier above 1.
        Place("Van", 3.25f, Z + 15, 3).GetComponent<TrafficCarMovement>().forwardForce = 0;
        Run("wait 1.2");
        Assert.StartsWith("Close Overtake  +", Screen()["Bonus1"]);
        Scorer scorer = Find("Player").GetComponent<Scorer>();
        float raised = scorer.BaseScoreMultiplier;
        Assert.True(raised > 1);
        Run("wait 3");
        // Without more bonuses the base climbs no further, while the speed info reads x1.5.
        Assert.True(scorer.BaseScoreMultiplier < raised + 0.2f);
        Assert.Equal("High Speed  x1.5", Screen()["Info1"]);
        Assert.DoesNotContain("Close Overtake", Run("show"));
        // Steering left onto the oncoming side adds the Wrong Way info as a second line.
        Run("hold Horizontal -1", "wait 0.7", "hold Horizontal 0", "wait 0.3");
        Assert.Equal("Wrong Way  x2", Screen()["Info2"]);
        Run("hold Vertical -1", "wait 2");
        // Braking removes the speed info and the base falls back to 1, while Wrong Way alone still
        // doubles the shown multiplier.
        Assert.Equal(("x2 (0.50, 0.50, 0.50)", 1f), (Screen()["Multiplier"], scorer.BaseScoreMultiplier));
        Assert.Equal("Wrong Way  x2", Screen()["Info1"]);
    }

    [Fact]
    public void PickupsRepairRaiseTheMultiplierOnlyAtStreakSpeedAndBoostPowerForTenSeconds()
    {
        EmptyRoad(1);
        // 32 dealt takes 30, leaving 70, so the first repair gives 90 and the second is capped at
        // 100.
        Find("Player").GetComponent<PlayerLife>().dealDamage(32);
        GameObject multiplier = Place("MultiplierPickup", 6.25f, Z + 8);
        Run("wait 0.6");
        Assert.DoesNotContain(multiplier, Engine.Objects);
        Assert.Contains("PickupSound", Screen()["sounds"]);
        // After one second of driving the multiplier pickup is taken and sounds, but earns no
        // bonus below streak speed.
        Assert.False(Screen().ContainsKey("Bonus1"));
        Place("RepairPickup", 6.25f, Z + 8);
        Run("wait 0.6");
        Assert.Equal(("Picked Up +20 Durability", "90"), (Screen()["Bonus1"], Screen()["Durability"]));
        Run("wait 2.5");
        Place("RepairPickup", 6.25f, Z + 10);
        Place("MultiplierPickup", 6.25f, Z + 20);
        Place("SpeedPickup", 6.25f, Z + 30);
        Run("wait 1.5");
        Assert.Equal("100", Screen()["Durability"]);
        Assert.Contains("Picked Up +Speed", Run("show"));
        Assert.Contains("Picked Up +x1", Run("show"));
        // powerBoost is private, so it is read by reflection: 0.2 after the speed pickup, and 0
        // ten seconds later.
        FieldInfo boost = typeof(PlayerMovement).GetField("powerBoost", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(0.2f, boost.GetValue(Find("Player").GetComponent<PlayerMovement>()));
        Run("wait 10");
        Assert.Equal(0f, boost.GetValue(Find("Player").GetComponent<PlayerMovement>()));
    }

    [Fact]
    public void HolesSidewalksAndTrafficLightsActOnTheCar()
    {
        EmptyRoad(0.1f);
        Body.position = new Vector3(9.25f, 0, 120);
        Body.velocity = new Vector3(0, 0, 40);
        Run("hold Vertical 0", "wait 0.3");
        // Running over the hole at 40 drops durability to 72 and cuts speed to between 15 and 16.
        Assert.Equal(("72", "Ran over Hole +100"), (Screen()["Durability"], Screen()["Bonus1"]));
        Assert.InRange(Body.velocity.z, 15, 16);
        Body.position = new Vector3(9.25f, 0, 120);
        // At 80 the same hole costs only 8 more, and its bonus line ends "+x0.2".
        Body.velocity = new Vector3(0, 0, 80);
        Run("wait 0.3");
        Assert.Equal("64", Screen()["Durability"]);
        Assert.EndsWith("+x0.2", Screen()["Bonus1"]);
        Run("hold Vertical 1", "hold Horizontal 1", "wait 2");
        // Steering right onto the sidewalk leaves the body 0.27 up.
        Assert.Equal(0.27f, Body.position.y, 3);
    }

    [Fact]
    public void TrafficLightsAlternateWithOneLampColourAndRunningARedOneScores()
    {
        EmptyRoad(0.1f);
        TrafficLight light = Find("Level0").transform.Find("TrafficLight").GetComponent<TrafficLight>();
        // EmptyRoad stopped the switching, so it is started again, every six seconds.
        light.InvokeRepeating("SwitchLight", 6, 6);
        // Checks the red flag, and that each lamp lights exactly one of Red or Green to match it.
        void Lamps(bool red)
        {
            Assert.Equal(red, light.red);
            foreach (string lamp in new[] { "LampRight", "LampLeft" })
                Assert.Equal((red, !red), (light.transform.parent.Find(lamp).Find("Red").GetComponent<Light>().enabled,
                    light.transform.parent.Find(lamp).Find("Green").GetComponent<Light>().enabled));
        }
        Lamps(false);
        Run("wait 6");
        Lamps(true);
        // Driving through at 20 while the light is red earns the red-light bonus.
        Body.position = new Vector3(6.25f, 0, 55);
        Body.velocity = new Vector3(0, 0, 20);
        Run("wait 0.5");
        Assert.StartsWith("Ran through Red light +", Screen()["Bonus1"]);
    }

    [Fact]
    public void TheMultiplierBaseDecaysByTierIsCappedAtTenAndSpeedMultipliesIt()
    {
        ToRace(Tutorialed);
        Scorer scorer = Find("Player").GetComponent<Scorer>();
        // Each call lowers the base by its tier's step: 7.5 loses 0.4, 5 loses 0.3, 3 loses 0.2, 2
        // loses 0.1, and 1 stays.
        foreach ((float from, float to) in new[] { (7.5f, 7.1f), (5f, 4.7f), (3f, 2.8f), (2f, 1.9f), (1f, 1f) })
        {
            scorer.BaseScoreMultiplier = from;
            scorer.BaseMultiplierDecrease();
            Assert.Equal(to, scorer.BaseScoreMultiplier, 3);
        }
        // A base of 12 counts as the cap of 10, times a speed factor: 3 at 50, 2 at 40, 1.5 at 30,
        // 1 at 20. At 15 the multiplier is 1 whatever the base.
        foreach ((float speed, float multiplier) in new[] { (50f, 30f), (40f, 20f), (30f, 15f), (20f, 10f), (15f, 1f) })
        {
            Body.velocity = new Vector3(0, 0, speed);
            scorer.BaseScoreMultiplier = 12;
            scorer.UpdateScoreMultiplier();
            Assert.Equal(multiplier, scorer.scoreMultiplier, 3);
        }
    }
}
