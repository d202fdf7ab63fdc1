/*
 * Keeps one persistent audio player: effects play on two sources, and music plays on a main source
 * with a second source used only during cross-fades. currentMusic holds the playing track index,
 * so a request for the same track is ignored. A music change either cuts straight to the new clip
 * or moves the old clip onto the fade source and fades the two sources in opposite directions with
 * DOTween. Mute flags apply to all four sources together, and the toggles also save them to
 * GameData.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance = null;
    public AudioSource sourceSound = null;
    public AudioSource sourceSoundElan = null;
    public AudioSource sourceMusic = null;
    public AudioSource sourceMusicFade = null;
    public AudioClip[] sounds = null;
    public AudioClip[] musics = null;
    public bool isSoundMute = false;
    public bool isMusicMute = false;

    private int currentMusic = -1;
    private Tweener twnMusic = null;
    private Tweener twnMusicFade = null;

    // Use this for initialization
    void Awake()
    {
        // This runs before the singleton check, so a duplicate is marked persistent and then
        // destroyed in the same call.
        DontDestroyOnLoad(transform.gameObject);

        if (instance == null)
            instance = this;
        else if (this != instance)
            Destroy(gameObject);
    }

    /// <summary>
    /// Each play replaces the clip on sourceSound, so only one effect sounds on it at a time;
    /// sourceSoundElan is a second, separate channel.
    /// </summary>
    public void playSound(int _id, float _volume = 1f)
    {
        sourceSound.clip = sounds[_id];
        sourceSound.volume = _volume;
        sourceSound.Play();
    }

    public void playSoundElan(int _id, float _volume = 1f)
    {
        sourceSoundElan.clip = sounds[_id];
        sourceSoundElan.volume = _volume;
        sourceSoundElan.Play();
    }

    public void playSoundClip(AudioClip _clip)
    {
        sourceSound.clip = _clip;
        sourceSound.Play();
    }

    public void playMusic(int _id, float _volume = 0.5f)
    {
        // Only currentMusic is checked, so the same index returns early even if that track has
        // stopped; stopMusic resets it to -1 so any track can start again.
        if (currentMusic == _id)
            return;

        // Killing the tweens first stops an unfinished cross-fade from changing either source's
        // volume after this call.
        killTweens();
        // The fade source stops too, so the old track it was fading out is not left playing.
        sourceMusicFade.Stop();
        currentMusic = _id;

        sourceMusic.time = 0;
        sourceMusic.volume = _volume;
        sourceMusic.clip = musics[_id];
        sourceMusic.Play();
    }

    public void crossFadeMusic(int _id, float _volume = 0.5f, float _time = 0.5f)
    {
        if (currentMusic == _id)
            return;

        // With nothing to fade out, a plain start is used instead.
        if (!sourceMusic.isPlaying)
        {
            playMusic(_id, _volume);
            return;
        }

        killTweens();
        currentMusic = _id;

        // The fade source takes over the old track's clip, volume and position, so the fade-out
        // has no jump. Example: track 1 at volume 0.5 and 12 s continues from 12 s on the fade
        // source, falling from 0.5 to 0 over _time, while track 2 rises from 0 to 0.5 on
        // sourceMusic.
        sourceMusicFade.clip = sourceMusic.clip;
		sourceMusicFade.volume = sourceMusic.volume;
		sourceMusicFade.time = sourceMusic.time;
		sourceMusicFade.Play();

		sourceMusic.clip = musics[_id];
		// The new track starts silent, at the old track's position rather than at zero.
		sourceMusic.time = sourceMusicFade.time;
		sourceMusic.volume = 0;
		sourceMusic.Play();

        twnMusicFade = sourceMusicFade.DOFade(0,_time).SetEase(Ease.Linear);
        twnMusic = sourceMusic.DOFade(_volume,_time).SetEase(Ease.Linear);
    }

    public void stopMusic()
    {
        killTweens();

        if (sourceMusicFade!=null)
            sourceMusicFade.Stop();

        if (sourceMusic!=null)
            sourceMusic.Stop();

        currentMusic = -1;
    }

    /// <summary>
    /// Both music sources get the same pitch, so a running cross-fade stays matched; the effects
    /// sources keep their pitch.
    /// </summary>
    public void changePitch(float _pitch = 0.5f)
    {
        if (sourceMusicFade!=null)
            sourceMusicFade.pitch = _pitch;

        if (sourceMusic!=null)
            sourceMusic.pitch = _pitch;
    }

    public void stopSound()
    {
        if (sourceSound != null)
            sourceSound.Stop();

        if (sourceSoundElan != null)
            sourceSoundElan.Stop();
    }

    private void killTweens()
    {
        if (twnMusicFade!=null)
            twnMusicFade.Kill();
        if (twnMusic!=null)
            twnMusic.Kill();
    }

    // Toggles
    public void ToggleSound()
    {
        isSoundMute = !isSoundMute;
        // The toggles save the new flag to GameData before applying it, while SetMute only applies
        // it.
        GameData.data.isSoundMute = isSoundMute;
        GameData.Save();
        
        updateMute();
    }
    public void ToggleMusic()
    {
        isMusicMute = !isMusicMute;
        GameData.data.isMusicMute = isMusicMute;
        GameData.Save();
        
        updateMute();
    }
    public void SetMute(bool _music, bool _sound)
    {
        isMusicMute = _music;
        isSoundMute = _sound;
		updateMute();
    }

    public void updateMute()
    {
		sourceSoundElan.mute = isSoundMute;
        sourceSound.mute = isSoundMute;
        sourceMusic.mute = isMusicMute;
        sourceMusicFade.mute = isMusicMute;
    }
}
