/*
 * One persistent object plays each screen's music and the ticket tick. Every music method goes
 * through playMusic, which loops the new clip on musicSource and replaces whatever was playing.
 * The tick uses its own sfxSource, so it plays over the music without stopping it.
 */
using UnityEngine;

/// <summary>
/// The music of each screen and the ticket counter's tick.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager _instance;

    public AudioSource musicSource, sfxSource;
    public AudioClip mainMenuMusic, gameMusic, mainGameOverMusic, mulMenuMusic, ticketIncrement;

    void Awake()
    {
        _instance = GetComponent<AudioManager>();
        DontDestroyOnLoad(gameObject);
    }

    void playMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        // Every screen's music loops, so a track keeps playing until another play method replaces
        // it.
        musicSource.loop = true;
        musicSource.Play();
    }

    public void playMainMenuMusic()
    {
        playMusic(mainMenuMusic);
    }

    public void playGameMusic()
    {
        playMusic(gameMusic);
    }

    public void playMainGameOverMusic()
    {
        playMusic(mainGameOverMusic);
    }

    public void playMulMenuMusic()
    {
        playMusic(mulMenuMusic);
    }

    public void playTicketIncrement()
    {
        // The tick replaces the clip on sfxSource, so a new tick cuts off one that is still
        // sounding.
        sfxSource.clip = ticketIncrement;
        sfxSource.Play();
    }
}
