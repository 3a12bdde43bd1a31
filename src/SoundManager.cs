/*
 * Plays, pauses and resumes the game's sounds chosen by enum value, each mapped to the AudioSource
 * at that index in Sounds. The first instance to wake is kept as the shared Instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public enum SoundList
    {
        MenuMusic,
        SirenStinger,
        SirenWail,
        SirenYelp
    }

    /// <summary>
    /// One AudioSource for each SoundList entry, in the enum's order.
    /// </summary>
    public AudioSource[] Sounds = new AudioSource[4];

    private void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    public void PlaySound(SoundList Sound, float Volume, float Pitch, bool Loop)
    {
        // With fewer Sounds than enum values, the later values throw IndexOutOfRangeException.
        AudioSource Source = Sounds[(int)Sound];
        Source.volume = Volume;
        Source.pitch = Pitch;
        Source.loop = Loop;
        Source.Play();
    }

    public void PauseSound(SoundList Sound)
    {
        Sounds[(int)Sound].Pause();
    }

    public void UnPauseSound(SoundList Sound)
    {
        Sounds[(int)Sound].UnPause();
    }
}
