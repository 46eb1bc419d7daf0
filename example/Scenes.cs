// The two scenes, built in code as the scene files would build them: only the objects that the
// scripts need, named, tagged, parented and wired as their code implies. Objects are made in an
// order that lets each Start find what it needs. Art is blank: empty sprites, silent sounds.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Program
{
    /// <summary>
    /// Command button name to every (owner page, action) pair registered under it. A name can
    /// repeat across pages, as "settings" does on the main and shop pages.
    /// </summary>
    static Dictionary<string, List<(GameObject owner, Action action)>> buttons;
    /// <summary>
    /// Slider command name to its slider and the handler that "slide" calls after setting the
    /// value.
    /// </summary>
    static Dictionary<string, (Slider slider, Action action)> sliders;
    /// <summary>
    /// Every label given a translation key, in the order made. Saver hands the list as it stands to
    /// TranslationDictionary, so labels made after that call are not translated.
    /// </summary>
    static List<GameObject> translated;

    static void Title()
    {
        // Clear comes first because the registries still hold the buttons of the scene just
        // destroyed.
        Clear();
        // The MainCamera tag lets Camera.main find this camera.
        GameObject camera = Make("MenuCamera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        // The main view sits at (0, 2, -10) and the shop view 30 units to its right. CameraMover
        // gets them as its positions array, main view first.
        Transform mainView = Make("MainView", y: 2, z: -10).transform, shopView = Make("ShopView", x: 30, y: 2, z: -10).transform;
        CameraMover mover = camera.AddComponent<CameraMover>().Set("cameraPositions", new[] { mainView, shopView });
        // unlock is set true here only. The race's CursorHider keeps its default.
        camera.AddComponent<CursorHider>().unlock = true;
        // The click sound is shared by the upgrade scrollers and the menu. The music loops.
        AudioSource click = Sound(camera, "ButtonSound"), music = Sound(camera, "Music", true);
        music.Play();

        GameObject canvas = Make("Canvas");
        TextMeshProUGUI money = Label(canvas, "Money", "$0");
        GameObject main = Make("MainPage", canvas), shop = Make("ShopPage", canvas);
        Label(main, "Play", "Play", "play");
        Label(main, "Settings", "Settings", "settings");
        Label(main, "Exit", "Exit", "exit");
        Label(shop, "Go", "Go", "go");
        Label(shop, "Back", "Back", "back");
        GameDataSaver saver = null;
        // Makes a name label, a Buy sub-object, a scroller and three buttons. For "Power" these
        // are key "power" and buttons power.left, power.right and power.buy, with the last owned
        // by the buy object. Making the Buy object this scroller's child means that hiding it also
        // makes its button unclickable.
        UpgradeScroller Upgrade(string name, Func<Action> saved)
        {
            Label(shop, name, name, name.ToLower());
            GameObject buy = Make(name + "Buy", shop);
            Label(buy, name + "BuyLabel", "Buy", "buy");
            // The scroller shows its level in a label starting at "1" and its price in a "$1000"
            // label under the buy object.
            UpgradeScroller scroller = Add<UpgradeScroller>(name + "Scroller", shop).Set("textObj", Label(shop, name + "Level", "1"))
                .Set("buyMenu", buy).Set("priceText", Label(buy, name + "Price", "$1000")).Set("sound", click);
            // saved() yields the saver's method only at click time, and the extra () calls it. A
            // method group taken from the null saver at build time would throw instead.
            Button(name.ToLower() + ".left", shop, () => { scroller.Left(); saved()(); });
            Button(name.ToLower() + ".right", shop, () => { scroller.Right(); saved()(); });
            Button(name.ToLower() + ".buy", buy, () => { scroller.Buy(); saved()(); });
            return scroller;
        }
        UpgradeScroller power = Upgrade("Power", () => saver.GetPower), handling = Upgrade("Handling", () => saver.GetHandling),
            braking = Upgrade("Braking", () => saver.GetBraking), durability = Upgrade("Durability", () => saver.GetDurability);
        // Texts and keys are paired by position. Its buttons are difficulty.left and
        // difficulty.right. Each step then calls saver.GetDifficulty through the lambda, again
        // read at click time.
        Scroller difficulty = Pick(shop, "Difficulty", "difficulty", new[] { "Easy", "Medium", "Hard" }, new[] { "easy", "medium", "hard" }, () => saver.GetDifficulty());
        // Its buttons use the prefix "time", not the scroller's name.
        Scroller timeOfDay = Pick(shop, "TimeOfDay", "time", new[] { "Day", "Night" }, new[] { "day", "night" }, () => saver.GetTimeOfDay());

        // Both scrollers go to the translator, which can then translate the entry each shows by
        // its key. The settings panel comes back through the out argument for the menu.
        saver = Saver(canvas, music, false, new[] { difficulty, timeOfDay }, out GameObject settings).Set("TimeOfDay", timeOfDay)
            .Set("Difficulty", difficulty).Set("Power", power).Set("Handling", handling).Set("Braking", braking).Set("Durability", durability);
        MainMenuScript menu = Add<MainMenuScript>("MainMenu").Set("buttonSound", click).Set("cameraMover", mover)
            .Set("menu1", main).Set("menu2", shop).Set("settingsMenu", settings).Set("gameDataSaver", saver);
        // "play" and "back" call the same method, from the main and the shop page respectively.
        Button("play", main, menu.ChangeMenuState);
        Button("back", shop, menu.ChangeMenuState);
        Button("go", shop, menu.LoadGame);
        // Registered for both pages, so "click settings" reaches whichever of the two is showing.
        Button("settings", main, menu.ShowSettings);
        Button("settings", shop, menu.ShowSettings);
        Button("settings.back", settings, menu.UnShowSettings);
        Button("exit", main, menu.ExitGame);
        // Wallet writes to the "$0" money label made at the top.
        Add<Wallet>("Wallet").Set("moneyText", money);
        Make("SigmaMode", canvas).AddComponent<SpriteRenderer>().gameObject.AddComponent<SigmaMode>();
        // A root object at (15, 3, 10), outside the canvas.
        Add<Billboard>("Billboard", null, 15, 3, 10);
        Add<Wave>("Wave", null, 15, 1, 12);
    }

    static void Race()
    {
        // Race starts by emptying the registries as well, for the same reason as the title.
        Clear();
        // The "pause" button belongs to GameUI, so it can only be clicked while that object is
        // active.
        GameObject canvas = Make("Canvas"), hud = Make("GameUI", canvas);
        TextMeshProUGUI speed = Label(hud, "Speed", "0"), gear = Label(hud, "Gear", "1"), score = Label(hud, "Score", "0"),
            multiplier = Label(hud, "Multiplier", "x1"), durability = Label(hud, "Durability", "100");
        GameObject bar = Add<Image>("DurabilityBar", hud).gameObject;
        Transform durabilityMeter = Make("DurabilityMeter", hud).transform, speedometer = Make("Speedometer", hud).transform,
            rpmMeter = Make("RPMMeter", hud).transform;
        // The board is tagged "Info". It holds two groups of empty labels, two in board1 and three
        // in board2.
        GameObject board = Make("InfoBoard", canvas, tag: "Info");
        InfoBoard info = board.AddComponent<InfoBoard>().Set("board1", new[] { Label(board, "Info1", ""), Label(board, "Info2", "") })
            .Set("board2", new[] { Label(board, "Bonus1", ""), Label(board, "Bonus2", ""), Label(board, "Bonus3", "") });

        // Panel makes the object inactive, so none of its buttons can be clicked until a script
        // shows it.
        GameObject pause = Panel("PauseMenu", canvas);
        Label(pause, "Pause", "Pause", "pause");
        Label(pause, "Resume", "Resume", "resume");
        Label(pause, "Restart", "Restart", "restart");
        Label(pause, "ExitToMenu", "Exit to Menu", "exit to menu");
        Label(pause, "PauseSettings", "Settings", "settings");
        // The same three pages are given to the menu as tutorial1 to tutorial3 and each gets a
        // "next" button below.
        GameObject[] pages = { Panel("Tutorial1", canvas), Panel("Tutorial2", canvas), Panel("Tutorial3", canvas) };
        Label(pages[0], "Controls", "Controls", "controls");
        // An empty label with a key gets its text from the translator.
        Label(pages[0], "ControlsText", "", "tutorial1");
        Label(pages[1], "Goal", "Goal", "goal");
        Label(pages[1], "GoalText", "", "tutorial2");
        Label(pages[2], "Interface", "Interface", "interface");
        Label(pages[2], "SpeedAndGear", "", "tutoriali1");
        Label(pages[2], "DurabilityHelp", "", "tutoriali2");
        Label(pages[2], "MultiplierHelp", "", "tutoriali3");
        Label(pages[2], "SidewalkHelp", "", "tutoriali4");
        Label(pages[2], "GoodLuck", "Good luck", "good luck");
        GameObject over = Panel("GameOverMenu", canvas);
        // The order matters: index 0 to 5 are handed to PlayerLife as score, earned, distance,
        // driving, objects destroyed and time.
        TextMeshProUGUI[] results = { Label(over, "FinalScore", ""), Label(over, "Earned", ""), Label(over, "DistanceScore", ""),
            Label(over, "DrivingScore", ""), Label(over, "ObjectsDestroyed", ""), Label(over, "Time", "") };
        AudioSource click = Sound(canvas, "ButtonSound"), music = Sound(canvas, "Music", true);
        music.Play();
        // The sun light is passed to NightLevel as mainLight.
        Light sun = Add<Light>("Sun");

        // x = 6.25 is the second entry of the lane positions in Level.
        GameObject player = Make("Player", x: 6.25f, tag: "Player");
        Rigidbody body = player.AddComponent<Rigidbody>();
        // Same size as the traffic cars. Box raises the centre by half the height, so the box
        // spans y 0 to 1.4 from the player's origin.
        Box(player, 2, 1.4f, 4.5f);
        // The four gear ratios. Set matches each field by its exact name, including private
        // serialized ones, and throws ArgumentException when none matches.
        PlayerMovement movement = player.AddComponent<PlayerMovement>().Set("gearRatios", new[] { 250f, 450f, 650f, 850f })
            .Set("speedText", speed).Set("gearText", gear).Set("brakingSound", Sound(player, "BrakingSound", true))
            .Set("gearshiftSound", Sound(player, "GearshiftSound")).Set("handlingAcceleration", 0.04f).Set("handlingDrag", 0.08f)
            .Set("Speedometer", speedometer).Set("RPMmeter", rpmMeter);
        player.AddComponent<PlayerLife>().Set("gameOverMenu", over).Set("gameUI", hud).Set("gameOverScoreText", results[0])
            .Set("gameOverEarnedText", results[1]).Set("gameOverDistanceText", results[2]).Set("gameOverDrivingText", results[3])
            .Set("gameOverObjectsDestroyedText", results[4]).Set("gameOverTimeText", results[5]).Set("gameOverSound", Sound(player, "GameOverSound"))
            .Set("info", info).Set("durabilityText", durability).Set("durabilityBar", bar).Set("Durabilitymeter", durabilityMeter)
            .Set("impact1", Sound(player, "HeavyImpact")).Set("impact2", Sound(player, "Impact")).Set("impact3", Sound(player, "LightImpact"))
            .Set("smoke1", Add<ParticleSystem>("Smoke", player)).Set("smoke2", Add<ParticleSystem>("ThickSmoke", player)).Set("music", music);
        player.AddComponent<Scorer>().Set("info", info).Set("scoreText", score).Set("multiplierText", multiplier)
            .Set("speedMultipliers", new[] { 1.5f, 2f, 3f }).Set("speedMultiplierSpeeds", new[] { 100f, 130f, 160f });
        // "defualtPitch" must stay spelt as the field is, or Set throws while the scene is built.
        EngineSound engine = player.AddComponent<EngineSound>().Set("soundOn", Sound(player, "EngineOn", true))
            .Set("soundOff", Sound(player, "EngineOff", true)).Set("soundIdle", Sound(player, "EngineIdle", true))
            .Set("soundMax", Sound(player, "EngineMax", true)).Set("varPitch", 0.5f).Set("defualtPitch", 1f).Set("soundTransitionSpeed", 5f);
        player.AddComponent<Upgrader>().Set("basePower", 2f).Set("incrementPower", 0.2f).Set("baseBraking", 1f).Set("incrementBraking", 0.1f);
        // PickUper's fields are public, so they are assigned directly.
        PickUper pickUper = player.AddComponent<PickUper>();
        pickUper.sound = Sound(player, "PickupSound");
        pickUper.info = info;
        // Car is a child of the player with its own Tilter. CameraPosition, at (0, 3, -8) under
        // Car, carries Car's tilt and then adds its own smaller one.
        GameObject car = Make("Car", player);
        car.AddComponent<Tilter>().Set("player", player).Set("Xtilt", 2f).Set("Ztilt", 4f);
        GameObject cameraPosition = Make("CameraPosition", car, y: 3, z: -8);
        cameraPosition.AddComponent<Tilter>().Set("player", player).Set("Xtilt", 1f).Set("Ztilt", 2f);
        cameraPosition.AddComponent<CameraAccelerator>().Set("player", player).Set("distance", 1f);
        // The player's box spans z -2.25 to 2.25. This trigger, one unit long at z 2.6, spans 2.1
        // to 3.1, so it reaches just past the nose.
        Box(Make("Front", car, z: 2.6f, tag: "Front"), 1.8f, 1.2f, 1, true);
        foreach ((float x, float z) in new[] { (-0.9f, 1.5f), (0.9f, 1.5f), (-0.9f, -1.5f), (0.9f, -1.5f) })
            Add<WheelRotation>("Wheel", player, x, 0.35f, z);
        Add<SteeringRotation>("SteeringWheel", car, -0.4f, 1, 0.5f).Set("rb", body);
        // The two triggers stand 1.2 to either side. Only the right one sets side to true; the
        // left keeps the default.
        Box(Make("SidewalkClimberRight", player, 1.2f), 0.4f, 0.5f, 4, true).gameObject.AddComponent<SidewalkClimber>().Set("side", true);
        Box(Make("SidewalkClimberLeft", player, -1.2f), 0.4f, 0.5f, 4, true).gameObject.AddComponent<SidewalkClimber>();

        // The camera is a root object, not a child of the player. CameraPositioner is given the
        // CameraPosition transform to follow.
        GameObject mainCamera = Make("MainCamera", tag: "MainCamera");
        Camera view = mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraPositioner>().Set("Position", cameraPosition.transform);
        mainCamera.AddComponent<NightLevel>().Set("mainCamera", view).Set("mainLight", sun);
        Add<CursorHider>("CursorHider");
        // The race needs no saver reference, so the return value is dropped. With game true, Saver
        // also adds the "Show Tutorial" label.
        Saver(canvas, music, true, new Scroller[0], out GameObject settings);
        GameMenuScript menu = Add<GameMenuScript>("GameMenu").Set("PauseMenu", pause).Set("settingsMenu", settings)
            .Set("tutorial1", pages[0]).Set("tutorial2", pages[1]).Set("tutorial3", pages[2]).Set("pm", movement)
            .Set("es", engine).Set("sound", click).Set("music", music);
        Button("pause", hud, menu.ToPause);
        Button("resume", pause, menu.ToResume);
        Button("settings", pause, menu.ShowSettings);
        Button("settings.back", settings, menu.UnShowSettings);
        // Uses the same method as each tutorial page's "next" button.
        Button("tutorial", settings, menu.Tutorial);
        // restart and menu exist on both the pause and the game-over panel. Execute picks
        // whichever of the two is showing.
        foreach (GameObject owner in new[] { pause, over })
        {
            Button("restart", owner, menu.ToRestart);
            Button("menu", owner, menu.ToMenu);
        }
        foreach (GameObject page in pages) Button("next", page, menu.Tutorial);

        GameObject templates = Make("Templates");
        // With Templates inactive, nothing under it counts as active in the hierarchy. Its
        // behaviours never get Start, Update or FixedUpdate; it serves only as a source for
        // copies.
        templates.SetActive(false);
        GameObject[] cars = { TrafficCar(templates, "Sedan"), TrafficCar(templates, "Van") };
        // Obstacle derives the score from the strength: the barrier gets 30 damage to destroy and
        // 150 score, the bin 10 and 50.
        GameObject barrier = Obstacle(templates, "Barrier", 30), bin = Obstacle(templates, "Bin", 10);
        GameObject[] collectibles = { Collectible(templates, "RepairPickup", "repair"), Collectible(templates, "MultiplierPickup", "multiplier"),
            Collectible(templates, "SpeedPickup", "speed") };
        // Two like templates point at each other, so that each new level is copied from a template and not
        // from the live level before it (Instantiate points references into the copied hierarchy at the copy).
        GameObject first = Level(templates, cars, barrier, collectibles, bin), second = Level(templates, cars, barrier, collectibles, bin);
        // Level0, a copy of first, keeps road pointing at the template second, which is outside
        // first's hierarchy. A copy of second in turn points back at first.
        first.transform.Find("Infinitor").GetComponent<Infinitor>().Set("road", second);
        second.transform.Find("Infinitor").GetComponent<Infinitor>().Set("road", first);
        // The copy of a root is made with its own activeSelf, so Level0 is active although its
        // template sits under the inactive Templates. Instantiate names it "Level(Clone)", and the
        // name is replaced here.
        Object.Instantiate(first, Vector3.zero, Quaternion.identity).name = "Level0";
        // Spans y -1 to 0, since Box raises the centre by half the height. In z it spans -100 to
        // 300.
        Box(Make("RoadSurface", x: 4.75f, y: -1, z: 100, tag: "LevelCollider"), 40, 1, 400);
        // A level long, so that no car that falls behind it is skipped when it moves on a level.
        Box(Make("TrafficAnihilator", x: 4.75f, z: -200, tag: "LevelCollider"), 40, 4, 198.5f).gameObject.AddComponent<TrafficAnihilator>();
    }

    /// <summary>
    /// The settings panel with its sliders, sigma toggle and language scroller, then the VolumeSetter,
    /// the TranslationDictionary with every label made so far that has a key, and the GameDataSaver.
    /// </summary>
    static GameDataSaver Saver(GameObject canvas, AudioSource music, bool game, Scroller[] scrollers, out GameObject settings)
    {
        // Starts inactive like every panel.
        settings = Panel("SettingsPanel", canvas);
        Label(settings, "VolumeLabel", "Volume", "volume");
        Slider volume = Add<Slider>("VolumeSlider", settings);
        Label(settings, "MusicLabel", "Music Volume", "music volume");
        Slider musicVolume = Add<Slider>("MusicSlider", settings);
        Label(settings, "SigmaLabel", "Sigma Mode", "sigma mode");
        Image toggleImage = Add<Image>("SigmaToggle", settings);
        // The toggle's two states are shown by the sprites named SigmaOn and SigmaOff on the same
        // Image.
        CustomToggle sigma = toggleImage.gameObject.AddComponent<CustomToggle>().Set("onImage", new Sprite { name = "SigmaOn" })
            .Set("offImage", new Sprite { name = "SigmaOff" }).Set("button", toggleImage);
        Label(settings, "LanguageLabel", "Language", "language");
        // A null button name makes Pick register no buttons. The language buttons below are made
        // by hand so that they can call the saver, which does not exist yet at this point. No keys
        // are given, and this scroller is not among those passed to the translator.
        Scroller language = Pick(settings, "Language", null, new[] { "English", "Polish" }, new string[0], null);
        Label(settings, "SettingsBack", "Back", "back");
        // Made before the translator, so it is translated with the rest.
        if (game) Label(settings, "ShowTutorial", "Show Tutorial", "show tutorial");
        VolumeSetter setter = Add<VolumeSetter>("VolumeSetter").Set("music", music);
        // ToArray copies the list as it is now: every keyed label made earlier in the scene plus
        // those of this panel.
        TranslationDictionary translator = Add<TranslationDictionary>("TranslationDictionary")
            .Set("textsToTranslate", translated.ToArray()).Set("scrollersToTranslate", scrollers);
        GameDataSaver saver = Add<GameDataSaver>("GameDataSaver").Set("Volume", volume).Set("MusicVolume", musicVolume)
            .Set("volumeSetter", setter).Set("SigmaMode", sigma).Set("translator", translator).Set("Language", language);
        saver.game = game;
        // "volume" and "music" are the names "slide" accepts. Each scene writes them again into
        // the dictionaries Clear made new.
        sliders["volume"] = (volume, saver.GetVolume);
        sliders["music"] = (musicVolume, saver.GetMusicVolume);
        // The toggle changes first, then the saver reads its new state. The language buttons
        // follow the same order.
        Button("sigma", settings, () => { sigma.OnClick(); saver.GetSigmaMode(); });
        Button("language.left", settings, () => { language.Left(); saver.GetLanguage(); });
        Button("language.right", settings, () => { language.Right(); saver.GetLanguage(); });
        return saver;
    }

    /// <summary>One road level: lane markers with spawn points, the triggers of its scripts, hazards and decoration.</summary>
    static GameObject Level(GameObject templates, GameObject[] cars, GameObject obstacle, GameObject[] collectibles, GameObject sidewalkObstacle)
    {
        // Made under Templates, so a level is inactive until copied out.
        GameObject level = Make("Level", templates);
        // The lanes are 3 units apart. The road centre 4.75, used below, lies halfway between 9.25
        // and 0.25.
        float[] lanes = { 9.25f, 6.25f, 3.25f, 0.25f };
        for (int i = 0; i < 4; i++)
        {
            GameObject markers = Make("LaneMarkers" + (i + 1), level, lanes[i]);
            // Four spawn points per lane, at z 40, 80, 120 and 160.
            foreach (float z in new[] { 40f, 80f, 120f, 160f }) Make("SpawnPoint", markers, z: z);
        }
        // Triggers across the road; those only the player meets stand above the rays that the traffic casts.
        GameObject Across(string name, float z, float y = 1, float length = 1, string tag = "Untagged") =>
            Box(Make(name, level, 4.75f, y, z, tag), 12, 4, length, true).gameObject;
        Across("TrafficSpawner", 1).AddComponent<TrafficSpawner>().Set("carPrefabs", cars).Set("obstaclePrefabs", new[] { obstacle })
            .Set("collectiblePrefabs", collectibles);
        Across("TrafficSpawnerRP", 3).AddComponent<TrafficSpawnerRP>().Set("carPrefabs", cars);
        // The next level is placed 198.5 ahead, the length that the sidewalks also cover.
        Across("Infinitor", 20).AddComponent<Infinitor>().Set("roadPosition", Make("NextLevel", level, z: 198.5f).transform);
        Across("RoadColliderMover", 150).AddComponent<RoadColliderMover>();
        Across("LevelDestructor", 210).AddComponent<LevelDestructor>();
        // Crossing, like TrafficLight below, sits at y 0 and 4 units long at z 100. It is tagged
        // for its own script.
        Across("Crossing", 100, 0, 4, "Crossing").AddComponent<Crossing>().Set("score", 100).Set("scoreMultiplierIncrease", 0.2f);
        // A traffic-light lamp four units up at z 60, level with its trigger, carrying a green and
        // a red Light child.
        TrafficLightController Lamp(string name, float x)
        {
            GameObject lamp = Make(name, level, x, 4, 60);
            return lamp.AddComponent<TrafficLightController>().Set("greenLight", Add<Light>("Green", lamp)).Set("redLight", Add<Light>("Red", lamp));
        }
        // "swichTime" is the field's name as it stands; Set needs it exactly.
        Across("TrafficLight", 60, 0, 1, "TrafficLight").AddComponent<TrafficLight>().Set("swichTime", 6f)
            .Set("light1", Lamp("LampRight", 11)).Set("light2", Lamp("LampLeft", -1.5f));
        // A small trigger in the rightmost lane, x 9.25, at z 130.
        Box(Make("Hole", level, 9.25f, 0, 130), 2, 0.5f, 2, true).gameObject.AddComponent<Hole>();
        // Centred at z 99.25 with length 198.5, each sidewalk spans z 0 to 198.5. On the right it
        // spans x 10.75 to 13.75, beginning where the cross-road triggers end.
        Box(Make("SidewalkRight", level, 12.25f, 0, 99.25f, "Sidewalk"), 3, 0.3f, 198.5f);
        Box(Make("SidewalkLeft", level, -2.75f, 0, 99.25f, "Sidewalk"), 3, 0.3f, 198.5f);
        // side is true only for the right lamp.
        foreach ((string name, float x, bool right) in new[] { ("StreetLampRight", 11.5f, true), ("StreetLampLeft", -2f, false) })
        {
            GameObject lamp = Make(name, level, x, 5, 50);
            lamp.AddComponent<Light>();
            lamp.AddComponent<LightSwitch>();
            lamp.AddComponent<SideRotation>().Set("side", right);
        }
        Add<Billboard>("Billboard", level, 16, 4, 90);
        Add<Wave>("Balloon", level, -6, 6, 120);
        Add<Light>("WarningLight", level, 10.5f, 1, 133).gameObject.AddComponent<Blinker>();
        // Two positions on the sidewalks at z 70 and one mid-road at z 175, with one prefab list
        // for each kind.
        Add<SidewalkObstacleSpawner>("SidewalkObstacles", level).Set("posRight", Make("PosRight", level, 12, 0.3f, 70).transform)
            .Set("posLeft", Make("PosLeft", level, -2.5f, 0.3f, 70).transform).Set("posMiddle", Make("PosMiddle", level, 4.75f, 0, 175).transform)
            .Set("SidewalkObstaclePrefabs", new[] { sidewalkObstacle }).Set("LevelObstaclePrefabs", new[] { obstacle });
        return level;
    }

    static GameObject TrafficCar(GameObject templates, string name)
    {
        GameObject car = Make(name, templates, tag: "Traffic");
        // High drag; the player's Rigidbody is left at its default.
        car.AddComponent<Rigidbody>().drag = 33;
        Box(car, 2, 1.4f, 4.5f);
        // Lights sit at height 0.7, front at z 2.3 and rear at -2.3. Only the enabled state passed
        // in differs between them.
        Light Lamp(string lamp, float z, bool on)
        {
            Light light = Add<Light>(lamp, car, 0, 0.7f, z);
            light.enabled = on;
            return light;
        }
        // Front and rear lights start on; brake lights and blinkers start off.
        GameObject front = Lamp("FrontLights", 2.3f, true).gameObject, rear = Lamp("RearLights", -2.3f, true).gameObject;
        front.AddComponent<LightSwitch>();
        rear.AddComponent<LightSwitch>();
        // The two raycasters sit 0.4 to each side at z 2.5, just ahead of the box, which ends at
        // 2.25.
        Make("Raycaster1", car, -0.4f, 0.3f, 2.5f);
        Make("Raycaster2", car, 0.4f, 0.3f, 2.5f);
        // A trigger 5 wide against the car's 2, so it reaches past the car's sides.
        Box(Make("CloseOvertake", car), 5, 1.4f, 4, true).gameObject.AddComponent<CloseOvertake>();
        car.AddComponent<TrafficCarMovement>().Set("frontLights", front).Set("rearLights", rear)
            .Set("brakeLights", new[] { Lamp("BrakeLights", -2.3f, false) }).Set("rightBlinkers", new[] { Lamp("BlinkerRight", -2.3f, false) })
            .Set("leftBlinkers", new[] { Lamp("BlinkerLeft", -2.3f, false) });
        TrafficDestroyer destroyer = car.AddComponent<TrafficDestroyer>();
        destroyer.destroyScore = 100;
        destroyer.damageToDestroy = 15;
        car.AddComponent<CollisionSide>();
        return car;
    }

    static GameObject Obstacle(GameObject templates, string name, float strength)
    {
        GameObject obstacle = Make(name, templates, tag: "Obstacle");
        obstacle.AddComponent<Rigidbody>().drag = 1;
        Box(obstacle, 1, 1, 1);
        ObstacleDestroyer destroyer = obstacle.AddComponent<ObstacleDestroyer>();
        destroyer.damageMultiplier = 1;
        destroyer.damageToDestroy = strength;
        // The cast applies to strength before the multiplication: 30 gives 150, 10 gives 50.
        destroyer.scoreForDestroy = (int)strength * 5;
        destroyer.scoreMultiplierIncrease = 0.3f;
        obstacle.AddComponent<CollisionSide>();
        return obstacle;
    }

    static GameObject Collectible(GameObject templates, string name, string kind)
    {
        GameObject item = Make(name, templates);
        // kind is used as a field name of OnPickUp, so it must be one of its field names or Set
        // throws.
        Box(item, 1.5f, 1.5f, 1.5f, true).gameObject.AddComponent<OnPickUp>().Set(kind, true);
        return item;
    }

    static void Clear()
    {
        // Only the registries are reset. Objects are destroyed by the engine's scene load.
        buttons = new Dictionary<string, List<(GameObject, Action)>>();
        sliders = new Dictionary<string, (Slider, Action)>();
        translated = new List<GameObject>();
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        // The object is parented with its local position kept, then placed. A null parent leaves
        // it at the root.
        made.transform.SetParent(parent?.transform, false);
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    /// <summary>
    /// Each component gets a fresh object of its own, named and placed as given.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) where T : Component =>
        Make(name, parent, x, y, z).AddComponent<T>();

    static GameObject Panel(string name, GameObject canvas)
    {
        GameObject panel = Make(name, canvas);
        panel.SetActive(false);
        return panel;
    }

    static TextMeshProUGUI Label(GameObject parent, string name, string text, string key = null)
    {
        // The label text is set on creation. Only a label given a key is translated and listed in
        // translated.
        TextMeshProUGUI label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        if (key != null)
        {
            label.gameObject.AddComponent<TranslationKey>().key = key;
            translated.Add(label.gameObject);
        }
        return label;
    }

    /// <summary>A Scroller with its label; its arrow buttons step it, then call what the scene wires to them.</summary>
    static Scroller Pick(GameObject page, string name, string button, string[] texts, string[] keys, Action picked)
    {
        // The label shows texts[0], matching current's default of 0. For language, keys stays
        // empty.
        Scroller scroller = Add<Scroller>(name + "Scroller", page).Set("textObj", Label(page, name, texts[0]));
        scroller.texts = texts;
        scroller.keys = keys;
        // Without a button name, the scene wires the scroller's buttons itself.
        if (button != null)
        {
            Button(button + ".left", page, () => { scroller.Left(); picked(); });
            Button(button + ".right", page, () => { scroller.Right(); picked(); });
        }
        return scroller;
    }

    static BoxCollider Box(GameObject owner, float width, float height, float length, bool trigger = false)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, length);
        // Raising the centre by half the height puts the bottom face at the object's origin. A
        // height of 1.4 gives a centre of 0.7 and a span of 0 to 1.4.
        box.center = new Vector3(0, height / 2, 0);
        box.isTrigger = trigger;
        return box;
    }

    static AudioSource Sound(GameObject parent, string name, bool loop = false)
    {
        AudioSource sound = Add<AudioSource>(name, parent);
        sound.loop = loop;
        return sound;
    }

    static void Button(string name, GameObject owner, Action action)
    {
        // A repeated name adds another owner rather than replacing the first.
        if (!buttons.ContainsKey(name)) buttons[name] = new List<(GameObject, Action)>();
        buttons[name].Add((owner, action));
    }
}
