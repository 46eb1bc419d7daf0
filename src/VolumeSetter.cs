/*
 * Slider callbacks: SetVolume sets the global listener volume for all sound, SetMusicVolume only
 * the assigned music source and does nothing when none is assigned.
 */
using UnityEngine;

public class VolumeSetter : MonoBehaviour
{
    [SerializeField]
    private AudioSource music;

    public void SetVolume(float value)
    {
        AudioListener.volume = value;
    }

    public void SetMusicVolume(float value)
    {
        if(music != null)
        {
            music.volume = value;
        }
    }
}
