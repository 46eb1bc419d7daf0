/*
 * Runs the in-race menu states: play, pause, settings, game over and a three-page tutorial, driven
 * by buttons or by UI calls to the public methods. Update checks the static flags in fixed
 * priority (tutorial, settings, pause, game over), so a key press reaches only one state per
 * frame. Pausing sets Time.timeScale to 0, sets the pause flags on PlayerMovement and EngineSound
 * and pauses the music; resuming undoes these. The tutorial opens by itself when the saved data
 * says it was never completed.
 */
using UnityEngine;

public class GameMenuScript : MonoBehaviour
{
    [SerializeField]
    private GameObject PauseMenu;
    [SerializeField]
    private GameObject settingsMenu;
    [SerializeField]
    private GameObject tutorial1;
    [SerializeField]
    private GameObject tutorial2;
    [SerializeField]
    private GameObject tutorial3;
    [SerializeField]
    private PlayerMovement pm;
    [SerializeField]
    private EngineSound es;
    [SerializeField]
    private AudioSource sound;
    [SerializeField]
    private AudioSource music;

    /// <summary>
    /// Static so other scripts can read the menu state without a reference; statics outlive a scene
    /// reload, which is why Start resets them.
    /// </summary>
    public static bool paused;
    public static bool settings;

    /// <summary>
    /// 0 means no tutorial page is open; 1 to 3 name the page shown.
    /// </summary>
    public static int tutorialState;

    public static bool gameOver;
    // Start is called before the first frame update
    void Start()
    {
        paused = false;
        settings = false;

        tutorialState = 0;

        gameOver = false;


        // Opening the tutorial here freezes time at once, so a first-time player cannot drive
        // before reading it.
        if (!GameDataSaver.gameData.tutorialed)
        {
            Tutorial();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Any of the three buttons only turns the tutorial page, so the player cannot pause or
        // leave while it is open.
        if (tutorialState != 0)
        {
            if(Input.GetButtonDown("Pause"))
            {
                Tutorial();
            }

            if (Input.GetButtonDown("Cancel"))
            {
                Tutorial();
            }

            if (Input.GetButtonDown("Submit"))
            {
                Tutorial();
            }
        }
        else if (settings)
        {
            // Pause here closes settings and then, because paused is still true, ToPause resumes
            // play; Cancel only returns to the pause menu.
            if(Input.GetButtonDown("Pause"))
            {
                UnShowSettings();
                ToPause();
            }

            if(Input.GetButtonDown("Cancel"))
            {
                UnShowSettings();
            }
        }
        else if (paused)
        {
            if (Input.GetButtonDown("Pause"))
            {
                ToPause();
            }

            if (Input.GetButtonDown("Cancel"))
            {
                ToMenu();
            }

            if(Input.GetButtonDown("Submit"))
            {
                ToRestart();
            }
        }
        else if (gameOver)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                ToMenu();
            }

            if (Input.GetButtonDown("Submit"))
            {
                ToRestart();
            }
        }
        else
        {
            if (Input.GetButtonDown("Pause"))
            {
                ToPause();
            }

            if (Input.GetButtonDown("Cancel"))
            {
                ToPause();
            }
        }
    }

    public void ToPause()
    {
        sound.Play();
        // The click still sounds, but pausing is ignored while a tutorial page is up, since the
        // tutorial sets and restores timeScale itself.
        if (tutorialState != 0)
            return;
        if (settings)
        {
            UnShowSettings();
            ToResume();
            return;
        }
        if (paused)
        {
            ToResume();
            return;
        }
        paused = true;

        Silence();

        PauseMenu.SetActive(true);
        Time.timeScale = 0;
    }

    public void ToResume()
    {
        sound.Play();
        paused = false;

        UnSilence();

        PauseMenu.SetActive(false);
        Time.timeScale = 1;
    }

    public void ToRestart()
    {
        sound.Play();
        // timeScale persists across scene loads, so it goes back to 1 before the reload or the new
        // scene would start frozen.
        Time.timeScale = 1;
        LevelController.RestartScene();
    }

    public void ToMenu()
    {
        sound.Play();
        Time.timeScale = 1;
        LevelController.ToMenu();
    }

    public void ShowSettings()
    {
        sound.Play();
        settings = true;
        PauseMenu.SetActive(false);
        settingsMenu.SetActive(true);
    }

    public void UnShowSettings()
    {
        sound.Play();
        settings = false;
        PauseMenu.SetActive(true);
        settingsMenu.SetActive(false);
    }

    public void Tutorial()
    {
        sound.Play();

        // Each call advances one page: 0 opens page one and freezes time, 1 and 2 swap to the next
        // page, 3 closes the last page, records the completed flag and resumes. Closing settings
        // first lets it open over the settings menu.
        if(tutorialState == 0)
        {
            settings = false;
            settingsMenu.SetActive(false);
            tutorialState++;

            Time.timeScale = 0;

            Silence();

            tutorial1.SetActive(true);
        }
        else if(tutorialState == 1)
        {
            tutorialState++;
            tutorial1.SetActive(false);
            tutorial2.SetActive(true);
        }
        else if (tutorialState == 2)
        {
            tutorialState++;
            tutorial2.SetActive(false);
            tutorial3.SetActive(true);
        }
        else if (tutorialState == 3)
        {
            sound.Play();
            tutorialState = 0;
            tutorial3.SetActive(false);
            GameDataSaver.gameData.tutorialed = true;
            ToResume();
        }
    }

    void Silence()
    {
        pm.pauseSound = true;
        es.pause = true;
        es.PauseSound();
        music.Pause();
    }

    void UnSilence()
    {
        pm.pauseSound = false;
        es.pause = false;
        music.Play();
    }
}
