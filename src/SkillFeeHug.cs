/*
 * A skill that turns on the player's automatic hugging and plays the skill sound, and turns
 * auto-hug off when it ends. Each time, the player is found by the object name "Player".
 */
using UnityEngine;

/// 스킬 : 지속시간에 따른 자동 터치
public class SkillFeeHug : BaseSkillBehaviour {

    protected override void Start() {
        base.Start();
    }

    public override void OnSkillStarted() {
        GameObject.Find("Player").GetComponent<PlayerController>().StartAutoHug();
        AudioManager.Instance.PlaySFX(SFX.UseSkill);
    }

    public override void OnSkillEnded() {
        GameObject.Find("Player").GetComponent<PlayerController>().EndAutoHug();
    }
}
