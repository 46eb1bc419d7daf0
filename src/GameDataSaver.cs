/*
 * Keeps one static GameData shared by every scene; the first Start reads it from gameData.json,
 * and SaveToJson, called on quit, writes it back. Start pushes the saved values into the running
 * game: LevelController lane and night flags, the Wallet, volumes, the sigma toggle and the
 * language, and also into the scrollers when game is false. The Get methods go the other way,
 * copying a control's value into gameData and applying it at once, and canGame tests the saved
 * upgrade choices against what was bought.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

/// <summary>
/// Serializable so JsonUtility can write its public fields; difficulty 0, 1 and other values map to
/// lane directions in GetDifficulty and LoadLevelSettings.
/// </summary>
[Serializable]
public class GameData
{
    public int money; 
    public int difficulty; // fordward, left bypass, choose
    public int timeOfDay; // day night
    public int power;
    public int handling;
    public int braking;
    public int durability;
    public int boughtPower;
    public int boughtHandling;
    public int boughtBraking;
    public int boughtDurability;
    public float volume;
    public float musicVolume;
    public bool sigmaMode;
    public int language;
    public bool tutorialed;

    /// <summary>
    /// Values used when no save file exists: zero money and levels, full volumes, sigma mode on,
    /// tutorial not done.
    /// </summary>
    public GameData()
    {
        money = 0;
        difficulty = 0;
        timeOfDay = 0;
        power = 0;
        handling = 0;
        braking = 0;
        durability = 0;
        boughtPower = 0;
        boughtHandling = 0;
        boughtBraking = 0;
        boughtDurability = 0;
        volume = 1.0f;
        musicVolume = 1.0f;
        sigmaMode = true;
        language = 0;
        tutorialed = false;
    }
}

public class GameDataSaver : MonoBehaviour
{
    [SerializeField] Scroller TimeOfDay;
    [SerializeField] Scroller Difficulty;
    [SerializeField] UpgradeScroller Power;
    [SerializeField] UpgradeScroller Handling;
    [SerializeField] UpgradeScroller Braking;
    [SerializeField] UpgradeScroller Durability;
    [SerializeField] Slider Volume;
    [SerializeField] Slider MusicVolume;
    [SerializeField] VolumeSetter volumeSetter;
    [SerializeField] CustomToggle SigmaMode;
    [SerializeField] TranslationDictionary translator;
    [SerializeField] Scroller Language;
    public bool game = false;

    /// <summary>
    /// Static so the data outlives scene loads; every GameDataSaver instance reads and writes this
    /// same object.
    /// </summary>
    public static GameData gameData = new GameData();
    /// <summary>
    /// A relative path, so the file lands in the process's working directory.
    /// </summary>
    public static string jsonPath = "gameData.json";
    /// <summary>
    /// Set on the first Start; later Starts keep the in-memory data instead of re-reading the file,
    /// which is only written on quit and so could drop changes made since.
    /// </summary>
    public static bool jsonRead = false;
    // Start is called before the first frame update
    void Start()
    {
        if(!jsonRead)
        {
            jsonRead = true;
            ReadJson();
            LoadLevelSettings();
            LoadMoney();
            LoadVolumeSettings();
            LoadSigmaMode();
            LoadLanguage();
        }
        else
        {
            LoadLevelSettings();
            LoadMoney();
            LoadVolumeSettings();
            LoadSigmaMode();
            LoadLanguage();
        }
        if(!game)
        {
            LoadScrollers();
        }
            
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnApplicationQuit()
    {
        SaveToJson();
    }

    public static void SaveToJson()
    {
        // Pretty-printed JSON; the whole file is replaced on each save.
        string json = JsonUtility.ToJson(gameData, true);
        File.WriteAllText(jsonPath, json);
    }

    // insta load
    public static void ReadJson()
    {
        if (File.Exists(jsonPath))
        {
            string json = File.ReadAllText(jsonPath);
            // Replaces the shared object outright; with no file, the constructor defaults stay.
            gameData = JsonUtility.FromJson<GameData>(json);
        }
    }

    public static void GetMoney()
    {
        // Pulls the current Wallet balance into the save data; it reaches disk only at the next
        // SaveToJson.
        gameData.money = Wallet.GetMoney();
    }

    public void GetDifficulty()
    {
        gameData.difficulty = Difficulty.current;
        // 0 keeps both lanes true, 1 makes only the left lane false, and any other value, e.g. 2,
        // makes both false; LoadLevelSettings repeats this mapping for loaded data.
        if(gameData.difficulty == 0)
        {
            LevelController.rightLaneDirection = true;
            LevelController.leftLaneDirection = true;
        }
        else if(gameData.difficulty == 1)
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = true;
        }
        else
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = false;
        }
    }


    public void GetVolume()
    {
        gameData.volume = Volume.value;
        volumeSetter.SetVolume(Volume.value);
        //set actual volume
    }

    public void GetMusicVolume()
    {
        gameData.musicVolume = MusicVolume.value;
        volumeSetter.SetMusicVolume(MusicVolume.value);
        //set actual volume
    }

    public void GetTimeOfDay()
    {
        gameData.timeOfDay = TimeOfDay.current;
        // Index 0 is day; any other index sets night.
        if(gameData.timeOfDay == 0)
        {
            LevelController.night = false;
        } else
        {
            LevelController.night = true;
        }
    }

    public void GetPower()
    {
        gameData.power = Power.current;
        gameData.boughtPower = Power.boughtLevel;
    }

    public void GetHandling()
    {
        gameData.handling = Handling.current;
        gameData.boughtHandling = Handling.boughtLevel;
    }

    public void GetBraking()
    {
        gameData.braking = Braking.current;
        gameData.boughtBraking = Braking.boughtLevel;
    }

    public void GetDurability()
    {
        gameData.durability = Durability.current;
        gameData.boughtDurability = Durability.boughtLevel;
    }

    public void GetSigmaMode()
    {
        gameData.sigmaMode = SigmaMode.on;
        // global:: is needed because the field SigmaMode, a CustomToggle, hides the type of the
        // same name.
        global::SigmaMode.on = SigmaMode.on;
    }

    public void GetLanguage()
    {
        gameData.language = Language.current;
        // In the cast, Language names the enum, while the bare Language is the scroller field.
        TranslationDictionary.language = (Language)Language.current;
        translator.TranslateAll();
    }

    public void LoadMoney()
    {
        // Reset first so the wallet ends equal to the saved amount instead of adding it to what it
        // already holds.
        Wallet.ResetMoney();
        Wallet.Add(gameData.money);
    }

    public void CompleteTutorial()
    {
        gameData.tutorialed = true;
    }

    public void LoadScrollers()
    {
        // load scrollers
        Difficulty.SetScroller(gameData.difficulty);
        TimeOfDay.SetScroller(gameData.timeOfDay);
        // Bought levels go onto each upgrade scroller before the selected levels, so each
        // selection is applied with its bought level already in place.
        Power.SetBought(gameData.boughtPower);
        Handling.SetBought(gameData.boughtHandling);
        Braking.SetBought(gameData.boughtBraking);
        Durability.SetBought(gameData.boughtDurability);
        Power.SetScroller(gameData.power);
        Handling.SetScroller(gameData.handling);
        Braking.SetScroller(gameData.braking);
        Durability.SetScroller(gameData.durability);
    }

    public void LoadLevelSettings()
    {
        // load level settings
        if(gameData.timeOfDay == 0)
        {
            LevelController.night = false;
        } else
        {
            LevelController.night = true;
        }
        if(gameData.difficulty == 0)
        {
            LevelController.rightLaneDirection = true;
            LevelController.leftLaneDirection = true;
        }
        else if(gameData.difficulty == 1)
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = true;
        }
        else
        {
            LevelController.leftLaneDirection = false;
            LevelController.rightLaneDirection = false;
        }
    }
    
    public void LoadVolumeSettings()
    {
        Volume.value = gameData.volume;
        MusicVolume.value = gameData.musicVolume;
        // Sliders and volumeSetter both get the saved values, so the controls and the actual
        // output agree.
        volumeSetter.SetVolume(gameData.volume);
        volumeSetter.SetMusicVolume(gameData.musicVolume);
        
    }

    public void LoadSigmaMode()
    {
        SigmaMode.SetToggle(gameData.sigmaMode);
        global::SigmaMode.on = gameData.sigmaMode;
    }

    public void LoadLanguage()
    {
        // An index beyond the enum, e.g. 5 with three languages, falls back to 0.
        if(gameData.language >= Enum.GetNames(typeof(Language)).Length)
        {
            gameData.language = 0;
        }
        TranslationDictionary.language = (Language)gameData.language;
        translator.TranslateAll();
        // Option labels come from the enum names and are set before SetScroller selects the saved
        // index.
        Language.texts = Enum.GetNames(typeof(Language));
        Language.SetScroller(gameData.language);
    }


    // can game check
    public static bool canGame()
    {
        // check if the player has bought all the upgrades
        if(gameData.power > gameData.boughtPower)
        {
            // A selected level above its bought level, e.g. power 3 with 2 bought, blocks play;
            // equal levels pass.
            return false;
        }
        if(gameData.handling > gameData.boughtHandling)
        {
            return false;
        }
        if(gameData.braking > gameData.boughtBraking)
        {
            return false;
        }
        if(gameData.durability > gameData.boughtDurability)
        {
            return false;
        }
        return true;
    }
}
