/*
 * Drives gameplay audio: the shared menu sound from PersistentSoundPlayer plays at Start, and
 * StartGameMusic swaps it for a soundtrack chosen by background type, a rain loop, an angel track
 * and, when the Skate power-up is equipped, a silent skate track. The other methods stop, fade,
 * pitch or cross-fade these handles, and those touching gameMusic or rainSound use them without
 * null checks, so StartGameMusic must run first. isPlayerSkateMusic, set only by the two
 * cross-fade methods, decides whether play, stop and volume changes also reach the skate track.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameMusicController : InsaneMonoBehaviour
{
    public static GameMusicController instance;
    SoundObject preGameMusic;
    SoundObject gameMusic;
    SoundObject rainSound;
    SoundObject anjinhoMusic;

    SoundObject skateMusic;
    /// <summary>
    /// True while the skate track, not the soundtrack, is the one meant to be heard.
    /// </summary>
    bool isPlayerSkateMusic;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    void Start()
    {
        StartMusic();
    }

    public void StartMusic()
    {
        PersistentSoundPlayer.instance.PlayGameSound();
    }

    public void StartGameMusic()
    {
        PersistentSoundPlayer.instance.StopGameSound();
        switch(BackgroundController.backgroundType)
        {
            case "Campo":
                gameMusic = SoundManager.instance.CreateSound(EnumSounds.SOUNDTRACK_GAMEPLAY_CAMPO, false);
                break;
            case "Parque":
                gameMusic = SoundManager.instance.CreateSound(EnumSounds.SOUNDTRACK_GAMEPLAY_PARQUE, false);
                break;
            case "Cidade":
                gameMusic = SoundManager.instance.CreateSound(EnumSounds.SOUNDTRACK_GAMEPLAY_CIDADE, false);
                break;
        }

        for(int i = 0; i < PowerUpsController.instance.powerUpsList.Count; i++)
        {
            if(PowerUpsController.instance.powerUpsList[i] == PowerUpsEnum.Skate)
            {
                // The skate track starts playing at zero volume so CrossFadeToSkate only has to
                // raise its volume.
                skateMusic = SoundManager.instance.CreateSound(EnumSounds.SKATESONG, false);
                skateMusic.Play(0,EaseType.Linear,0);
                skateMusic.volume = 0;
            }
        }

        rainSound = SoundManager.instance.CreateSound(EnumSounds.BACKGROUND_GAMEPLAY, false);
        anjinhoMusic = SoundManager.instance.CreateSound(EnumSounds.ANGELSONG, false);
        gameMusic.Play(0, EaseType.Linear, 0);
        rainSound.Play(0, EaseType.Linear, 0);
    }
    
    public void PlayGameMusic(float volume = 1)
    {
        gameMusic.Play(0,EaseType.Linear,0);
        gameMusic.volume = volume;
        rainSound.Play(0,EaseType.Linear,0);
        // The skate track follows only while skating is active.
        if(skateMusic != null && isPlayerSkateMusic)
        {
            skateMusic.Play(0,EaseType.Linear,0);
            skateMusic.volume = volume;
        }
    }

    /// <summary>
    /// fade is the stop duration; passing killRain false leaves the rain loop playing.
    /// </summary>
    public void StopGameMusic(float fade = 0, bool killRain = true)
    {
        gameMusic.Stop(fade,EaseType.Linear);
        if(skateMusic != null && isPlayerSkateMusic)
        {
            skateMusic.Stop(fade,EaseType.Linear);
        }
        if(killRain)
        {
            rainSound.Stop(fade,EaseType.Linear);
        }
    }

    public void DecreaseGameMusicVolume()
    {
        if(gameMusic != null)
        {
            // Ducks the soundtrack to 0.4 and the skate track to 0.2 over half a second.
            gameMusic.FadeProperty("volume",0.4f,0.5f,EaseType.Linear);
        }
        if(skateMusic != null && isPlayerSkateMusic)
        {
            skateMusic.FadeProperty("volume",0.2f,0.5f,EaseType.Linear);
        }
    }

    public void MuteGameMusicVolume()
    {
        gameMusic.FadeProperty("volume",0,0.5f,EaseType.Linear);
        if(skateMusic != null && isPlayerSkateMusic)
        {
            skateMusic.FadeProperty("volume",0,0.5f,EaseType.Linear);
        }
    }

    public void IncreaseGameMusicVolume()
    {
        gameMusic.FadeProperty("volume",1,0.5f,EaseType.Linear);
        if(skateMusic != null && isPlayerSkateMusic)
        {
            skateMusic.FadeProperty("volume",1f,0.5f,EaseType.Linear);
        }
    }

    public void SetMusicPitch(float pitch, float pTime)
    {
        gameMusic.FadeProperty("pitch",pitch,pTime,EaseType.Linear);
        rainSound.FadeProperty("pitch",pitch,pTime,EaseType.Linear);
        // Pitch also goes to the skate and angel tracks whether or not skating is active.
        if(skateMusic != null)
        {
            skateMusic.FadeProperty("pitch",pitch,pTime,EaseType.Linear);
        }
        if(anjinhoMusic != null)
        {
            anjinhoMusic.FadeProperty("pitch",pitch,pTime,EaseType.Linear);
        }
    }

    public void PlayAnjinhoMusic()
    {
        // Volume is zeroed before playing so the track fades in over half a second.
        anjinhoMusic.volume = 0;
        anjinhoMusic.FadeProperty("volume",1,0.5f,EaseType.Linear);
        anjinhoMusic.Play(0,EaseType.Linear,0);
        // Full soundtrack volume is restored through MainThread.Call, with 6.5 passed alongside
        // IncreaseGameMusicVolume.
        MainThread.Call(IncreaseGameMusicVolume,6.5f);
    }

    public void PauseAnjinhoMusic()
    {
        anjinhoMusic.Pause(0,EaseType.Linear);
    }

    public void ResumeAnjinhoMusic()
    {
        anjinhoMusic.Resume(0,EaseType.Linear);
    }

    public void CrossFadeToSkate()
    {
        isPlayerSkateMusic = true;
        gameMusic.FadeProperty("volume",0f,0.5f,EaseType.Linear);
        skateMusic.FadeProperty("volume",1f,0.5f,EaseType.Linear);
    }

    /// <summary>
    /// Fades back over one second, twice as long as the fade to skate.
    /// </summary>
    public void CrossFadeFromSkate()
    {
        isPlayerSkateMusic = false;
        gameMusic.FadeProperty("volume",1f,1,EaseType.Linear);
        skateMusic.FadeProperty("volume",0f,1,EaseType.Linear);
    }
}
