using UnityEngine;

public class SigmaMode : MonoBehaviour
{
    public static bool rm = true;

    void Update()
    {
        gameObject.GetComponent<SpriteRenderer>().enabled = rm;
    }
}
