/*
 * Shows a skill's lock state and cooldown on a button, and raises OnStartSkill(true) when the
 * skill is unlocked and ready, optionally after a successful ad. SetUp reads the skill level from
 * DataController and the remaining cooldown from PlayerPrefs. It then restarts a looping coroutine
 * that counts the cooldown down, saves it about once a second and raises OnCoolTimeEnd at zero.
 * StartCoolTime only sets the remaining time, and the running loop picks it up on its next pass.
 * ShowSkillDuration reuses the same image as a vertical bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour {
    public Image CoolTimeImage;
    public Image LockedImage;
    public Text CoolTimeRemainText;
    UpgradeItemNames skillType = UpgradeItemNames.Skill_TabHug;
    public float CoolTimeSecond = 300;
    public float coolTimeRemain = 0;
    public bool NeedAD = false;

    int skillLevel = 0;
    /// <summary>
    /// The handle lets SetUp and CoolTimeToZero stop the previous loop before starting another, so
    /// two loops never decrement the same cooldown.
    /// </summary>
    IEnumerator coolTimeCoroutine = null;

    public static string SkillCoolTimeName = "SkillCoolTime_";
    StringBuilder sb = new StringBuilder();

    public event Action<bool> OnStartSkill;
    public event Action OnCoolTimeEnd;

    void Start() {
        
    }

    public void SetUp(UpgradeItemNames _skillType, float CoolTime) {
        skillType = _skillType;
        CoolTimeSecond = CoolTime;
        // The remaining time shrinks only by Time.deltaTime while the loop runs, so time spent
        // away from the game is not subtracted.
        coolTimeRemain = PlayerPrefs.GetFloat(SkillCoolTimeName + skillType.ToString(), 0);
        skillLevel = DataController.Instance.GetUpgradeLevel(skillType);

        // A locked skill shows a full overlay regardless of any saved cooldown.
        if(skillLevel < 1) {
            LockedImage.gameObject.SetActive(true);
            CoolTimeImage.fillAmount = 1f;
        } else {
            LockedImage.gameObject.SetActive(false);
            CoolTimeImage.fillAmount = coolTimeRemain / CoolTimeSecond;
        }

        if (coolTimeCoroutine != null) StopCoroutine(coolTimeCoroutine);
        coolTimeCoroutine = ieCoolTime();
        StartCoroutine(coolTimeCoroutine);
    }

    IEnumerator ieCoolTime() {
        // 쿨타임 프로세스
        float timeDelta = 0;
        while (true) {
            if (coolTimeRemain > 0) {
                timeDelta = 0;
                CoolTimeRemainText.gameObject.SetActive(true);
                CoolTimeRemainText.color = Color.white;
                // Switches the image back to a radial fill from the top, undoing any vertical
                // setup left by ShowSkillDuration.
                CoolTimeImage.fillMethod = Image.FillMethod.Radial360;
                CoolTimeImage.fillOrigin = (int)Image.Origin360.Top;
                while (coolTimeRemain > 0) {
                    coolTimeRemain -= Time.deltaTime;
                    timeDelta += Time.deltaTime;
                    if (CoolTimeRemainText.color != Color.white) CoolTimeRemainText.color = Color.white;
                    // Text and fill refresh only once a full second has accumulated, so the
                    // display can lag by up to a second. Example: 125.4 seconds remaining shows
                    // "02:05".
                    if (timeDelta >= 1) {
                        PlayerPrefs.SetFloat(SkillCoolTimeName + skillType.ToString(), coolTimeRemain);
                        timeDelta = 0;
                        sb.Length = 0;
                        sb.Append(TimeSpan.FromSeconds(coolTimeRemain).Minutes.ToString("D2"));
                        sb.Append(":");
                        sb.Append(TimeSpan.FromSeconds(coolTimeRemain).Seconds.ToString("D2"));
                        CoolTimeRemainText.text = sb.ToString();
                        CoolTimeImage.fillAmount = coolTimeRemain / CoolTimeSecond;
                    }
                    yield return new WaitForEndOfFrame();
                }
                // Clears the saved value at the end, so a later SetUp does not resume a finished
                // cooldown.
                CoolTimeRemainText.gameObject.SetActive(false);
                CoolTimeImage.fillAmount = 0;
                coolTimeRemain = 0;
                PlayerPrefs.SetFloat(SkillCoolTimeName + skillType.ToString(), 0);
                if (OnCoolTimeEnd != null) OnCoolTimeEnd();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void CoolTimeToZero() {
        CoolTimeRemainText.gameObject.SetActive(false);
        CoolTimeImage.fillAmount = 0;
        coolTimeRemain = 0;
        PlayerPrefs.SetFloat(SkillCoolTimeName + skillType.ToString(), 0);

        if (coolTimeCoroutine != null) StopCoroutine(coolTimeCoroutine);
        coolTimeCoroutine = ieCoolTime();
        StartCoroutine(coolTimeCoroutine);
    }

    public void ShowSkillDuration(float seconds, float total) {
        CoolTimeImage.fillMethod = Image.FillMethod.Vertical;
        CoolTimeImage.fillOrigin = (int)Image.OriginVertical.Bottom;
        // Example: 3 of 10 gives a fill of 0.7.
        CoolTimeImage.fillAmount = 1 - seconds / total;
    }

    public void OnButtonClick() {
        // Clicks are ignored during cooldown and while the skill is locked.
        if (coolTimeRemain > 0) return;
        if (skillLevel < 1) {
            return;
        }
        if (NeedAD) {
            // When ads are missing or not initialized, the click does nothing and shows no
            // message.
            if (UnityADSManager.Instance && UnityADSManager.Instance.IsInitialized) {
                UnityADSManager.Instance.ShowAD(OnADEnd);
            }
        } else {
            if (OnStartSkill != null) OnStartSkill(true);
        }
    }

    private void OnADEnd(bool IsSuccess) {
        if (IsSuccess) {
            if (OnStartSkill != null) OnStartSkill(true);
        } else {
            GameUI.Instance.ShowToast(TextDataManager.Instance.GetText("UI_AD_REQUEST_FAIL"), 3.0f);
        }
    }

    public void StartCoolTime() {
        // The running coroutine is not touched; it notices the new value on its next outer pass.
        coolTimeRemain = CoolTimeSecond;
        PlayerPrefs.SetFloat(SkillCoolTimeName + skillType.ToString(), coolTimeRemain);
    }
}
