/*
 * Holds a sound and the InfoBoard that collectible pickups post messages to.
 */
using UnityEngine;

public class PickUper : MonoBehaviour
{
    public AudioSource sound;
    public InfoBoard info;
}
