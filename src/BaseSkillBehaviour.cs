/*
 * Runs a timed skill. Start reads the skill's level, duration and per-level cooldown, restores any
 * unexpired duration saved in PlayerPrefs, and subscribes to the button's start event and to
 * upgrade events. While the skill is active, Update counts the remaining time down, refreshes the
 * button display and saves the remainder about every 0.9 seconds. When time runs out it ends the
 * skill: the button's cooldown starts, the subclass hook runs and OnEndSkill is raised. Subclasses
 * add their effects by overriding OnSkillStarted and OnSkillEnded, and every subclass shown calls
 * the base Start and Update first.
 */
using System;
using UnityEngine;

public class BaseSkillBehaviour : MonoBehaviour {

    /// <summary>
    /// This is the prefix of the PlayerPrefs key. The full key appends the skillType name, so each
    /// skill type saves its own remaining time.
    /// </summary>
    public static string SkillDurationTimeLeftName = "SkillDurationTimeLeft_";
    public SkillButton skillButton;
    public SkillData skillData;
    public UpgradeItemNames skillType = UpgradeItemNames.Skill_TabHug;
    public float SkillDuration = 300f;
    protected bool SkillActivated;

    protected int Level;

    protected float timeDelta = 0f;
    public float SkillDurationTimeLeft;

    public bool IsSkillActivated {
        get { return SkillActivated; }
    }

    public event Action OnEndSkill;

    protected virtual void Start() {
        skillData = SkillDataManager.Instance.GetSkillData(skillType);
        Level = DataController.Instance.GetUpgradeLevel(skillType);
        // The duration comes from the skill's upgrade power and overwrites the inspector default
        // of 300.
        SkillDuration = (float)DataController.Instance.GetUpgradeItemPower(skillType, 0, 0, -1);
        SkillDurationTimeLeft = PlayerPrefs.GetFloat(BaseSkillBehaviour.SkillDurationTimeLeftName + skillType.ToString(), 0f);

        skillButton.OnStartSkill += SkillStart;

        // Level is 1-based and rows are indexed by Level - 1, so level 1 uses data[0]. At level 0
        // the skill is locked and the button is not set up.
        if (Level > 0) {
            skillButton.SetUp(skillType, skillData.data[Level - 1].CoolTime);
        }

        // Passing false keeps the restored remainder instead of resetting it to the full duration.
        // Skill_Refill is excluded, so a saved remainder does not make it clear the other skills'
        // cooldowns again on load.
        if (SkillDurationTimeLeft > 0f && skillType != UpgradeItemNames.Skill_Refill) {
            // 스킬이 남은 시간이 있으면 스킬발동
            SkillStart(false);
        }

        // OnDestroy removes this handler, and it first checks that the DataController instance
        // still exists during teardown.
        DataController.Instance.OnUpgradeEvent += OnUpdateUpgrade;
    }

    void OnDestroy() {
        if (DataController.Instance) {
            DataController.Instance.OnUpgradeEvent -= OnUpdateUpgrade;
        }
    }
    public bool IsInCoolTime() {
        return (skillButton.coolTimeRemain > 0f ? true : false);
    }

    /// <summary>
    /// This also refreshes Level as a side effect, so callers such as SkillRefill see the current
    /// unlock state.
    /// </summary>
    public bool IsLocked() {
        Level = DataController.Instance.GetUpgradeLevel(skillType);
        return (Level == 0 ? true : false);
    }

    /// <summary>
    /// Ends the active duration at once, saves zero, and then runs SkillEnd even if the skill was
    /// not active. SkillEnd starts the button's cooldown, and the button's CoolTimeToZero then
    /// clears it. Calling CoolTimeToZero before SkillEnd would leave the cooldown that SkillEnd
    /// starts in place.
    /// </summary>
    public void CoolTimeToZero() {
        if (!IsLocked()) {
            SkillActivated = false;

            SkillDurationTimeLeft = 0f;
            PlayerPrefs.SetFloat(BaseSkillBehaviour.SkillDurationTimeLeftName + skillType.ToString(), SkillDurationTimeLeft);
            skillButton.ShowSkillDuration(SkillDurationTimeLeft, SkillDuration);

            SkillEnd();
            skillButton.CoolTimeToZero();
        }
    }

    /// <summary>
    /// Refreshes the level, duration and button cooldown when this skill is upgraded. skillData
    /// itself is not reloaded.
    /// </summary>
    void OnUpdateUpgrade(UpgradeItemNames type) {
        if (type == skillType) {
            Level = DataController.Instance.GetUpgradeLevel(skillType);
            SkillDuration = (float)DataController.Instance.GetUpgradeItemPower(skillType, 0, 0, -1);

            if (Level > 0) {
                skillButton.SetUp(skillType, skillData.data[Level - 1].CoolTime);
            }
        }
    }

    protected virtual void Update() {
        if (SkillActivated) {
            SkillDurationTimeLeft -= Time.deltaTime;
            // timeDelta only throttles the display refresh and the save. The countdown uses
            // SkillDurationTimeLeft.
            timeDelta += Time.deltaTime;

            if (SkillDurationTimeLeft <= 0f) {
                SkillActivated = false;

                SkillDurationTimeLeft = 0f;
                PlayerPrefs.SetFloat(BaseSkillBehaviour.SkillDurationTimeLeftName + skillType.ToString(), SkillDurationTimeLeft);
                skillButton.ShowSkillDuration(SkillDurationTimeLeft, SkillDuration);
                SkillEnd();
            } else if (timeDelta >= 0.9f) {
                timeDelta = 0f;
                skillButton.ShowSkillDuration(SkillDurationTimeLeft, SkillDuration);
                PlayerPrefs.SetFloat(BaseSkillBehaviour.SkillDurationTimeLeftName + skillType.ToString(), SkillDurationTimeLeft);

            }
        }
    }

    /// <summary>
    /// Does nothing while the skill is already active, so a second press does not restart the
    /// duration. Start passes false to resume a saved remainder.
    /// </summary>
    public void SkillStart(bool isNew = true) {
        if (!SkillActivated) {
            SkillActivated = true;
            timeDelta = 0f;
            if (isNew) {
                SkillDurationTimeLeft = SkillDuration;
            }
            skillButton.ShowSkillDuration(SkillDurationTimeLeft, SkillDuration);
            PlayerPrefs.SetFloat(BaseSkillBehaviour.SkillDurationTimeLeftName + skillType.ToString(), SkillDurationTimeLeft);

            OnSkillStarted();
        }
    }

    public virtual void OnSkillStarted() {
    }

    /// <summary>
    /// Does not check SkillActivated. OnEndSkill is raised after the subclass hook, and SkillRefill
    /// listens to it to recheck its button.
    /// </summary>
    public void SkillEnd() {
        SkillActivated = false;
        skillButton.StartCoolTime();
        OnSkillEnded();
        if (OnEndSkill != null) {
            OnEndSkill();
        }
    }

    public virtual void OnSkillEnded() {
    }

}
