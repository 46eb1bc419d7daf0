// Test helper: each test is a new start of the game in its own temporary folder, played through
// the example's scenes and commands, as the program joins its parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    // The game keeps its state in statics, which a new process would start afresh: the first
    // values of every plain static field are kept here and put back before each test.
    static List<(FieldInfo field, object value)> firstValues;

    protected const string Tutorialed = "\"tutorialed\": true";

    [ModuleInitializer]
    internal static void KeepFirstValues() => firstValues = new[] { typeof(Wallet).Assembly, typeof(Engine).Assembly }
        .SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly && (f.FieldType.IsValueType || f.FieldType == typeof(string)))
        .Select(f => (f, f.GetValue(null))).ToList();

    readonly string folder = Directory.CreateTempSubdirectory("game").FullName;
    readonly string previousFolder = Directory.GetCurrentDirectory();
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Directory.SetCurrentDirectory(folder);
        Console.SetOut(output);
        FirstValues();
    }

    static void FirstValues()
    {
        foreach ((FieldInfo field, object value) in firstValues) field.SetValue(null, value);
        GameDataSaver.gameData = new GameData();
        foreach (string axis in new[] { "Vertical", "Horizontal", "Mouse X", "Mouse Y" }) Engine.SetAxis(axis, 0);
    }

    /// <summary>A new start, with gameData.json holding the given fields when they are given.</summary>
    protected void Start(string savedFields = null, int seed = 1)
    {
        if (savedFields != null) File.WriteAllText("gameData.json", "{" + savedFields + "}");
        FirstValues();
        UnityEngine.Random.InitState(seed);
        Program.Start();
    }

    /// <summary>A new start, then the race.</summary>
    protected void ToRace(string savedFields = null, int seed = 1)
    {
        Start(savedFields, seed);
        Go();
    }

    /// <summary>From the title's main page: Play, then Go, then the three tutorial pages when they show.</summary>
    protected void Go()
    {
        Run("click play", "wait 1", "click go", "wait 0.1");
        if (GameMenuScript.tutorialState != 0) Run("click next", "click next", "click next");
    }

    /// <summary>Runs command lines and returns what they printed.</summary>
    protected string Run(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in lines) Program.Execute(line);
        return output.ToString().Substring(from);
    }

    /// <summary>The screen as `show` prints it, by key.</summary>
    protected Dictionary<string, string> Screen() => Run("show").Split('\n', StringSplitOptions.RemoveEmptyEntries)
        .Select(l => l.Split(':', 2)).GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.Last().ElementAtOrDefault(1)?.Trim() ?? "");

    protected static GameData Saved() => JsonUtility.FromJson<GameData>(File.ReadAllText("gameData.json"));

    protected static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    protected static Rigidbody Body => Find("Player").GetComponent<Rigidbody>();

    /// <summary>A copy of a template of the race scene, as its spawners make them.</summary>
    protected static GameObject Place(string template, float x, float z, int lane = 2) 
    {
        GameObject made = Object.Instantiate(Find(template), new Vector3(x, 0, z), Quaternion.identity);
        if (made.GetComponent<TrafficCarMovement>() is TrafficCarMovement car) car.currentLane = lane;
        return made;
    }

    /// <summary>A script that throws is logged and play goes on, as in Unity; no test may see that.</summary>
    public void Dispose()
    {
        Console.SetOut(console);
        Directory.SetCurrentDirectory(previousFolder);
        Directory.Delete(folder, true);
        Assert.DoesNotContain("Exception:", output.ToString());
    }
}
