/*
 * Plays one background AudioSource at a time. Starting a new one stops the previous, and Stop and
 * Resume act on the current one, doing nothing when none is set. While the iPod handler reports
 * active, the global AudioListener volume is muted. A nested Java proxy tracks Android audio
 * focus, treating any non-negative focus change as having focus.
 */
using UnityEngine;
using System;

public class BGMMananger : MonoBehaviour
{
    public static BGMMananger Instance;

    public BGMMananger()
    {
        Instance = this;
    }


    class AudioFocusListener : AndroidJavaProxy
    {
        public bool m_HasAudioFocus = true;
        public AudioFocusListener()
            : base("android.media.AudioManager$OnAudioFocusChangeListener")
        {
        }

        public bool HasAudioFocus
        {
            get { return m_HasAudioFocus; }
        }

        public void onAudioFocusChange(int focus)
        {
            // Android reports focus gains as positive codes and losses as negative ones, so zero
            // or above counts as having focus.
            m_HasAudioFocus = focus >= 0;
        }

        // for debugging
        public String toString()
        {
            return "MyAwesomeAudioListener";
        }
    } // class AudioFocusListener 

    AudioSource curBGM = null;
    bool m_ListenerRegistered = false;
    private AudioFocusListener m_FocusListener = null;

    #region IPOD 관련
    void Awake()
    {
        IPodHandler.RegisterUnityIPodCallbackListener();
    }

    /// <summary>
    /// Muting goes through AudioListener.volume, so it silences all audio, not just the background
    /// track.
    /// </summary>
    public void IPodNotification(string message)
    {
        if (!IPodHandler.Active)
        {
            AudioListener.volume = 1.0f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
    }
    #endregion


    public void Stop()
    {
        if (curBGM == null) return;
        curBGM.Stop();
    }

    public void Resume()
    {
        if (curBGM == null) return;
        curBGM.Play();
    }

    /// <summary>
    /// The new source becomes current even when background sound is off, so a later Resume can
    /// start it.
    /// </summary>
    public void Play(AudioSource audio)
    {
        if (curBGM != null) curBGM.Stop();

        curBGM = audio;
        if (ClientOption.Instance.BackgroundSound)
            curBGM.Play();
    }
}
