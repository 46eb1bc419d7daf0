// The race scene's jobs on the road, played from the start: driving, the endless road, traffic,
// crashes, scoring, pickups and hazards.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests : Play
{
    const string Tutorialed = "\"tutorialed\": true";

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
        Run("wait 3");
        Assert.Equal("R", Screen()["Gear"]);
        Assert.True(Body.velocity.z < -1);
    }

    [Fact]
    public void SteeringMovesSidewaysNoFasterThanTheHandling()
    {
        ToRace(Tutorialed);
        Run("hold Vertical 1", "wait 2", "hold Horizontal -1", "wait 2");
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
        ToRace(Tutorialed + ", \"power\": 3, \"boughtPower\": 3, \"durability\": 1, \"boughtDurability\": 1");
        Assert.Equal("120", Screen()["Durability"]);
        Run("hold Vertical 1", "wait 3");
        Assert.True(Body.velocity.z > basePower + 2);
    }
}
