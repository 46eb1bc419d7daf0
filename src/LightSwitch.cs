/*
 * Keeps this object's Light enabled exactly when LevelController.night is true. It checks every
 * frame but touches the light only when the flag differs from the value cached in last.
 */
using UnityEngine;

public class LightSwitch : MonoBehaviour
{
    bool last;
    void Start()
    {
        if(LevelController.night)
        {
            GetComponent<Light>().enabled = true;
        }
        else
        {
            GetComponent<Light>().enabled = false;
        }
        last = LevelController.night;
    }

    void Update()
    {
        if (LevelController.night != last)
        {
            if(LevelController.night)
            {
                GetComponent<Light>().enabled = true;
            }
            else
            {
                GetComponent<Light>().enabled = false;
            }
            last = LevelController.night;
        }
    }
}
