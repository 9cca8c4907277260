/*
 * Keeps one scene-wide audio instance and exposes static calls for music from an AudioSource and
 * for sound effects picked by index from m_sfxList, played through NGUITools. Awake registers the
 * first instance and destroys later duplicates, and the static members read that instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public List<AudioClip> m_sfxList;
    public bool muteAudio;
    public AudioSource m_music;
    private static AudioManager m_instance;

    public AudioManager()
    {
    }

    /// <summary>
    /// The setter ignores writes when no instance exists yet, while the getter reads the instance
    /// directly.
    /// </summary>
    public static bool MuteAudio
    {
        get
        {
            return m_instance.muteAudio;
        }
        set
        {
            if (m_instance != null)
            {
                m_instance.muteAudio = value;
            }
        }
    }

    private void Awake()
    {
        if (m_instance)
        {
            // A second copy destroys its whole game object, not just this component.
            Destroy(base.gameObject);
        }
        else
        {
            m_instance = this;
            // Looks on this object first, then on its parents.
            this.m_music = base.GetComponentInParent<AudioSource>();
        }
    }

    private IEnumerator playDelayedSound(AudioClip clip, float volume, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        NGUITools.PlaySound(clip, volume);
    }

    public static void PlayMusic(float volume = 1f)
    {
        if (m_instance.m_music)
        {
            m_instance.m_music.volume = volume;
            m_instance.m_music.Play();
        }
    }

    public static void PauseMusic(bool doPause = true)
    {
        if (m_instance.m_music)
        {
            if (doPause)
            {
                m_instance.m_music.Pause();
            }
            else
            {
                m_instance.m_music.UnPause();
            }
        }
    }

    public static void PlaySFX(int index, float volume = 1f, float delay = 0f)
    {
        // Muted audio and out-of-range indices play nothing. A delayed sound runs as a coroutine
        // on the instance, so it stops if that object is destroyed first.
        if (!MuteAudio && (m_instance.m_sfxList.Count > index))
        {
            if (delay == 0f)
            {
                NGUITools.PlaySound(m_instance.m_sfxList[index], volume);
            }
            else
            {
                m_instance.StartCoroutine(m_instance.playDelayedSound(m_instance.m_sfxList[index], volume, delay));
            }
        }
    }

    public static void UpdateAudioPrefs()
    {
    }
}
