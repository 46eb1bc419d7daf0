/*
 * Shows or hides this sprite every frame, following the static flag.
 */
using UnityEngine;

public class SigmaMode : MonoBehaviour
{
    public static bool on = true;

    void Update()
    {
        gameObject.GetComponent<SpriteRenderer>().enabled = on;
    }
}
