/*
 * While active, each new touch that is not over a UI element adds a tenth of the hug power to
 * HealingPower. It also moves and plays a particle effect at the tap, spawns a pooled floating
 * "+amount" text and plays a tap sound. The screen locker is shown and started when the skill
 * starts, and hidden and ended when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// 지속시간 동안 Tab으로 심장파워만큼 HP획득
public class SkillTabHug : BaseSkillBehaviour {
    public ParticleSystem tabParticle;
    public GameObject TargetImage;
    public LayerMask RainbowLayerMask;

    public ScreenLocker TapHugScreenLocker;

    public GameObject TextPrefab;
    public Transform TapHealingTextPosition;

    protected override void Start() {
        base.Start();
    }

    public override void OnSkillStarted() {
        base.OnSkillStarted();

        AudioManager.Instance.PlaySFX(SFX.UseSkill);
        TapHugScreenLocker.gameObject.SetActive(true);
        TapHugScreenLocker.StartScreenLock();
    }

    public override void OnSkillEnded() {
        base.OnSkillEnded();
        TapHugScreenLocker.gameObject.SetActive(false);
        TapHugScreenLocker.EndScreenLock();
    }

    public void ReleasePoolingObject(GameObject obj) {
        ObjectPool.current.PoolObject(obj);
    }

    protected override void Update() {
        base.Update();
        if (SkillActivated) {
            for (int i = 0; i < Input.touchCount; i++) {
                if (Input.GetTouch(i).phase == TouchPhase.Began) {
                    // Touches over UI elements are skipped, so pressing a button does not also
                    // heal.
                    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId)) {
                        continue;
                    }
                    // This return leaves all of Update, so the remaining touches in this frame are
                    // ignored.
                    if (Camera.main == null) return;

                    // For example, a hug power of 1234 gives 123.4 per tap.
                    double heal = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel) / 10d;

                    Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
                    // The tap uses this object's screen depth, so ScreenToWorldPoint lands at that
                    // depth and not at the camera plane.
                    Vector3 tapScreenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z);
                    Vector3 tapWorldPos = Camera.main.ScreenToWorldPoint(tapScreenPos);

                    tabParticle.transform.position = new Vector3(tapWorldPos.x, tapWorldPos.y, 0f);
                   
                    tabParticle.Play();

                    if (DataController.Instance != null) {
                        DataController.Instance.HealingPower += heal;
                    }

                    // The text object comes from the pool and is parented without keeping its
                    // world position. ReleasePoolingObject is passed as the callback, and it
                    // returns the object to ObjectPool.current.
                    RaisingText moveText = ObjectPool.current.GetObject(TextPrefab).GetComponent<RaisingText>();
                    moveText.transform.SetParent(TapHealingTextPosition, false);
                    moveText.Play("+" + BigNumber.NumberFormat(heal), 20, TapHealingTextPosition.position, Direction.Top, 40f, ReleasePoolingObject);
                    AudioManager.Instance.PlaySFX(SFX.Tap);
                }
            }
        }
    }

}
