/*
 * Runs the hug mini-game. The A and D keys hug toward the left or right hug zone, looking for a
 * moving creature there. A kill adds score and fills the gem meter, and every LevelUpScore points
 * raises the spawner's level. Hugging a zone with no moving creature, or a moving creature
 * touching the player's trigger, ends the game. OnGameOver then stops the spawner, saves the best
 * score in PlayerPrefs, freezes the pooled creatures and shows the result panel 1.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedHugPlayerController : MonoBehaviour
{
    public static string BestRecordName = "SpeedHugGameBestRecord";
    public bool IsPlaying;

    public Transform HugPosition;
    public Transform[] HugZonePosition;

    public float touchRadius = 0.5f;

    /// <summary>
    /// Kills counted toward the next gem; reset to 0 when a gem is earned.
    /// </summary>
    public int GemCreateComboCount = 0;
    public int GemCreateRequireAmount = 5;
    public int LevelUpScore = 25;
    public float HP = 1f;
    public float HealPower = 0.3f;

    public Slider gemSlider;
    public Text GemSliderText;
    public Text GemCountText;
    public int GemCount = 0;
    public int MaxGem = 30;

    public SpriteRenderer sr;
    public SpriteRenderer[] childSprites;

    public SpeedHugSpawner spawner;

    public ParticleSystem[] HugEffect;
    public LayerMask TouchLayerMask;

    public Animator anim;

    public Text BestRecordText;
    public Text CurrentScoreText;
    public ResultPanel gameOverPanel;

    [HideInInspector]
    public int currentScore;
    [HideInInspector]
    public int bestScore;
    MovingHeartMon lastHugMon;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        anim.speed = 1.5f;
        GameStart();
    }

    public void GameStart()
    {
        currentScore = 0;
        bestScore = PlayerPrefs.GetInt(BestRecordName, 0);
        BestRecordText.text = bestScore.ToString();
        CurrentScoreText.text = string.Empty;
        IsPlaying = true;
        spawner.StartSpawn();
        gemSlider.value = 0;
        GemCount = 0;
        GemSliderText.text = GemCreateComboCount.ToString() + " / " + GemCreateRequireAmount;
        GemCountText.text = GemCount.ToString();
        // Clears every subscriber of DataController's upgrade event.
        DataController.Instance.OnUpgradeEvent = null;
        AudioManager.Instance.PlayBGM(BGM.MiniGame, false, true);
        DataController.Instance.MiniGamePlay(2);
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsPlaying)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            Hug(true);
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            Hug(false);
        }
    }

    void OnGameOver()
    {
        // The guard turns a second trigger into a no-op, such as Hug and OnTriggerEnter2D both
        // firing in one frame.
        if (!IsPlaying)
        {
            return;
        }
        IsPlaying = false;
        spawner.StopSpawn();

        // bestScore already holds the higher of the stored and current scores, because AddScore
        // raises it as soon as the score passes it.
        PlayerPrefs.SetInt(BestRecordName, bestScore);

        anim.speed = 0;
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.PlaySFX(SFX.HugFail, 1f);
        iTween.ShakePosition(gameObject, Vector3.right * 0.2f, 0.3f);
        Invoke("ShowGameOver", 1.5f);

        var activeMons = MonsterPool.Instance.GetActiveObjects();
        for (int i = 0; i < activeMons.Length; i++)
        {
            // StopMoving leaves each handed-out creature visible but motionless.
            activeMons[i].GetComponent<MovingHeartMon>().StopMoving();
        }
    }

    private void ShowGameOver()
    {
        gameOverPanel.gameObject.SetActive(true);
        gameOverPanel.OnGameOver(currentScore);
    }

    void AddScore()
    {
        if (!IsPlaying)
        {
            return;
        }

        currentScore++;

        if (GemCount < MaxGem)
        {
            GemCreateComboCount++;
            // Integer division gives 1 exactly when the combo reaches the requirement. With 5,
            // kills 1 to 4 set the slider to 0.2 through 0.8, and the fifth adds a gem and resets
            // the combo to 0.
            if (GemCreateComboCount / GemCreateRequireAmount == 1)
            {
                GemCount++;
                GemCreateComboCount = 0;
                AudioManager.Instance.PlaySFX(SFX.GetGem, 1f);
            }
            gemSlider.value = (float)GemCreateComboCount / GemCreateRequireAmount;
            GemSliderText.text = GemCreateComboCount.ToString() + " / " + GemCreateRequireAmount;
            GemCountText.text = GemCount.ToString();
        }
        else
        {
            // Once MaxGem gems are held, the meter shows MAX and no more gems are counted.
            gemSlider.value = 1;
            GemSliderText.text = "MAX";
            GemCountText.text = GemCount.ToString();
        }    

        if (currentScore > bestScore)
        {
            bestScore = currentScore;
            BestRecordText.text = bestScore.ToString();
        }

        CurrentScoreText.text = currentScore.ToString() + "Combo!"; 

        // With LevelUpScore 25, the spawner levels up at 25, 50, 75 and so on.
        if (currentScore % LevelUpScore == 0)
        {
            spawner.UpgradeLevel();
        }
    }

    public void Hug(bool IsLeft)
    {
        if (!IsPlaying)
        {
            return;
        }

        Transform positionToHug = null;
        if (IsLeft)
        {
            positionToHug = HugZonePosition[0].transform;
        }
        else
        {
            positionToHug = HugZonePosition[1].transform;
        }

        anim.SetTrigger("Hug");
        // Flips the player and child sprites toward the chosen side and mirrors their local x, so
        // HugPosition sits on the hugging side: negative x for left, positive x for right.
        if (IsLeft)
        {
            sr.flipX = true;
            foreach (var child in childSprites)
            {
                child.flipX = true;
                child.transform.localPosition = new Vector3(Mathf.Abs(child.transform.localPosition.x), child.transform.localPosition.y, child.transform.localPosition.z);
            }
            HugPosition.localPosition = new Vector3(-Mathf.Abs(HugPosition.localPosition.x), HugPosition.localPosition.y, HugPosition.localPosition.z);
        }
        else
        {
            sr.flipX = false;
            foreach (var child in childSprites)
            {
                child.flipX = false;
                child.transform.localPosition = new Vector3(-Mathf.Abs(child.transform.localPosition.x), child.transform.localPosition.y, child.transform.localPosition.z);
            }
            HugPosition.localPosition = new Vector3(Mathf.Abs(HugPosition.localPosition.x), HugPosition.localPosition.y, HugPosition.localPosition.z);
        }

        var hits = Physics2D.OverlapCircleAll(positionToHug.position, touchRadius, TouchLayerMask);
        // Any candidate closer than 1000 units to y = 0 can win; among moving creatures that pass
        // CanHit, the one with the smallest |y| is chosen.
        float mindist = 1000;
        MovingHeartMon nearMon = null;
        int movingCount = 0;
        for (int i = 0; i < hits.Length; i++)
        {
            var mon = hits[i].GetComponent<MovingHeartMon>();
            if (mon != null && mon.state == MovingHeartMon.State.Moving)
            {
                print(hits[i].name);
                movingCount++;
                if (mon.CanHit())
                {
                    if (mindist > Mathf.Abs(mon.transform.position.y))
                    {
                        nearMon = mon;
                        mindist = Mathf.Abs(mon.transform.position.y);
                                                
                        print("가까운 몬스터 : " + hits[i].name);
                    }
                }
            }            
        }

        // No moving creature in the circle counts as a miss and ends the game.
        if(nearMon == null && movingCount == 0)
        {
            OnGameOver();
        }
        if (nearMon != null)
        {
            // OnHit returns true only when this hit kills; a hit that leaves HP only knocks the
            // creature back and scores nothing.
            if (nearMon.OnHit())
            {
                AddScore();
                
                // The dying creature is snapped to the hug point and stays there through its 0.5
                // second delay before Die.
                nearMon.transform.position = HugPosition.position;
                HugEffect[IsLeft ? 0 : 1].transform.position = nearMon.transform.position;
                HugEffect[IsLeft ? 0 : 1].Play();
                AudioManager.Instance.PlaySFX(SFX.MiniGameHug, 1f);

                if (lastHugMon != null)
                {
                    // Removes the previously hugged creature at once if it is still Dead and
                    // waiting, so it does not stay at the hug point beside the new kill.
                    if(lastHugMon.state == MovingHeartMon.State.Dead)
                    {
                        lastHugMon.Die();
                    }
                }

                lastHugMon = nearMon;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(!IsPlaying)
        {
            return;
        }

        var mon = collision.GetComponent<MovingHeartMon>();
        if (mon != null)
        {
            // A creature still Moving that reaches the player's trigger ends the game and is
            // hidden; stopped or dead ones are ignored.
            if (mon.state == MovingHeartMon.State.Moving)
            {
                OnGameOver();
                collision.gameObject.SetActive(false);
            }
        }
    }
}
