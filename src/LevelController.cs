/*
 * Holds per-run static state and scene switching; since statics survive scene loads, RestartScene
 * and ToMenu call StaticReset first to zero the level and spawn counters and clear the pause and
 * game-over flags. Lane directions and night are left alone and come from saved settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{
    public static int level = 0;
    public static bool rightLaneDirection = true;
    public static bool leftLaneDirection = false;
    public static bool night = false; // day by default

    public static void StaticReset()
    {
        level = 0;
        TrafficSpawner.numberOfCarsToSpawn = 2;
        TrafficSpawner.carsSpawned = 0;
        TrafficSpawner.obstaclesSpawned = 0;
        TrafficSpawner.collectiblesSpawned = 0;
        GameMenuScript.gameOver = false;
        GameMenuScript.paused = false;
    }

    public static void RestartScene()
    {
        StaticReset();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public static void ToMenu()
    {
        StaticReset();
        SceneManager.LoadScene(0);
    }

    public static void LoadGame()
    {
        SceneManager.LoadScene(1);
    }
    
    public static void ExitGame()
    {
        Application.Quit();
    }
}
