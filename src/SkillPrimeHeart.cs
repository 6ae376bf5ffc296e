/*
 * While active, this skill adds GenerateHP to HealingPower once a second and shows the amount in a
 * text that fades out. GenerateHP is the hug power times the current level's second parameter. It
 * is recomputed when the skill starts and whenever HugPowerLevel is upgraded. During the skill,
 * two sky sprites are made transparent and a particle effect plays, and both are restored when the
 * skill ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// 매초 마다 심장 파워만큼 즉시 HP획득
public class SkillPrimeHeart : BaseSkillBehaviour {
    public bool Generating = false;

    double CurrentHP = 0d;
    double GenerateHP = 0d;

    public ParticleSystem SnowflowerEffect;
    public SpriteRenderer[] PinkSky;
    public Text HPText;

    [Range(0.01f, 0.9f)]
    public float textFadeTime = 0.75f;

    /// <summary>
    /// This timer is separate from the base timeDelta and counts toward the next one-second grant.
    /// </summary>
    float timeDeltaSec = 0f;

    protected override void Start() {
        base.Start();
        DataController.Instance.OnUpgradeEvent += OnUpgradeEvent;
    }

    void OnUpgradeEvent(UpgradeItemNames type) {
        if (type == UpgradeItemNames.HugPowerLevel) {
            CalculateHP();
        }
    }

    void OnDestroy() {
        if (DataController.Instance) {
            DataController.Instance.OnUpgradeEvent -= OnUpgradeEvent;
        }
    }

    public override void OnSkillStarted() {
        base.OnSkillStarted();
        CalculateHP();
        SnowflowerEffect.Play();
        // Resetting the timer makes the first grant arrive about one second after start, not at
        // once.
        timeDeltaSec = 0f;

        PinkSky[0].color = new Color(1f, 1f, 1f, 0f);
        PinkSky[1].color = new Color(1f, 1f, 1f, 0f);

        AudioManager.Instance.PlaySFX(SFX.UseSkill);
    }

    public override void OnSkillEnded() {
        base.OnSkillEnded();
        // Stops a running fade and restores full alpha so the text does not stay invisible once
        // the skill is over.
        StopCoroutine("showHPText");
        HPText.color = new Color(HPText.color.r, HPText.color.g, HPText.color.b, 1f);
        SnowflowerEffect.Stop();
        PinkSky[0].color = new Color(1f, 1f, 1f, 1f);
        PinkSky[1].color = new Color(1f, 1f, 1f, 1f);
    }

    void CalculateHP() {
        if (Level > 0) {
            CurrentHP = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel);
            // For example, with Parameters[1] = 3 and a hug power of 500, the skill grants 1500 HP
            // each second.
            GenerateHP = skillData.data[Level-1].Parameters[1] * CurrentHP;
        }
        else
        {
            CurrentHP = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel);
            GenerateHP = 0f;
        }
    }

    protected override void Update() {
        base.Update();
        if (SkillActivated) {
            // The check runs before the increment, and any time past one second is dropped when
            // the timer resets to zero, so at low frame rates grants come slightly less often than
            // once a second.
            if (timeDeltaSec >= 1f) {
                DataController.Instance.HealingPower += GenerateHP;
                // Stopping the coroutine by name first keeps only one fade running, so each new
                // value restarts at full alpha.
                StopCoroutine("showHPText");
                StartCoroutine("showHPText", BigNumber.NumberFormat(GenerateHP));
                timeDeltaSec = 0f;
            }

            timeDeltaSec += Time.deltaTime;
        }
    }

    /// <summary>
    /// Alpha goes from 1 to 0 over textFadeTime. With 0.75, alpha is 0.5 at 0.375 seconds. The text
    /// object stays active after the loop ends.
    /// </summary>
    IEnumerator showHPText(string text) {
        float delta = 0f;
        HPText.gameObject.SetActive(true);
        HPText.text = text;
        while(delta <= textFadeTime) {
            HPText.color = new Color(HPText.color.r, HPText.color.g, HPText.color.b, 1f - (delta / textFadeTime));
            delta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

}
