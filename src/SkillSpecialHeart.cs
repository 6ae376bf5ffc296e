/*
 * Plays a particle effect on start. When the duration ends, it adds one lump of HP to
 * HealingPower, equal to the hug power times the level's second parameter.
 */
using UnityEngine;

/// 심장 파워의 X배 로 포션 사용, 쿨타임 Y초
public class SkillSpecialHeart : BaseSkillBehaviour
{
    public ParticleSystem SpecialHeartSkillEffect;

    protected override void Start() {
        base.Start();
    }

    public override void OnSkillStarted() {
        base.OnSkillStarted();

        SpecialHeartSkillEffect.Play();

        AudioManager.Instance.PlaySFX(SFX.UseSkill);
    }

    public override void OnSkillEnded() {
        base.OnSkillEnded();
        if (Level > 0)
        {
            // For example, a power of 200 with Parameters[1] = 5 adds 1000. This also runs when
            // CoolTimeToZero ends the skill early.
            double hp = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel) * skillData.data[Level - 1].Parameters[1];
            DataController.Instance.HealingPower += hp;
        }
    }

}
