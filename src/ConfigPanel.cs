/*
 * Drives the settings panel: audio switches, narration, per-creature visibility toggles and
 * language choice. Start reads the mixer levels and DataController to set the switches. OnEnable
 * marks the active language each time the panel opens. Visibility flags live in PlayerPrefs under
 * DataController.HeartMonVisibleSettingName plus an index, and a toggle rewrites one key and then
 * reloads them all, which raises OnHeartMonVisibleChange. A language change takes two steps:
 * SelectKorean or SelectEnglish records the choice and opens ConfirmDialog, and only ApplyChange
 * commits it by reloading the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

using UnityEngine.SceneManagement;

public class ConfigPanel : MonoBehaviour
{
    public GameObject ConfirmDialog;

    public event System.Action OnHeartMonVisibleChange;

    public SwitchButton SwitchBGM;
    public SwitchButton SwitchSFX;
    public SwitchButton NarrationButton;

    /// <summary>
    /// Mixer level treated as muted; a switch reads as on when the current level differs from this
    /// value exactly, and turning a switch on sets the level to 0.
    /// </summary>
    public float muteLevelValue = -80f;

    public Sprite[] HeartMonVisibles;
    public Sprite[] HeartMonInvisibles;
    public Image[] HeartMonFilters;
    public Image NoHeartMonProductionIcon;

    SystemLanguage selectedLanguage;
    public Button KRButton;
    public Button ENButton;
    public Color SelectedButtonColor;

    public Color SelectedTextColor;
    public Color ButtonTextColor;

    void Start()
    {
        SwitchBGM.StateChange(!(AudioManager.Instance.mixer.GetBGMLevel() == muteLevelValue));
        SwitchSFX.StateChange(!(AudioManager.Instance.mixer.GetSFXLevel() == muteLevelValue));
        NarrationButton.StateChange(DataController.Instance.UseNarration);
        LoadHeartMonVisibleSetting();
    }

    private void OnEnable()
    {
        UpdateLanguageSelect();
    }


    public void OnBGMChange(bool isOn)
    {
        AudioManager.Instance.mixer.SetBGMLevel((isOn) ? 0 : muteLevelValue);
    }

    public void OnSFXChange(bool isOn)
    {
        AudioManager.Instance.mixer.SetSFXLevel((isOn) ? 0 : muteLevelValue);
    }

    public void UpdateLanguageSelect()
    {
        // The disabled button marks the current language: a stored "KR" or "EN" wins, otherwise
        // the device language decides, with Korean giving KR and anything else EN.
        string currentLanguage = PlayerPrefs.GetString("LANGUAGE", string.Empty);

        KRButton.interactable = true;
        ENButton.interactable = true;

        if (currentLanguage == "KR")
        {
            KRButton.interactable = false;
        }else if (currentLanguage == "EN")
        {
            ENButton.interactable = false;
        }else if (Application.systemLanguage == SystemLanguage.Korean)
        {
            KRButton.interactable = false;
        } else
        {
            ENButton.interactable = false;
        }
    }

    public void ChangeNarrationSetting(bool use)
    {
        DataController.Instance.UseNarration = use;
        DataController.Instance.SaveConfig();
    }

    public void SelectKorean()
    {
        selectedLanguage = SystemLanguage.Korean;
        ShowConfirmChangeLanguage();
    }

    public void LoadHeartMonVisibleSetting()
    {
        int heartMonCount = 0;
        for (int i=0; i<HeartMonFilters.Length; i++)
        {
            bool visible = false;
            // A missing key defaults to 1, so every entry starts visible, and writing the value
            // back stores that default for keys never set before. HeartMonVisibles and
            // HeartMonInvisibles need at least as many entries as HeartMonFilters.
            if (PlayerPrefs.GetInt(DataController.HeartMonVisibleSettingName + i, 1) == 1)
            {
                HeartMonFilters[i].sprite = HeartMonVisibles[i];
                heartMonCount++;
                visible = true;
            } else
            {
                HeartMonFilters[i].sprite = HeartMonInvisibles[i];
                visible = false;
            }

            PlayerPrefs.SetInt(DataController.HeartMonVisibleSettingName + i, (visible) ? 1 : 0);
        }

        // The placeholder icon shows only when every entry is hidden, or when there are no filters
        // at all.
        if (heartMonCount == 0)
            NoHeartMonProductionIcon.gameObject.SetActive(true);
        else
            NoHeartMonProductionIcon.gameObject.SetActive(false);

        if (OnHeartMonVisibleChange != null)
        {
            OnHeartMonVisibleChange();
        }
    }

    public void ChangeHeartMonVisibleSetting(int id)
    {
        // id indexes HeartMonFilters and is also the PlayerPrefs key suffix; the stored flag flips
        // between 1 and 0.
        if (HeartMonFilters[id] != null)
        {
            if (PlayerPrefs.GetInt(DataController.HeartMonVisibleSettingName + id, 1) == 1)
            {
                PlayerPrefs.SetInt(DataController.HeartMonVisibleSettingName + id, 0);
            } else
            {
                PlayerPrefs.SetInt(DataController.HeartMonVisibleSettingName + id, 1);
            }
        }
        LoadHeartMonVisibleSetting();
    }

    public void SelectEnglish()
    {
        selectedLanguage = SystemLanguage.English;
        ShowConfirmChangeLanguage();
    }

    public void ChangeLanguage(SystemLanguage lang)
    {
        TextDataManager.Instance.ChangeLanguage(lang);
        EmotionTextDataManager.Instance.ChangeLanguage(lang);

        // Any language other than Korean or English stores an empty string, so
        // UpdateLanguageSelect falls back to the device language.
        if (lang == SystemLanguage.Korean)
            PlayerPrefs.SetString("LANGUAGE", "KR");
        else if (lang == SystemLanguage.English)
            PlayerPrefs.SetString("LANGUAGE", "EN");
        else
            PlayerPrefs.SetString("LANGUAGE", string.Empty);

        // Clears every handler on OnUpgradeEvent before the scene reloads, so the reloaded scene's
        // list items subscribe from scratch.
        DataController.Instance.OnUpgradeEvent = null;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    
    public void ShowConfirmChangeLanguage()
    {
        ConfirmDialog.gameObject.SetActive(true);
    }

    public void ApplyChange()
    {
        ChangeLanguage(selectedLanguage);
    }

    public void CancelChange()
    {
        ConfirmDialog.gameObject.SetActive(false);
    }
}
