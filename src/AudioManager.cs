/*
 * Holds separate music and sound-effect AudioSources. The mute methods read and write each
 * source's mute flag directly, so the source itself is the only record of mute state. Effects play
 * as one-shots on the SFX source.
 */
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
    [SerializeField] private AudioSource m_MusicSource;
    [SerializeField] private AudioSource m_SfxSource;

    [SerializeField] private AudioClip m_ClickClip;

    public AudioClip clickClip { get { return m_ClickClip; } }

    //  Music
    public bool IsMusicMuted()
    {
        return m_MusicSource.mute;
    }

    public void MuteMusic()
    {
        m_MusicSource.mute = true;
    }

    public void UnmuteMusic()
    {
        m_MusicSource.mute = false;
    }

    public void SetMusicMute(bool isMute)
    {
        m_MusicSource.mute = isMute;
    }

    //  SFX
    public bool IsSFXMuted()
    {
        return m_SfxSource.mute;
    }

    public void Play(AudioClip clip, float volumeScale = 1)
    {
        // PlayOneShot lets clips overlap; volumeScale multiplies the source volume.
        m_SfxSource.PlayOneShot(clip, volumeScale);
    }

    public void StopSFX()
    {
        m_SfxSource.Stop();
    }

    public void MuteSFX()
    {
        m_SfxSource.mute = true;
    }

    public void UnmuteSFX()
    {
        m_SfxSource.mute = false;
    }

    public void SetSFXMute(bool isMute)
    {
        m_SfxSource.mute = isMute;
    }
}
