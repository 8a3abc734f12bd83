/*
 * Plays background music, looping 2D music and 2D or 3D one-shot effects through fixed pools of
 * AudioSources parented under one root object that persists across scene loads. The music and
 * effect volumes are saved in PlayerPrefs. Clips are loaded by path through ResCenter. A source's
 * enabled flag marks its pool slot as in use, and StopAudio or UnLoadAudio frees the slot again.
 * The background fade and the effect-slot recycling advance only inside Tick, which takes elapsed
 * seconds.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Video;

class AudioUtil : Singleton<AudioUtil>
{
    const int MAX_LIST_SIZE = 15;
    const float EFFECT_AUDIO_TIME_LEN = 10;
    AudioSource[] musicList = new AudioSource[MAX_LIST_SIZE];
    AudioSource[] effectList = new AudioSource[MAX_LIST_SIZE];
    /// <summary>
    /// Countdown for each effect slot, in step with effectList; zero means the slot is not being
    /// timed.
    /// </summary>
    float[] arrEffectRecycleTime = new float[MAX_LIST_SIZE];
    float _musicVolume = -1;
    Transform audioRoot;

    AudioSource bgSource;
    /// <summary>
    /// Current signed fade factor, starting at 0. The background volume is |musicVolume × factor|,
    /// so the sign only records which side of a clip change the fade is on.
    /// </summary>
    float bgMusicVolumePercent;
    /// <summary>
    /// Target factor: 0 means paused and ±1 means playing. PlayBgMusic(path) flips the sign so the
    /// fade must pass through zero.
    /// </summary>
    float bgMusicVolumeAimPercent = 1;
    float _effectVolume = -1;
    bool mute;
    /// <summary>
    /// Clip waiting to be swapped in once the fade crosses zero.
    /// </summary>
    AudioClip aimBgMusicClip;

    public float musicVolume
    {
        get { return _musicVolume; }
        set
        {
            // Skips the PlayerPrefs write when the value is unchanged.
            if (_musicVolume == value)
            {
                return;
            }
            _musicVolume = value;
            PlayerPrefs.SetFloat("_musicVolume", _musicVolume);
            PlayerPrefs.Save();
            if (bgSource != null)
            {
                // Abs is needed because the fade factor can be negative.
                bgSource.volume = Mathf.Abs(_musicVolume * bgMusicVolumePercent);
            }
            foreach (AudioSource source in musicList)
            {
                if (source == null)
                {
                    continue;
                }
                source.volume = _musicVolume;
            }
            // Re-checks mute, so raising either volume above zero unpauses the listener.
            ResetMute();
        }
    }
    public float effectVolume
    {
        get { return _effectVolume; }
        set
        {
            if (_effectVolume == value)
            {
                return;
            }
            _effectVolume = value;
            PlayerPrefs.SetFloat("_effectVolume", _effectVolume);
            PlayerPrefs.Save();
            foreach (AudioSource source in effectList)
            {
                if (source == null)
                {
                    continue;
                }
                source.volume = _effectVolume;
            }
            ResetMute();
        }
    }

    public AudioUtil()
    {
        // Missing keys default to full volume, 1.
        _musicVolume = PlayerPrefs.GetFloat("_musicVolume", 1);
        _effectVolume = PlayerPrefs.GetFloat("_effectVolume", 1);
        GameObject go = new GameObject("AudioRoot");
        GameObject.DontDestroyOnLoad(go);
        audioRoot = go.transform;
        ResetMute();
    }

    private void ResetMute()
    {
        // Mute needs both volumes at or below zero. AudioListener.pause then stops all sources,
        // background included.
        mute = effectVolume <= 0 && musicVolume <= 0;
        AudioListener.pause = mute;
    }

    public void Tick(float delta)
    {
        // bg
        if (bgMusicVolumePercent != bgMusicVolumeAimPercent)
        {
            bool positive = bgMusicVolumeAimPercent > bgMusicVolumePercent;
            // Moves the factor 0.5 per second toward the target, so going from 0 to 1 takes 2
            // seconds. The next checks clamp overshoot: 0.9 with delta 0.3 gives 1.05, which is
            // clamped to 1.
            bgMusicVolumePercent = positive ? bgMusicVolumePercent + delta * 0.5f : bgMusicVolumePercent - delta * 0.5f;
            if (positive && bgMusicVolumeAimPercent < bgMusicVolumePercent)
            {
                bgMusicVolumePercent = bgMusicVolumeAimPercent;
            }
            if (!positive && bgMusicVolumeAimPercent > bgMusicVolumePercent)
            {
                bgMusicVolumePercent = bgMusicVolumeAimPercent;
            }
            if (bgSource != null)
            {
                bgSource.volume = Mathf.Abs(_musicVolume * bgMusicVolumePercent);
                // The swap fires once factor × target is ≥ 0. Example: the target flips from -1 to
                // 1 while the factor is -1. The volume falls as the factor rises, and once the
                // factor reaches 0 or more the new clip starts and fades back up over 2 seconds.
                // On the first call the factor is 0, so the swap is immediate.
                if (aimBgMusicClip != null && aimBgMusicClip != bgSource.clip && bgMusicVolumeAimPercent * bgMusicVolumePercent >= 0)
                {
                    bgSource.clip = aimBgMusicClip;
                    aimBgMusicClip = null;
                    bgSource.Play();
                }
            }
        }
        // effect
        for (int i = 0; i < MAX_LIST_SIZE; i++)
        {
            if (arrEffectRecycleTime[i] <= 0)
            {
                continue;
            }
            arrEffectRecycleTime[i] -= delta;
            // Frees the slot when its time runs out, which cuts longer clips off after 10 seconds.
            // It also frees the slot early once under 10 seconds remain and the source is not
            // playing. With delay 2 the timer starts at 12, so the idle check begins only after
            // the delay.
            if (arrEffectRecycleTime[i] <= 0 || (arrEffectRecycleTime[i] < EFFECT_AUDIO_TIME_LEN && !effectList[i].isPlaying))
            {
                arrEffectRecycleTime[i] = 0;
                StopAudio(effectList[i]);
            }
        }
    }

    public void PlayBgMusic(string clipPath)
    {
        if (string.IsNullOrEmpty(clipPath))
        {
            return;
        }

        // Assigned before the null check, so a failed load also drops any pending clip.
        aimBgMusicClip = ResCenter.Instance.Load<AudioClip>(clipPath);
        if (aimBgMusicClip == null)
        {
            return;
        }
        if (bgSource == null)
        {
            GameObject go = new GameObject("BgMusic");
            bgSource = go.AddComponent<AudioSource>();
            bgSource.transform.SetParent(audioRoot);
            To2dMusic(bgSource);
        }
        // Flips 1 to -1 or -1 to 1. When paused the target stays 0 and the clip is only stored: it
        // swaps in while the fade is still moving, and otherwise only after PlayBgMusic() resumes.
        if (bgMusicVolumeAimPercent != 0)
        {
            bgMusicVolumeAimPercent = bgMusicVolumeAimPercent < 0 ? 1 : -1;
        }
    }

    public void PauseBgMusic()
    {
        // Fades to silence without stopping the source.
        bgMusicVolumeAimPercent = 0;
    }

    public void PlayBgMusic()
    {
        // Changes the target only when paused, leaving a running ±1 sign intact for the swap
        // check.
        bgMusicVolumeAimPercent = bgMusicVolumeAimPercent == 0 ? 1 : bgMusicVolumeAimPercent;
    }

    public AudioSource Play2dMusic(string clipPath, float delay = 0)
    {
        if (string.IsNullOrEmpty(clipPath))
        {
            return null;
        }

        AudioClip clip = ResCenter.Instance.Load<AudioClip>(clipPath);
        if (clip == null)
        {
            return null;
        }

        // Music slots have no timer, so idle ones are freed here. Music is also not blocked by
        // mute.
        UnLoadAudio(musicList);
        int index = GetAvailableAudio(musicList);
        if (index == -1)
        {
            return null;
        }
        AudioSource source = musicList[index];
        To2dMusic(source);
        source.clip = clip;
        if (delay <= 0)
        {
            source.Play();
        }
        else
        {
            source.PlayDelayed(delay);
        }
        return source;
    }

    public void Play2dEffect(string clipPath, float delay = 0)
    {
        // Effects are dropped while muted.
        if (mute)
        {
            return;
        }
        if (string.IsNullOrEmpty(clipPath))
        {
            return;
        }

        AudioClip clip = ResCenter.Instance.Load<AudioClip>(clipPath);
        if (clip == null)
        {
            return;
        }

        int index = GetAvailableAudio(effectList);
        if (index == -1)
        {
            return;
        }
        AudioSource source = effectList[index];
        To2dEffect(source);
        source.loop = false;
        source.clip = clip;
        if (delay > 0)
        {
            source.PlayDelayed(delay);
            // The timer covers the delay plus the 10-second allowance.
            arrEffectRecycleTime[index] = delay + EFFECT_AUDIO_TIME_LEN;
        }
        else
        {
            source.Play();
            arrEffectRecycleTime[index] = EFFECT_AUDIO_TIME_LEN;
        }
    }

    public void Play3dEffect(string clipPath, Vector3 pos, float r = 15)
    {
        if (mute)
        {
            return;
        }
        if (string.IsNullOrEmpty(clipPath))
        {
            return;
        }

        AudioClip clip = ResCenter.Instance.Load<AudioClip>(clipPath);
        if (clip == null)
        {
            return;
        }

        int index = GetAvailableAudio(effectList);
        if (index == -1)
        {
            return;
        }
        AudioSource source = effectList[index];
        To3dEffect(source);
        // With linear rolloff the effect fades to silence at distance r.
        source.maxDistance = r;
        source.transform.position = pos;
        source.loop = false;
        source.clip = clip;
        source.Play();
        arrEffectRecycleTime[index] = EFFECT_AUDIO_TIME_LEN;
    }

    /// <summary>
    /// Returns the first empty slot, creating a source under the root, or re-enables the first
    /// disabled slot. Returns -1 when all 15 are in use. Reused sources keep their old settings, so
    /// callers reapply the To2d or To3d setup.
    /// </summary>
    private int GetAvailableAudio(AudioSource[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] == null)
            {
                GameObject go = new GameObject("OtherAudio");
                AudioSource temp = go.AddComponent<AudioSource>();
                temp.transform.SetParent(audioRoot);
                list[i] = temp;
                return i;
            }
            else if (!list[i].enabled)
            {
                list[i].enabled = true;
                return i;
            }
        }
        return -1;
    }

    public void StopAudio(AudioSource source)
    {
        if (source == null) return;
        source.Stop();
        source.clip = null;
        // Disabling marks the slot free for GetAvailableAudio.
        source.enabled = false;
    }

    /// <summary>
    /// 检测并卸载不使用的AudioSsource
    /// </summary>
    private void UnLoadAudio(AudioSource[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] == null)
            {
                // Slots fill from the front, so nothing non-null follows the first null.
                break;
            }
            else if (list[i].enabled && !list[i].isPlaying)
            {
                list[i].clip = null;
                list[i].enabled = false;
            }
        }
    }

    private void To2dMusic(AudioSource source)
    {
        source.volume = musicVolume;
        source.spatialBlend = 0f;
        source.loop = true;
    }

    private void To2dEffect(AudioSource source)
    {
        source.volume = effectVolume;
        source.spatialBlend = 0f;
    }

    private void To3dEffect(AudioSource source)
    {
        source.volume = effectVolume;
        source.spatialBlend = 1f;
        source.rolloffMode = AudioRolloffMode.Linear;
    }

    /// <summary>
    /// Static shortcuts that go through Play2dEffect, so the mute and full-pool rules still apply.
    /// </summary>
    public static void PlayClick()
    {
        Instance.Play2dEffect("Sound/ui_click.wav");
    }

    public static void PlayPageTurning()
    {
        Instance.Play2dEffect("Sound/ui_page_turning.wav");
    }

    public static void PlayEquip()
    {
        Instance.Play2dEffect("Sound/ui_switch_weapons.wav");
    }

    public static void PlayUnlock()
    {
        Instance.Play2dEffect("Sound/ui_unlock.wav");
    }
}
