/*
 * Loads clips from Resources folders into one AudioSource per clip, grouped under a scene object
 * named "AudioPlayer", and plays, stops or checks them by group and clip name. A group has to be
 * loaded before it can be found. Lookups that find nothing return null, and the name-based methods
 * then do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioPlayer : SingletonA<AudioPlayer>
{
    GameObject m_goAudioPlayer;
    System.Text.StringBuilder m_strBuilder;

    /// <summary>
    /// Finds the root object once at construction, so "AudioPlayer" must exist in the scene by
    /// then.
    /// </summary>
    private AudioPlayer()
    {
        m_goAudioPlayer = GameObject.Find("AudioPlayer");
        m_strBuilder = new System.Text.StringBuilder();
    }

    public void Release()
    {
        m_strBuilder = null;
    }

    /// <summary>
    /// The path is "Audio/" plus the group; for example, "Etc" loads "Audio/Etc". An empty folder
    /// creates no group, so later lookups in it return null.
    /// </summary>
    public void Load(string groupName)
    {
        m_strBuilder.Length = 0;
        m_strBuilder.Append("Audio/");
        m_strBuilder.Append(groupName);
        var tempAudioClips = Resources.LoadAll(m_strBuilder.ToString());
        if (tempAudioClips.Length <= 0)
        {
            return;
        }

        var tempGroup = new GameObject();
        tempGroup.name = groupName;

        for (int i = 0; i < tempAudioClips.Length; i++)
        {
            AudioSource tempAudioSource = tempGroup.AddComponent<AudioSource>();
            tempAudioSource.playOnAwake = false;
            tempAudioSource.clip = tempAudioClips[i] as AudioClip;
        }

        GPUtils.AddChild(m_goAudioPlayer, tempGroup);
    }

    /// <summary>
    /// Linear scan of the group's sources; it returns the first whose clip name matches exactly.
    /// </summary>
    public AudioSource FindAudioSource(string groupName, string soundName)
    {
        Transform tempGroup = m_goAudioPlayer.transform.Find(groupName);
        if (null != tempGroup)
        {
            AudioSource[] tempAudioSource = tempGroup.gameObject.GetComponents<AudioSource>();
            for (int i = 0; i < tempAudioSource.Length; i++)
            {
                if (tempAudioSource[i].clip.name == soundName)
                {
                    return tempAudioSource[i];
                }
            }
        }
        return null;
    }

    public void Play(AudioSource audioSource, bool loop)
    {
        audioSource.loop = loop;
        audioSource.Play();
    }

    public void Play(string groupName, string soundName, bool loop = false)
    {
        AudioSource tempAudioSource = FindAudioSource(groupName, soundName);
        if (null == tempAudioSource)
        {
            return;
        }
        Play(tempAudioSource, loop);
    }

    public void Stop(AudioSource audioSource)
    {
        audioSource.Stop();
    }

    public void Stop(string groupName, string soundName)
    {
        AudioSource tempAudioSource = FindAudioSource(groupName, soundName);
        if (null == tempAudioSource)
        {
            return;
        }
        Stop(tempAudioSource);
    }

    public bool IsPlaying(string groupName, string soundName)
    {
        AudioSource tempAudioSource = FindAudioSource(groupName, soundName);
        if (null == tempAudioSource)
        {
            return false;
        }
        return tempAudioSource.isPlaying;
    }

    /// <summary>
    /// Sets the global listener volume, which affects all audio and not only these groups.
    /// </summary>
    public void Volume(float _fVol)
    {
        AudioListener.volume = _fVol;
    }
}
