// The start: does the host's part on the engine stand-in of stubs/. It registers the title scene (0)
// and the race scene (1), built in code in Scenes.cs, opens scene 0, and plays them from typed
// commands, read from the file named as the argument, else from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Program
{
    /// <summary>
    /// Axis names that "hold" accepts. Some contain a space, which is why Execute rebuilds the name
    /// from every word between the command and the number.
    /// </summary>
    static readonly string[] axes = { "Vertical", "Horizontal", "Mouse X", "Mouse Y" };
    /// <summary>
    /// Button names that "press" accepts, one word each.
    /// </summary>
    static readonly string[] keys = { "Submit", "Cancel", "Pause" };

    public static void Main(string[] args)
    {
        Start();
        // Commands come from the file named by the first argument, or from the console when no
        // argument is given.
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        // The loop ends at the end of input, or as soon as a command's frames have made the game
        // quit.
        while (!Engine.HasQuit && (line = input.ReadLine()) != null)
            Execute(line.Trim());
    }

    /// <summary>Registers the two scenes, opens the title and runs its first frame.</summary>
    public static void Start()
    {
        // Numbers formatted later, by Show and by the game scripts, then use a dot as the decimal
        // separator whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.RegisterScene(0, Title);
        Engine.RegisterScene(1, Race);
        Engine.LoadScene(0);
        // One frame runs here so that the title's Start methods have run before the first command
        // arrives.
        Engine.Frame();
    }

    /// <summary>Carries out one command line.</summary>
    public static void Execute(string line)
    {
        // Empty lines and lines starting with # are skipped without a message.
        if (line.Length == 0 || line.StartsWith("#")) return;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The name is every word between the first and the last. For "hold Mouse X 0.5" that is
        // "Mouse X", with 0.5 as the number. For a two-word line it is empty.
        string name = string.Join(" ", words.Skip(1).SkipLast(1));
        // The last word is tried as a number for every command. Only the cases with a number in
        // their guard use it.
        bool hasNumber = float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        switch (words[0])
        {
            case "wait" when words.Length == 2 && hasNumber:
                // Runs seconds × 60 frames. "wait 1.5" runs 90 frames, and "wait 0.01" runs one,
                // since 0 < 0.6. Zero or a negative number runs none.
                for (int i = 0; i < number * 60 && !Engine.HasQuit; i++) Engine.Frame();
                return;
            case "hold" when axes.Contains(name) && hasNumber:
                // The axis keeps this value until another "hold" changes it. No frame is run here.
                Engine.SetAxis(name, number);
                return;
            case "press" when words.Length == 2 && keys.Contains(words[1]):
                // The press is only queued, so the frame run next is where the scripts can see it.
                Engine.PressButton(words[1]);
                Engine.Frame();
                return;
            // Several pages can register the same button name. The first whose owner is active in
            // the hierarchy is used. When none is, FirstOrDefault gives a null action.
            case "click" when words.Length == 2 && buttons.ContainsKey(words[1]):
                (GameObject owner, Action action) = buttons[words[1]].FirstOrDefault(b => b.owner.activeInHierarchy);
                if (action == null) Console.WriteLine("not on screen: button " + words[1]);
                else action();
                return;
            // The three-word limit means a slider name is a single word, unlike axis names.
            case "slide" when words.Length == 3 && sliders.ContainsKey(name) && hasNumber:
                (Slider slider, Action moved) = sliders[name];
                if (!slider.gameObject.activeInHierarchy) Console.WriteLine("not on screen: slider " + name);
                else
                {
                    // Setting the value does not call anything, so the handler wired for this
                    // slider is called next to pass the value on.
                    slider.value = number;
                    moved();
                }
                return;
            case "show" when words.Length == 1:
                Show();
                return;
        }
        // Reached whenever no case's guard held, including a known command with the wrong word
        // count.
        Console.WriteLine("mistaken line (unknown command, button or slider, or a bad number): " + line);
    }

    /// <summary>Prints the screen, a key: value line each.</summary>
    static void Show()
    {
        // Children of an inactive panel count as hidden, since activeInHierarchy covers the
        // parents too.
        List<GameObject> visible = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().buildIndex);
        Console.WriteLine("timeScale: " + Time.timeScale);
        Console.WriteLine("volume: " + AudioListener.volume);
        // Prints nothing after the colon when no camera is tagged MainCamera.
        Console.WriteLine("sky: " + Camera.main?.backgroundColor);
        Console.WriteLine("cursor: " + (Cursor.visible ? "visible" : "hidden") + (Cursor.lockState == CursorLockMode.Locked ? " locked" : " free"));
        foreach (GameObject o in visible)
        {
            // Empty labels are skipped. The colour is only printed when it is not white.
            if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI label && label.text != "")
                Console.WriteLine(o.name + ": " + label.text.Replace("\n", " / ") + (label.color.Equals(Color.white) ? "" : " " + label.color));
            if (o.GetComponent<Slider>() is Slider slider)
                Console.WriteLine(o.name + ": " + slider.value);
            if (o.GetComponent<Image>()?.sprite is Sprite sprite)
                Console.WriteLine(o.name + ": " + sprite.name);
        }
        // Every playing sound, each with its volume to two decimals.
        Console.WriteLine("sounds: " + string.Join(", ", visible.Select(o => o.GetComponent<AudioSource>())
            .Where(a => a != null && a.isPlaying).Select(a => a.name + " " + a.volume.ToString("0.00"))));
        Console.WriteLine("lights on: " + visible.Select(o => o.GetComponent<Light>()).Count(l => l != null && l.enabled && l.intensity > 0));
        Console.WriteLine("sprites: " + string.Join(", ", visible.Where(o => o.GetComponent<SpriteRenderer>()?.enabled == true).Select(o => o.name)));
        Console.WriteLine("smoke: " + string.Join(", ", visible.Where(o => o.GetComponent<ParticleSystem>()?.isPlaying == true).Select(o => o.name)));
        // One line per tag in use, with its count. Untagged objects are left out.
        foreach (IGrouping<string, GameObject> tagged in visible.Where(o => o.tag != "Untagged").GroupBy(o => o.tag))
            Console.WriteLine("tag " + tagged.Key + ": " + tagged.Count());
    }
}
