/*
 * Wraps three exposed AudioMixer parameters by name. The SFX and BGM setters also raise
 * OnLevelChange with the parameter name and value, while SetBgmItemVolume does not, so
 * AudioManager never saves its fades.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MixLevels : MonoBehaviour {
    public static string paramSFX = "sfxVolume";
    public static string paramBGM = "bgmVolume";
    public static string paramBGMItem = "bgmItemVolume";
    public AudioMixer masterMixer;

    public event System.Action<string, float> OnLevelChange;

    public void SetBgmItemVolume(float level)
    {
        masterMixer.SetFloat(paramBGMItem, level);
    }

    public void SetSFXLevel(float level)
    {
        masterMixer.SetFloat(paramSFX, level);
        if (OnLevelChange != null)
        {
            OnLevelChange(paramSFX, level);
        }
    }

    public void SetBGMLevel(float level)
    {
        masterMixer.SetFloat(paramBGM, level);
        if (OnLevelChange != null)
        {
            OnLevelChange(paramBGM, level);
        }
    }
    public float GetSFXLevel()
    {
        float level = 0f;
        // If the mixer lacks the parameter, GetFloat returns false and this returns 0.
        masterMixer.GetFloat(paramSFX,out level);
        return level;
    }

    public float GetBGMLevel()
    {
        float level = 0f;
        masterMixer.GetFloat(paramBGM,out level);
        return level;
    }
}
