/*
 * Keeps one shared audio controller. Start restores the two saved mixer levels, gathers the
 * AudioSource children of BGM_Root and SFX_Root into lists indexed by the BGM and SFX enums, and
 * then starts saving later level changes. PlayBGM and StopBGM track a single current background
 * source, and PlaySFX plays effect sources by index. ChangeBGM runs a coroutine that fades an
 * item-level mixer parameter down, swaps the track and fades it back up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
public class AudioManager : Singleton<AudioManager>
{
    static public string BGMVolumeName = "BGM_VOLUME";
    static public string SFXVolumeName = "SFX_VOLUME";
    public MixLevels mixer;
    public GameObject BGM_Root;
    public GameObject SFX_Root;

    public AudioMixerSnapshot[] audioSnapShots;

    public List<AudioSource> BGM_Source;
    public List<AudioSource> SFX_Source;

    
    /// <summary>
    /// Starts at BGM.MAX, so a first PlayBGM call with any other value skips the early return that
    /// reads CurrentPlayingBGM.
    /// </summary>
    private BGM lastPlayingBGM = BGM.MAX;

    private AudioSource CurrentPlayingBGM;
	protected override void Start () {
        base.Start();

        // Levels are applied before the OnLevelChange subscription at the end of Start, so
        // restoring them does not write the same values straight back to PlayerPrefs; 0f is used
        // when nothing is saved.
        mixer.SetBGMLevel(PlayerPrefs.GetFloat(BGMVolumeName, 0f));
        mixer.SetSFXLevel(PlayerPrefs.GetFloat(SFXVolumeName, 0f));

        // The lists keep only children that carry an AudioSource, in child order, so each such
        // child's position must match its BGM or SFX enum value.
        for (int i = 0; i < BGM_Root.transform.childCount; i++)
        {
            AudioSource child = BGM_Root.transform.GetChild(i).GetComponent<AudioSource>();
            if (child != null)
                BGM_Source.Add(child);
        }

        for (int i = 0; i < SFX_Root.transform.childCount; i++)
        {
            AudioSource child = SFX_Root.transform.GetChild(i).GetComponent<AudioSource>();
            if (child != null)
                SFX_Source.Add(child);
        }

        mixer.OnLevelChange += SaveVolumeValues;
    }

    public void PlayBGM(BGM type, bool IsRestart = false, bool IsLoop = true)
    {
        // The same track without IsRestart is left alone while it plays; if it has stopped, the
        // call falls through and starts it again.
        if (lastPlayingBGM == type && !IsRestart)
        {
            if (CurrentPlayingBGM.isPlaying == true)
            {
                return;
            }
        }

        if(CurrentPlayingBGM != null)
        {
            if (CurrentPlayingBGM.isPlaying == true)
                CurrentPlayingBGM.Stop();
        }

        CurrentPlayingBGM = BGM_Source[(int)type];
        CurrentPlayingBGM.Play();

        // loop is set after Play, so IsLoop false makes the track play once.
        CurrentPlayingBGM.loop = IsLoop;

        lastPlayingBGM = type;
    }

    public void StopBGM()
    {
        if (CurrentPlayingBGM != null)
        {
            if (CurrentPlayingBGM.isPlaying == true)
                CurrentPlayingBGM.Stop();
        }
    }

    public void PlaySFX(SFX type, float pitch = 1f)
    {
        if (SFX_Source[(int)type] != null)
        {
            SFX_Source[(int)type].pitch = pitch;
            SFX_Source[(int)type].Play();
        }

    }

    /// <summary>
    /// Reports the last requested track, not whether it is audible, so it stays true after StopBGM.
    /// </summary>
    public bool IsCurrentPlayingBGM(BGM type)
    {
        return lastPlayingBGM == type;
    }

    public void UseSnapShot(int index, float transitionTime)
    {
        audioSnapShots[index].TransitionTo(transitionTime);
    }

    public void UseSnapShot(AudioSnapShots snapshot, float transitionTime = 0)
    {
        audioSnapShots[(int)snapshot].TransitionTo(transitionTime);
    }

    public void SaveVolumeValues(string target, float level)
    {
        if (target == MixLevels.paramBGM)
        {
            PlayerPrefs.SetFloat(BGMVolumeName, level);
        }
        else if (target == MixLevels.paramSFX)
        {
            PlayerPrefs.SetFloat(SFXVolumeName, level);
        }
    }


    // 미니게임 BGM 부분.
    public void ChangeBGM(BGM toBGM, float fromTime, float ToTime)
    {
        StartCoroutine(ieChangeBGM(toBGM, fromTime, ToTime));
    }

    IEnumerator ieChangeBGM(BGM toBGM, float fromTime, float ToTime)
    {
        float timeDelta = 0f;
        while(timeDelta <= fromTime)
        {
            // Example with fromTime 2: at timeDelta 1 the parameter is -10, and it nears -20 as
            // the fade ends; the fade-in below runs the reverse, from -20 up toward 0.
            mixer.SetBgmItemVolume((timeDelta / fromTime) * -20f);
            timeDelta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        StopBGM();
        PlayBGM(toBGM);
        
        timeDelta = 0f;
        while(timeDelta <= ToTime)
        {
            mixer.SetBgmItemVolume((timeDelta / ToTime) * 20f - 20f);
            timeDelta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The loop's last write lands just below 0, so this pins the parameter at exactly 0.
        mixer.SetBgmItemVolume(0);
    }

    IEnumerator BGMDecrease(float time, float toVolume)
    {
        float timeDelta = 0f;
        while(timeDelta <= time)
        {
            mixer.SetBgmItemVolume((timeDelta / time) * -20f);
            timeDelta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }
}
