/*
 * Picks one of four engine loops each frame from the RPM and accelerating values read off
 * PlayerMovement, cross-fades from the previous loop to it and sets its pitch. The current loop is
 * held in playing, and the loop being faded out is held in fading. Setting pause stops this
 * per-frame work. PauseSound and UnPauseAll act on all four sources at once.
 */
using UnityEngine;

public class EngineSound : MonoBehaviour
{
    // Engine sound
    [SerializeField] AudioSource soundOn, soundOff, soundIdle, soundMax;
    [SerializeField] float varPitch, defualtPitch;
    AudioSource playing, fading;

    float RPM;
    bool accelerating;

    [SerializeField] float soundTransitionSpeed;
    [SerializeField] int minRPM = 1000, maxRPM = 7000;

    public bool pause = false;

    private void Start()
    {
        // All sources start silent. Only the first loop chosen is set straight to full volume;
        // later loops fade in.
        ResetVolume();
        playing = null;
        fading = null;
    }

    void Update()
    {
        if(pause) { return; }
        RPM = GetComponent<PlayerMovement>().RPM;
        accelerating = GetComponent<PlayerMovement>().accelerating;

        PlayEngineSound();
    }

    void PlayEngineSound()
    {
        AudioSource targetSound = null;
        float pitch = defualtPitch;

        // With the defaults, idle covers RPM up to 1200 and the max loop starts at 6900; both keep
        // defualtPitch.
        if (RPM <= minRPM + 200)
        {
            // Idle state
            targetSound = soundIdle;
        }
        else if (RPM >= maxRPM - 100)
        {
            // Max RPM state
            targetSound = soundMax;
        }
        else
        {
            // Accelerating or decelerating state
            if (accelerating)
            {
                targetSound = soundOn;
            }
            else
            {
                targetSound = soundOff;
            }
            // RPM is a float, so this is float division: 4000 RPM out of 7000 gives about 0.57,
            // plus varPitch.
            pitch = RPM / maxRPM + varPitch;
        }

        // Update the sounds based on the target sound
        if (playing == null)
        {
            playing = targetSound;
            playing.volume = 1;
        }
        if (playing != targetSound)
        {
            // A third source that is still fading when the target changes again is silenced at
            // once, so only one source fades at a time.
            if (fading != null && fading != targetSound)
            {
                fading.volume = 0;
            }
            fading = playing;
            playing = targetSound;
        }

        // Gradually adjust the volume for smooth transition
        SmoothVolumeTransition(1);

        // Update engine sound pitch
        if (targetSound != null)
        {
            targetSound.pitch = pitch;

            // Play the sound if it's not already playing
            if (!targetSound.isPlaying)
            {
                targetSound.Play();
            }
        }
    }

    void ResetVolume()
    {
        soundOn.volume = 0;
        soundOff.volume = 0;
        soundIdle.volume = 0;
        soundMax.volume = 0;
    }

    public void PauseSound()
    {
        if (soundOn.isPlaying)
        {
            soundOn.Pause();
        }
        if (soundOff.isPlaying)
        {
            soundOff.Pause();
        }
        if (soundIdle.isPlaying)
        {
            soundIdle.Pause();
        }
        if (soundMax.isPlaying)
        {
            soundMax.Pause();
        }
    }

    public void UnPauseAll()
    {
        soundOn.Play();
        soundOff.Play();
        soundIdle.Play();
        soundMax.Play();
    }

    void SmoothVolumeTransition(float targetVolume)
    {
        if (playing != null)
        {
            // Each frame closes a deltaTime times soundTransitionSpeed fraction of the remaining
            // gap, so the fade slows as it nears its goal.
            playing.volume = Mathf.Lerp(playing.volume, targetVolume, Time.deltaTime * soundTransitionSpeed);
        }
        if (fading != null)
        {
            fading.volume = Mathf.Lerp(fading.volume, 0, Time.deltaTime * soundTransitionSpeed);
        }
    }
}
