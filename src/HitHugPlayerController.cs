/*
 * Runs the hug minigame: each frame while IsPlaying, A or Space hugs from the left or right, and
 * HP drains by Fatigue per second. A hug tests HitTarget; success animates, scores, heals and
 * advances the block queue, while a wrong side or empty HP ends the game once and shows the result
 * panel after a delay. A hug counter saved in PlayerPrefs carries across games and, on reaching
 * FeverStart, turns 30 queued blocks special.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class HitHugPlayerController : MonoBehaviour {

    public bool IsPlaying;
    public static string SpecialComboRemain = "SpecialComboRemain";
    // HearMon이 품는 위치와 품어진 대상의 위치
    public Transform HugPosition;
    private SpriteRenderer HugHeartMonSR;
    // 플레이어 위치
    public Transform[] PlayerPosition;
    public HeartMonBlock HitTarget;
    // 플레이어 왼쪽/오른쪽
    public bool PlayerPositionIsLeft = true;
    // 레벨 업 할때 필요한 스코어
    public int LevelUpScore = 25;
    // 체력
    public float HP = 1;
    // 초당 체력 감소 수치
    public float Fatigue = 0.1f;
    // 레벨업시 피로도 증가
    public float FatigueGrow = 0.1f;
    public float MaxFatigue = 0.7f;
    // 포옹시 회복양
    public float HealPower = 0.3f;
    // 스프라이트
    public SpriteRenderer sr;
    public SpriteRenderer[] childSprites;
    //블록 메니저
    public BlockManager blockManager;
    public Animator anim;

    public Slider HPSlider;
    public Text BestRecordText;
    public Text CurrentScoreText;
    [HideInInspector]
    public int currentScore;
    [HideInInspector]
    public int bestScore;
    private float touchTime;
    public static string BestRecordName = "HugGameBestRecord";

    public Text FeverText;
    public int FeverStart = 400;
    public int SpecialComboRemainCount = 0;

    public double CurrentHugPower = 0;
    public Text TotalRewardText;
    public double RewardAmount;

    public ResultPanel gameOverPanel;
    public ParticleSystem[] OnHitParticle;


    // Use this for initialization
    void Start () {
        sr = GetComponent<SpriteRenderer>();
        HugHeartMonSR = HugPosition.GetComponent<SpriteRenderer>();
        currentScore = 0;

        // Both the best score and the fever counter come from PlayerPrefs, so fever progress
        // carries over from earlier games.
        bestScore = PlayerPrefs.GetInt(BestRecordName, 0);
        SpecialComboRemainCount = PlayerPrefs.GetInt(SpecialComboRemain, 0);

        // Without a DataController each hug is worth 1 reward.
        if (DataController.Instance)
        {
            CurrentHugPower = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel);

        }
        else
        {
            CurrentHugPower = 1;
        }

        RewardAmount = 0;
        TotalRewardText.text = "0";
        BestRecordText.text = bestScore.ToString();
        CurrentScoreText.text = string.Empty;
        IsPlaying = true;

        anim.speed = 1.5f;

        if (DataController.Instance)
            DataController.Instance.OnUpgradeEvent = null;
        
        AudioManager.Instance.PlayBGM(BGM.MiniGame);
        if (DataController.Instance)
            DataController.Instance.MiniGamePlay(1);
    }

    private void Update()
    {
        if (IsPlaying == false)
            return;

        if (Input.GetKeyDown(KeyCode.A))
        {
            Hug(true);
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            Hug(false);
        }

        // Example with Fatigue 0.1: a full HP of 1 lasts 10 seconds without hugs, and each hug's
        // HealPower of 0.3 buys 3 more seconds.
        HP -= Fatigue * Time.deltaTime;

        HPSlider.value = HP;

        if (HP <= 0)
        {
            this.OnGameOver();
        }
    }

    void OnGameOver()
    {
        // In one frame a failed hug and HP reaching 0 can both call this; the guard keeps the
        // second call from repeating the save, sounds and delayed panel.
        if(IsPlaying == false)
        {
            return;
        }

        PlayerPrefs.SetInt(BestRecordName, bestScore);
        IsPlaying = false;

        anim.speed = 0;

        AudioManager.Instance.StopBGM();
        AudioManager.Instance.PlaySFX(SFX.HugFail);

        iTween.ShakePosition(gameObject, Vector3.right * 0.2f, 0.3f);

        // Invoke finds ShowGameOver by its name, so renaming that method stops the panel from
        // appearing; it shows 1.5 s after the shake starts.
        Invoke("ShowGameOver", 1.5f);
    }

    void ShowGameOver()
    {
        gameOverPanel.gameObject.SetActive(true);
        gameOverPanel.OnGameOver(currentScore);
    }

    void Heal()
    {
        HP += HealPower;
        if (HP > 1)
            HP = 1;

        HPSlider.value = HP;
    }

    public void ChangePosition()
    {
        if (IsPlaying == false)
            return;

        anim.Play("Idle");
        PlayerPositionIsLeft = !PlayerPositionIsLeft;

        sr.flipX = !PlayerPositionIsLeft;

        transform.position = PlayerPosition[PlayerPositionIsLeft ? 0 : 1].position;
        Hug();
    }

    void AddScore()
    {
        if (IsPlaying == false)
            return;

        currentScore++;

        if(currentScore > bestScore)
        {
            bestScore = currentScore;
            BestRecordText.text = bestScore.ToString();
        }

        CurrentScoreText.text = currentScore.ToString() + "Combo!";
        // Every LevelUpScore combos (25, 50, 75 by default) the blocks level up and Fatigue rises
        // by FatigueGrow until capped at MaxFatigue; at 0.7, a full HP lasts about 1.4 s.
        if(currentScore % LevelUpScore == 0)
        {
            blockManager.UpgradeLevel();
            Fatigue += FatigueGrow;
            if(Fatigue >= MaxFatigue)
            {
                Fatigue = MaxFatigue;
            }
        }

        // Reward grows by CurrentHugPower per successful hug, whatever the level.
        RewardAmount += CurrentHugPower;
        TotalRewardText.text = BigNumber.NumberFormat(RewardAmount);
    }

    public void Hug(bool IsLeft)
    {
        if (IsPlaying == false)
            return;

        // Sets the side directly, unlike ChangePosition, which toggles it.
        PlayerPositionIsLeft = IsLeft;
        sr.flipX = !PlayerPositionIsLeft;

        transform.position = PlayerPosition[PlayerPositionIsLeft ? 0 : 1].position;
        Hug();
    }

    void DeleteHeartMon()
    {
        HugHeartMonSR.enabled = false;
    }

    public void Hug()
    {
        if (IsPlaying == false)
            return;

        if (HitTarget.CheckCanHug(PlayerPositionIsLeft))
        {
            // Cancelling first keeps a hide scheduled by an earlier hug from blanking this new
            // sprite before its own 0.5 s are up.
            CancelInvoke("DeleteHeartMon");


            // 애니메이션 실행
            anim.SetTrigger("Hug");

            HugHeartMonSR.enabled = true;
            // The sprite is copied before blockManager.Next below redraws the blocks.
            HugHeartMonSR.sprite = HitTarget.spriteRenderer.sprite;
            Invoke("DeleteHeartMon", 0.5f);


            if (PlayerPositionIsLeft)
            {
                sr.flipX = false;
                foreach (SpriteRenderer childsr in childSprites)
                {
                    childsr.flipX = false;
                    // Abs keeps x positive on the left side and negative on the right, so repeated
                    // hugs on one side leave children in place instead of mirroring them back and
                    // forth.
                    childsr.transform.localPosition = new Vector3(Mathf.Abs(childsr.transform.localPosition.x), childsr.transform.localPosition.y, childsr.transform.localPosition.z);
                }
                HugHeartMonSR.flipX = true;
                HugPosition.localPosition = new Vector3(Mathf.Abs(HugPosition.localPosition.x), HugPosition.localPosition.y, HugPosition.localPosition.z);
                OnHitParticle[0].Play();
            }
            else
            {
                sr.flipX = true;
                foreach (SpriteRenderer childsr in childSprites)
                {
                    childsr.flipX = true;
                    childsr.transform.localPosition = new Vector3(-Mathf.Abs(childsr.transform.localPosition.x), childsr.transform.localPosition.y, childsr.transform.localPosition.z);
                }
                HugHeartMonSR.flipX = false;
                HugPosition.localPosition = new Vector3(-Mathf.Abs(HugPosition.localPosition.x), HugPosition.localPosition.y, HugPosition.localPosition.z);
                OnHitParticle[1].Play();
            }

            // Counts successful hugs across games; at exactly FeverStart (400 by default) it
            // resets to 0 and the first 30 queued blocks, the current one included, become
            // special.
            SpecialComboRemainCount++;
            if (SpecialComboRemainCount == FeverStart)
            {
                AudioManager.Instance.PlaySFX(SFX.UseSkill);
                SpecialComboRemainCount = 0;
                blockManager.SetAllBlockToSpecial(30);
                FeverText.gameObject.SetActive(true);
                iTween.PunchScale(FeverText.gameObject, Vector3.one * 1.1f, 1f);
                Invoke("DisableFeverText", 2f);
            }
            // Saved on every success, so a game that is left early still keeps fever progress.
            PlayerPrefs.SetInt(SpecialComboRemain, SpecialComboRemainCount);

            AudioManager.Instance.PlaySFX(SFX.MiniGameHug);
            // These run after the hugged sprite is copied and before Next advances the queue to
            // the following block.
            AddScore();
            Heal();
            blockManager.Next();
        }
        else
        {
            // A miss still turns the player toward the chosen side before the game ends.
            if (PlayerPositionIsLeft)
            {
                sr.flipX = false;
                foreach (SpriteRenderer childsr in childSprites)
                {
                    childsr.flipX = false;
                    childsr.transform.localPosition = new Vector3(Mathf.Abs(childsr.transform.localPosition.x), childsr.transform.localPosition.y, childsr.transform.localPosition.z);
                }
            }
            else
            {
                sr.flipX = true;
                foreach (SpriteRenderer childsr in childSprites)
                {
                    childsr.flipX = true;
                    childsr.transform.localPosition = new Vector3(-Mathf.Abs(childsr.transform.localPosition.x), childsr.transform.localPosition.y, childsr.transform.localPosition.z);
                }
            }

            OnGameOver();
        }
    }

    void DisableFeverText()
    {
        FeverText.gameObject.SetActive(false);
    }
}
