/*
 * A reward row that adds RewardAmount gems, either directly or after a rewarded ad, and then locks
 * itself for CoolTimeMinute minutes. It unlocks once the HugPowerLevel upgrade reaches
 * UnlockLevel, and it rechecks this on DataController's upgrade event while still locked. The
 * remaining seconds are saved in PlayerPrefs under coolTimeName plus the GameObject's name, so a
 * countdown in progress resumes in Awake. Update advances the countdown only while the row is
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

public class GiftListItem : MonoBehaviour
{
    public Text TitleText;
    public Text LockedText;
    public Text RewardGetText;
    public Image LockImage;
    public Button RewardButton;

    public TranslateTextData TitleString;
    public TranslateTextData LockedString;
    public TranslateTextData GetGiftString;

    public int CoolTimeMinute;
    public int UnlockLevel;
    public int RewardAmount;

    public int CoolTimeLeftSecond;
    public bool IsUnlocked = false;
    public bool IsOnCoolTime = false;
    public bool IsGiftByAd = false;

    /// <summary>
    /// Key prefix that the GameObject name completes, so rows with the same name share one saved
    /// cooldown.
    /// </summary>
    public static string coolTimeName = "CoolTimeSec_";

    private float timeDelta = 0;

    StringBuilder sb = new StringBuilder();

    void Awake()
    {
        // A saved value above zero resumes the countdown from that point instead of restarting it.
        CoolTimeLeftSecond = PlayerPrefs.GetInt(coolTimeName + gameObject.name, 0);
        TitleString.SetUp(TitleString.StringID, new string[] { RewardAmount.ToString() });
        LockedString.SetUp(LockedString.StringID, new string[] { UnlockLevel.ToString() });

        TitleText.text = TextDataManager.Instance.GetText(TitleString);
        LockedText.text = TextDataManager.Instance.GetText(LockedString);
        RewardGetText.text = TextDataManager.Instance.GetText(GetGiftString);

        IsUnlocked = CheckUnlockLevel();
        if (CoolTimeLeftSecond > 0)
        {
            StartCoolTime(false);
        }

        DataController.Instance.OnUpgradeEvent += OnUpgradeEvent;

        UpdateUI();
    }

    void OnUpgradeEvent(UpgradeItemNames eventType)
    {
        // Only a still-locked row reacts, and only to HugPowerLevel changes; once unlocked it
        // ignores later events.
        if (!IsUnlocked)
        if(eventType == UpgradeItemNames.HugPowerLevel)
        {
                UpdateUI();
        }
    }

    void OnDestroy()
    {
        if (DataController.Instance)
        {
            DataController.Instance.OnUpgradeEvent -= OnUpgradeEvent;
        }
    }


    public void OnClick()
    {
        // Disabled at once so repeated taps cannot claim twice while an ad is showing; ADResult or
        // the end of the cooldown enables it again.
        RewardButton.interactable = false;
        if (IsGiftByAd)
        {
            // If ads are not ready, this counts as an ad failure, which restores the button.
            if (UnityADSManager.Instance && UnityADSManager.Instance.IsInitialized)
            {
                UnityADSManager.Instance.ShowAD(ADResult);
                
            }
            else
                ADResult(false);
        }
        else
        {
            GetProduct();
            StartCoolTime(true);
        }
    }

    void ADResult(bool IsSuccess)
    {
        if (IsSuccess)
        {
            GetProduct();
            StartCoolTime(true);
        }
        else
        {
            // After a failed ad the button comes back only if no cooldown is running.
            if (!IsOnCoolTime)
            {
                RewardButton.interactable = true;
            }
            GameUI.Instance.ShowToast(TextDataManager.Instance.GetText("UI_AD_REQUEST_FAIL"), 3.0f);
        }
    }

    void StartCoolTime(bool IsNew = true)
    {
        if (IsNew)
        {
            CoolTimeLeftSecond = CoolTimeMinute * 60;
            PlayerPrefs.SetInt(coolTimeName + gameObject.name, CoolTimeLeftSecond);
        }

        IsOnCoolTime = true;
        RewardButton.interactable = false;
        timeDelta = 0;

        sb.Length = 0;
        // Uses only the Minutes and Seconds parts of the TimeSpan, so hours drop out: 1800 s shows
        // "30:00", while 3725 s (1 h 2 min 5 s) shows "02:05".
        sb.Append(TimeSpan.FromSeconds(CoolTimeLeftSecond).Minutes.ToString("D2"));
        sb.Append(":");
        sb.Append(TimeSpan.FromSeconds(CoolTimeLeftSecond).Seconds.ToString("D2"));
        RewardGetText.text = sb.ToString();
        PlayerPrefs.SetInt(coolTimeName + gameObject.name, CoolTimeLeftSecond);
    }

    void GetProduct()
    {
        DataController.Instance.Gem += RewardAmount;
        AudioManager.Instance.PlaySFX(SFX.GetGem, 1.0f);
    }

    void Update()
    {
        if (IsUnlocked)
        {
            CheckCoolTime();
        }
    }

    void UpdateUI()
    {
        IsUnlocked = CheckUnlockLevel();
        LockImage.gameObject.SetActive(!IsUnlocked);
        LockedText.gameObject.SetActive(!IsUnlocked);
        RewardGetText.gameObject.SetActive(IsUnlocked);
        // Interactable only when the row is unlocked and not cooling down.
        RewardButton.interactable = !IsOnCoolTime && IsUnlocked;
    }

    void CheckCoolTime()
    {
        if (CoolTimeLeftSecond > 0 && IsOnCoolTime)
        {
            timeDelta += Time.deltaTime;
            // Each full second of accumulated frame time removes one second, and the accumulator
            // resets to 0, so any fraction past 1.0 is discarded.
            if (timeDelta >= 1.0f)
            {
                CoolTimeLeftSecond--;
                timeDelta = 0;

                sb.Length = 0;
                sb.Append(TimeSpan.FromSeconds(CoolTimeLeftSecond).Minutes.ToString("D2"));
                sb.Append(":");
                sb.Append(TimeSpan.FromSeconds(CoolTimeLeftSecond).Seconds.ToString("D2"));
                RewardGetText.text = sb.ToString();
                // Saved on every tick so that a restart resumes from about the same point.
                PlayerPrefs.SetInt(coolTimeName + gameObject.name, CoolTimeLeftSecond);
            }
        }

        // On reaching zero the row returns to its claimable state and saves 0, so the next Awake
        // does not resume a countdown.
        if (CoolTimeLeftSecond <= 0 && IsOnCoolTime)
        {
            timeDelta = 0;
            CoolTimeLeftSecond = 0;
            IsOnCoolTime = false;
            RewardButton.interactable = true;
            RewardGetText.text = TextDataManager.Instance.GetText(GetGiftString);
            PlayerPrefs.SetInt(coolTimeName + gameObject.name, CoolTimeLeftSecond);
        }
    }

    bool CheckUnlockLevel()
    {
        return DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel) >= UnlockLevel;
    }
}
