/*
 * Switches the attached light between its starting intensity and zero every half second, which
 * makes a one-second on-off cycle.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
    Light blinker;
    float startIntensity;
    void Start()
    {
        blinker = GetComponent<Light>();
        startIntensity = blinker.intensity;
        InvokeRepeating("Blink", 0.5f, 0.5f);
    }


    void Blink()
    {
        // Approximately copes with float noise, so any intensity that is not the starting one
        // counts as off and switches the light back on.
        if (Mathf.Approximately(blinker.intensity, startIntensity))
        {
            
            blinker.intensity = 0f;
        }
        else
        {
            
            blinker.intensity = startIntensity;
        }
    }
}
