/*
 * Switches the title scene between a main page and a shop page, moving the camera between two
 * positions and showing each page's panel only once the camera arrives. The page choice is a
 * static flag, so it survives scene loads and a return from a race reopens the last page used.
 * Submit moves forward (main to shop, shop to race) and Cancel moves back (shop to main, main to
 * quitting).
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
    //false = main
    //true = shop
    static bool mainMenuState = false;

    [SerializeField]
    private AudioSource buttonSound;

    [SerializeField]
    private CameraMover cameraMover;

    [SerializeField]
    private GameObject menu1;
    [SerializeField]
    private GameObject menu2;

    [SerializeField]
    private GameObject settingsMenu;

    [SerializeField]
    private GameDataSaver gameDataSaver;

    private bool showingMenu = true;

    // Start is called before the first frame update
    void Start()
    {
        if (mainMenuState == false)
        {
            cameraMover.currentPosition = 0;
            menu1.SetActive(true);
            menu2.SetActive(false);
        }
        else
        {
            cameraMover.currentPosition = 1;
            menu1.SetActive(false);
            menu2.SetActive(true);
        }
        // Start jumps straight to the target instead of animating, so the scene opens already
        // framed on the right page.
        cameraMover.ImmediateMove();
    }

    // Update is called once per frame
    void Update()
    {
        // ChangeMenuState hides the old panel and clears showingMenu; this waits for inPosition
        // before showing the new one, so a panel never appears mid-flight.
        if(showingMenu == false && cameraMover.inPosition == true)
        {
            showingMenu = true;
            if (mainMenuState == false)
            {
                menu1.SetActive(true);
            }
            else
            {
                menu2.SetActive(true);
            }
        }

        if (Input.GetButtonDown("Submit"))
        {
            if (mainMenuState == false)
            {
                ChangeMenuState();
            }
            else
            {
                LoadGame();
            }
        }

        if (Input.GetButtonDown("Cancel"))
        {
            if (mainMenuState == false)
            {
                ExitGame();
            }
            else
            {
                ChangeMenuState();
            }
        }
    }
    public void LoadGame()
    {
        buttonSound.Play();
        // The click plays even when canGame refuses, and the data is saved before the scene
        // changes.
        if (!GameDataSaver.canGame()) return;
        GameDataSaver.SaveToJson();
        LevelController.LoadGame();
    }

    public void ExitGame()
    {
        buttonSound.Play();
        LevelController.ExitGame();
    }

    public void ChangeMenuState()
    {
        buttonSound.Play();
        mainMenuState = !mainMenuState;
        if (mainMenuState == false)
        {
            menu2.SetActive(false);
            cameraMover.currentPosition = 0;
        }
        else
        {
            menu1.SetActive(false);
            cameraMover.currentPosition = 1;
        }
        showingMenu = false;
    }

    public void ShowSettings()
    {
        buttonSound.Play();
        if(mainMenuState == false)
        {
            menu1.SetActive(false);
        }
        else
        {
            menu2.SetActive(false);
        }
        settingsMenu.SetActive(true);
    }

    public void UnShowSettings()
    {
        buttonSound.Play();
        settingsMenu.SetActive(false);
        if (mainMenuState == false)
        {
            menu1.SetActive(true);
        }
        else
        {
            menu2.SetActive(true);
        }
    }
}
