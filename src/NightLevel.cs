/*
 * Applies the day or night look from LevelController.night. Night sets a dark camera background
 * and main light intensity 0; day sets a light background and intensity 1. Start applies the look
 * once, and Update reapplies it only when the flag differs from the cached last.
 */
using UnityEngine;
using UnityEngine.UI;

public class NightLevel : MonoBehaviour
{
    [SerializeField] Camera mainCamera;
    [SerializeField] Light mainLight;
    bool last;

    void Start()
    {
        if (LevelController.night)
        {
            mainCamera.backgroundColor = new Color(0.05f, 0.05f, 0.1f);
            mainLight.intensity = 0;
        }
        else
        {
            mainCamera.backgroundColor = new Color(0.47f, 0.75f, 0.9f);
            mainLight.intensity = 1;
        }
        last = LevelController.night;
    }

    public void Update()
    {
        if(LevelController.night != last)
        {
            if (LevelController.night)
            {
                mainCamera.backgroundColor = new Color(0.05f, 0.05f, 0.1f);
                mainLight.intensity = 0;
            }
            else
            {
                mainCamera.backgroundColor = new Color(0.47f, 0.75f, 0.9f);
                mainLight.intensity = 1;
            }
            last = LevelController.night;
        }
    }
}
