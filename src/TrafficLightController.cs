/*
 * Drives the two lamps of one light so exactly one is lit: red when the flag is true, green
 * otherwise.
 */
using UnityEngine;

public class TrafficLightController : MonoBehaviour
{
    [SerializeField]
    private Light greenLight;
    [SerializeField]
    private Light redLight;

    public void SetLight(bool red)
    {
        if (red == true)
        {
            greenLight.enabled = false;
            redLight.enabled = true;
        }
        else
        {
            greenLight.enabled = true;
            redLight.enabled = false;
        }
    }
}
