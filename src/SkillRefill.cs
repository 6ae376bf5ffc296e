/*
 * A skill that clears the cooldown of each target skill when activated. Its button is interactable
 * only when Refill itself is not cooling down and at least one unlocked target is in cooldown.
 * This check runs at start, whenever a target skill ends (which is when that target's cooldown
 * begins), and when Refill's own cooldown ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillRefill : BaseSkillBehaviour {
    public BaseSkillBehaviour[] TargetSkills;

    bool CanUse;

    protected override void Start() {
        base.Start();
        foreach(BaseSkillBehaviour skill in TargetSkills) {
            skill.OnEndSkill += SkillFinished;
        }
        skillButton.OnCoolTimeEnd += SkillFinished;

        CheckCanRefill();
    }

    void SkillFinished() {
        CheckCanRefill();
    }
    public bool CheckCanRefill() {

        // This early return leaves CanUse unchanged.
        if (IsInCoolTime()) {   
            GetComponent<Button>().interactable = false;
            return false;
        }

        CanUse = false;

        foreach(BaseSkillBehaviour skill in TargetSkills) {
            // IsLocked also refreshes the target's Level.
            if(!skill.IsLocked()) {
                if (skill.IsInCoolTime()) {
                    CanUse = true;
                    break;
                }
            }
        }

        GetComponent<Button>().interactable = CanUse;

        return CanUse;
    }

    public override void OnSkillStarted() {
        base.OnSkillStarted();

        foreach(BaseSkillBehaviour skill in TargetSkills) {
            // CoolTimeToZero skips locked targets. For unlocked ones it also ends any active
            // duration, which raises that target's OnEndSkill and rechecks this button.
            skill.CoolTimeToZero();
        }
    }
    public override void OnSkillEnded() {
        base.OnSkillEnded();
    }
}
