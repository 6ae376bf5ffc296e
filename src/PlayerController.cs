/*
 * Controls the player character. It reacts to click, drag and fold events from a DragableObject,
 * switches animator triggers and sprite sort orders through HugMonState, and performs the hug that
 * removes a heart monster and credits the PrimeHeart. A click locks the screen and enters
 * HugReady. Dragging switches between Flying and HugReady, and ending the drag unlocks the screen
 * 0.1 seconds later. Folding onto a monster runs OnHeartMonHug, which the auto-hug coroutine also
 * calls after moving the player to each chosen monster. Update keeps the player in front on z and
 * sends it back to the origin if it drifts too far.
 */
using UnityEngine;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using System;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    public SpriteRenderer CharacterSprite;
    public ParticleSystem HugEffect;
    public ParticleSystem AutoHugEffect;
    public bool moveWithScreen;
    public bool AlwaysFront;
    public GameObject HPTextPrefab;
    public GameObject GemTextPrefab;
    /// <summary>
    /// When true, each manual hug blocks dragging for FoldRigidityDuration seconds.
    /// </summary>
    public bool UseFoldRigidity = true;
    public float FoldRigidityDuration = 0.8f;
    public float AutoHugMoveSpeed = 10.0f;
    public HugMonState state;
    public System.Action OnHitPlayer;
    public Transform HeartMonHugginPosition;
    public SpriteRenderer[] childSprites;
    public SpriteRenderer[] HeartSprites;
    /// <summary>
    /// Sort orders for the character sprite in each state. The heart sprites are placed above the
    /// character's value.
    /// </summary>
    public int IdleSortOrder = 100;
    public int HugReadySortOrder = 40;
    public int HuggingSortOrder = 100;
    public Color GetHPColor;
    public Color GetSameDirectionHeartTextColor = Color.grey;
    private DragableObject dragHandler;
    /// <summary>
    /// Set on click only when moveWithScreen is true, and then moved during dragging and at drag
    /// end, so moveWithScreen must not switch on between a click and its drag.
    /// </summary>
    private Transform CamPanTarget;

     public Animator anim;
    /// <summary>
    /// Keeps the auto-hug loop running while true. StartAutoHug sets it and EndAutoHug clears it.
    /// </summary>
    bool IsOnAutoHugging;
    IEnumerator ieAutoHugging;
    Collider2D[] objects = new Collider2D[50];
    /// <summary>
    /// Time since Update last ran its bounds check. It is reset every 3 seconds.
    /// </summary>
    float deltaTime = 0;
    // Use this for initialization
    void Start()
    {
        // DragableObject must be on the same GameObject, because every handler below depends on
        // its events.
        dragHandler = GetComponent<DragableObject>();
        dragHandler.OnObjectClick += OnPlayerClick;
        dragHandler.OnDragging += OnDragging;
        dragHandler.OnObjectFolded += OnHeartMonHug;
        dragHandler.OnDragEnd += OnDragEnd;
        dragHandler.RequestPanDisable += OnRequestPanDisable;
        PlayManager.Instance.RegistScreenLocker(this.gameObject);
    }

    void OnRequestPanDisable()
    {
        PlayManager.Instance.ScreenLock(true, this.gameObject);
    }

    /// <summary>
    /// The early return stops the animator trigger from firing again on every drag frame, since
    /// OnDragging asks for Flying on each moving frame.
    /// </summary>
    void ChangeState(HugMonState _state)
    {
        if (state == _state) return;
        state = _state;

        switch (_state)
        {
            case HugMonState.Idle:
                anim.SetTrigger("Idle");
                CharacterSprite.sortingOrder = IdleSortOrder;
                foreach (SpriteRenderer renderer in HeartSprites)
                {
                    renderer.sortingOrder = IdleSortOrder + 1;
                }
                // Only Idle resets the scale.
                this.transform.localScale = new Vector3(1, 1, 1);
                break;
            case HugMonState.HugReady:
                anim.SetTrigger("Ready");
                CharacterSprite.sortingOrder = HugReadySortOrder;
                foreach (SpriteRenderer renderer in HeartSprites)
                {
                    renderer.sortingOrder = HugReadySortOrder + 1;
                }
                break;
            case HugMonState.Flying:
                anim.SetTrigger("Flying");
                CharacterSprite.sortingOrder = HugReadySortOrder;
                foreach (SpriteRenderer renderer in HeartSprites)
                {
                    renderer.sortingOrder = HugReadySortOrder + 1;
                }
                break;
            // OnHeartMonHug applies the same trigger and sort orders directly and leaves state
            // unchanged, so this case runs only through an explicit ChangeState call.
            case HugMonState.Hugging:
                anim.SetTrigger("Hug");
                CharacterSprite.sortingOrder = HuggingSortOrder;
                foreach (SpriteRenderer renderer in HeartSprites)
                {
                    renderer.sortingOrder = HuggingSortOrder + 1;
                }
                break;
        }
    }

    void OnPlayerClick()
    {
        PlayManager.Instance.ScreenLock(true, this.gameObject);
        if (moveWithScreen)
        {
            ProCamera2D cameraController = Camera.main.GetComponent<ProCamera2D>();

            cameraController.AddCameraTarget(this.transform);
            // The pan target is looked up by name on each click.
            CamPanTarget = GameObject.Find("PC2DPanTarget").transform;
        }
        ChangeState(HugMonState.HugReady);
    }

    /// <summary>
    /// Pulses the sprite tint for about 3 seconds and then restores white. PingPong rises from 0 to
    /// 0.5 over 0.5 seconds and back. At 0.25 seconds the tint is (0.825, 0.75, 0.75), and at 0.5
    /// seconds it is (0.95, 1, 1). Its local deltaTime is separate from the field that Update uses.
    /// </summary>
    IEnumerator HeartWarning(SpriteRenderer target)
    {
        float deltaTime = 0;
        while (deltaTime <= 3)
        {
            float pulse = Mathf.PingPong(deltaTime * 1f, 0.5f);
            target.color = new Color(pulse * 0.5f + 0.7f, pulse + 0.5f, pulse + 0.5f, target.color.a);
            deltaTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        target.color = Color.white;
    }

    void OnHeartMonHug(GameObject target)
    {
        bool SameDirHugging = false;

        PrimeHeart primeHeart = GameObject.Find("PrimeHeart").GetComponent<PrimeHeart>();
        HeartMonster monster = target.GetComponent<HeartMonster>();
        // A monster that is already being hugged is ignored, so no reward is granted twice.
        if (monster.currentState == HeartMonster.MonsterState.Hugging) return;

        // Hugging a monster whose heart matches the prime heart's current state, or hugging while
        // the prime heart is full, triggers the warning pulse and the grey text colour.
        if(monster.heart == primeHeart.GetHeartState() || primeHeart.IsFull)
        {
            // Started by name, so StopCoroutine by name ends a previous warning before this one.
            StopCoroutine("HeartWarning");
            // Heart states map to sprites with an offset of one, so state 2 pulses
            // HeartSprites[1]. GetHeartState must return at least 1 here.
            StartCoroutine("HeartWarning", HeartSprites[(int)primeHeart.GetHeartState() - 1]);
            SameDirHugging = true;
        }

        anim.SetTrigger("Hug");
        CharacterSprite.sortingOrder = HuggingSortOrder;
        // Each heart sprite gets its own ascending order. With HuggingSortOrder 100 the hearts get
        // 101, 102, and so on, which keeps them stacked above the character.
        int count = 1;
        foreach (SpriteRenderer renderer in HeartSprites)
        {
            renderer.sortingOrder = HuggingSortOrder + count;
            count++;
        }

        monster.Hugging();

        AudioManager.Instance.PlaySFX(SFX.Hug, 1.0f);

        // The player faces the monster. Mathf.Abs forces the sign of each offset instead of
        // negating it, so repeated hugs in the same direction keep the same layout. The monster is
        // then snapped to the hug anchor.
        if (monster.SeeingLeft)
        {
            CharacterSprite.flipX = false;
            HeartMonHugginPosition.localPosition = new Vector3(Mathf.Abs(HeartMonHugginPosition.localPosition.x), HeartMonHugginPosition.localPosition.y, HeartMonHugginPosition.localPosition.z);
            monster.transform.position = HeartMonHugginPosition.position;
            foreach (SpriteRenderer child in childSprites)
            {
                child.flipX = false;
                child.transform.localPosition = new Vector3(Mathf.Abs(child.transform.localPosition.x), child.transform.localPosition.y, child.transform.localPosition.z);
            }
        }
        else
        {
            CharacterSprite.flipX = true;
            HeartMonHugginPosition.localPosition = new Vector3(- Mathf.Abs(HeartMonHugginPosition.localPosition.x), HeartMonHugginPosition.localPosition.y, HeartMonHugginPosition.localPosition.z);
            monster.transform.position = HeartMonHugginPosition.position;
            foreach (SpriteRenderer child in childSprites)
            {
                child.flipX = true;
                child.transform.localPosition = new Vector3(-Mathf.Abs(child.transform.localPosition.x), child.transform.localPosition.y, child.transform.localPosition.z);
            }
        }


        HugEffect.transform.position = HeartMonHugginPosition.transform.position;
        HugEffect.Play();

        // The live monster count drops before the heart is added to the prime heart.
        primeHeart.CurrentHeartMonCount--;
        primeHeart.AddHeart(monster.heart);
        // Gem monsters skip HP generation and show the gem reward amount instead of hug power.
        if (monster.heart != HeartState.Gem)
        {
            HPGenerator.Instance.GenerateHP(HPGenerateType.Hug);
            // Without a main camera no floating text is shown, but the rewards, saves and quest
            // progress below still run.
            if (Camera.main != null) // for test
            {
                RaisingText text = ObjectPool.current.GetObject(HPTextPrefab).GetComponent<RaisingText>();
                text.transform.SetParent(GameUI.Instance.LobbyBottomBar.transform, false);
                // The text is parented to the bottom bar without keeping its world position, then
                // placed at the player's screen point.
                Vector3 Pos = Camera.main.WorldToScreenPoint(this.transform.position);
                // The two branches differ only in text colour.
                if (SameDirHugging)
                {
                    text.color = GetSameDirectionHeartTextColor;
                    text.Play("+" + BigNumber.NumberFormat(
                        DataController.Instance.GetUpgradeItemPower(
                    UpgradeItemNames.HugPowerLevel), 0), 20f, Pos, Direction.Top, 20f, OnTextEnd);
                }
                else
                {
                    text.color = GetHPColor;
                    text.Play("+" + BigNumber.NumberFormat(
                        DataController.Instance.GetUpgradeItemPower(
                    UpgradeItemNames.HugPowerLevel), 0), 20f, Pos, Direction.Top, 20f, OnTextEnd);
                }
            }
        }
        else
        {
            if (Camera.main != null) // for test
            {
                RaisingText text = ObjectPool.current.GetObject(GemTextPrefab).GetComponent<RaisingText>();
                text.transform.SetParent(GameUI.Instance.LobbyBottomBar.transform, false);
                Vector3 Pos = Camera.main.WorldToScreenPoint(this.transform.position);
                text.Play("<color=lightblue>+" + primeHeart.GemHeartMonRewardAmount + "</color>", 20f, Pos, Direction.Top, 20f, OnTextEnd);
            }
        }

        // Both the heart state and the monster list are saved after every hug, including hugs made
        // by auto-hug.
        primeHeart.SaveHugMonHeartState();
        primeHeart.SaveHeartMonList();

        // Every hug advances both count quests by one step.
        QuestManager.Instance.AddQuestProgress(QuestItems.Hug200Count);
        QuestManager.Instance.AddQuestProgress(QuestItems.Hug500Count);

        // Dragging is blocked for FoldRigidityDuration after a hug so the same drag cannot
        // immediately fold onto another monster. Auto-hug blocks it until the loop ends.
        if (UseFoldRigidity && !IsOnAutoHugging)
        {
            dragHandler.IsDragable = false;
            Invoke("CanDragable", FoldRigidityDuration);
        }
    }

    void CanDragable()
    {
        dragHandler.IsDragable = true;
    }

    void OnTextEnd(GameObject obj)
    {
        ObjectPool.current.PoolObject(obj);
    }

    void OnDragging(Vector2 PositionDelta)
    {
        if (moveWithScreen)
        {
            CamPanTarget.position = this.transform.position;
        }
        // Movements within ±0.001 on x count as standing still. Each still frame schedules
        // ChangeToReady after 0.5 seconds, and any real movement cancels all pending calls, so the
        // character returns to HugReady only after half a second without horizontal movement.
        if (PositionDelta.x > 0.001f)
        {
            CharacterSprite.flipX = false;
            CancelInvoke("ChangeToReady");
            ChangeState(HugMonState.Flying);
        }
        else if (PositionDelta.x < -0.001f)
        {
            CharacterSprite.flipX = true;
            CancelInvoke("ChangeToReady");
            ChangeState(HugMonState.Flying);
        }
        else
        {
            Invoke("ChangeToReady", 0.5f);
        }
    }

    void ChangeToFly()
    {
        ChangeState(HugMonState.Flying);
    }

    void ChangeToReady()
    {
        ChangeState(HugMonState.HugReady);
    }

    void OnDragEnd(bool folded)
    {
        if (moveWithScreen)
        {
            ProCamera2D cameraController = Camera.main.GetComponent<ProCamera2D>();
            CamPanTarget.position = this.transform.position;
            cameraController.RemoveCameraTarget(this.transform);
        }
        // A pending switch to Ready would otherwise fire after release and override Idle.
        CancelInvoke("ChangeToReady");
        // The screen lock is released 0.1 seconds later, not at once.
        Invoke("AfterDragEnd", 0.1f);
        // After a fold the hug pose stays. A plain release returns to Idle.
        if (!folded)
            ChangeState(HugMonState.Idle);
    }

    void AfterDragEnd()
    {
        PlayManager.Instance.ScreenLock(false, this.gameObject);
    }

    public void StartAutoHug()
    {
        // Repeated calls while auto-hug runs have no effect.
        if (IsOnAutoHugging)
            return;

        IsOnAutoHugging = true;

        if (ieAutoHugging == null)
        {
            ieAutoHugging = ieStartAutoHugging();
        }
        else
        {
            // Stopping the previous enumerator means its closing steps (stopping the effect and
            // re-enabling drag) do not run. The new loop disables dragging again on each pass.
            StopCoroutine(ieAutoHugging);
            ieAutoHugging = ieStartAutoHugging();
        }
        StartCoroutine(ieAutoHugging);
    }

    /// <summary>
    /// Only the flag is cleared. The loop exits at its next check, which comes after any current
    /// approach and the one-second wait have finished.
    /// </summary>
    public void EndAutoHug()
    {
        if (IsOnAutoHugging)
        {
            if (ieAutoHugging != null)
            {
                IsOnAutoHugging = false;
            }
        }
    }

    IEnumerator ieStartAutoHugging()
    {
        PrimeHeart primeHeart = GameObject.Find("PrimeHeart").GetComponent<PrimeHeart>();
        AutoHugEffect.Play();
        while (IsOnAutoHugging)
        {
            // Dragging is disabled again on every pass while the loop runs.
            GetComponent<DragableObject>().IsDragable = false;   

            GameObject[] objs = GameObject.FindGameObjectsWithTag("HeartMon");

            GameObject nearestMonster = null;
            HeartMonster heartmon = null;
            // Later candidates farther than 1000 units never replace the first one.
            float nearestDistance = 1000;
            for (int i = 0; i < objs.Length; i++)
            {
                // The first active object becomes the candidate without the CanGetHeart or Hugging
                // checks, and nearestDistance stays at 1000. Any later monster that is active,
                // acceptable to CanGetHeart, not hugging and within 1000 units replaces it, and it
                // then sets the distance that the remaining monsters must beat.
                if (nearestMonster == null && objs[i].activeSelf)
                {
                    nearestMonster = objs[i];
                    heartmon = objs[i].GetComponent<HeartMonster>();
                }
                else
                {
                    float nextDistance = Vector3.Distance(transform.position, objs[i].transform.position);
                    // heartmon is reassigned for each object checked, not only for the chosen one.
                    heartmon = objs[i].GetComponent<HeartMonster>();
                    if (objs[i].activeSelf && nearestDistance > nextDistance &&
                        (primeHeart.CanGetHeart(heartmon.heart) && 
                        heartmon.currentState != HeartMonster.MonsterState.Hugging))
                    {
                        nearestMonster = objs[i];
                        nearestDistance = nextDistance;
                    }
                }
            }
            if (nearestMonster != null && heartmon != null)
            {
                // The player moves AutoHugMoveSpeed × frame time per frame toward the monster
                // until it is within 0.15 units. At speed 10 and 0.016 seconds per frame, each
                // step is 0.16 units.
                while(Vector3.Distance(transform.position, nearestMonster.transform.position) >= 0.15f)
                {
                    Vector3 dir = nearestMonster.transform.position - transform.position;
                    dir.Normalize();
                    dir *= AutoHugMoveSpeed * Time.deltaTime;
                    transform.position = transform.position + dir;

                    if(dir.x > 0)
                    {
                        CharacterSprite.flipX = false;
                        anim.SetTrigger("Flying");
                    }
                    else
                    {
                        CharacterSprite.flipX = true;
                        anim.SetTrigger("Flying");
                    }
                    yield return new WaitForEndOfFrame();
                }
                // IsOnAutoHugging is true here, so the hug skips the timed drag block.
                OnHeartMonHug(nearestMonster);
            }
            // Each pass waits one second, whether or not a monster was hugged.
            yield return new WaitForSeconds(1);
        }
        // Runs only when the loop exits because the flag was cleared.
        AutoHugEffect.Stop();
        GetComponent<DragableObject>().IsDragable = true;
        yield break;
    }

    void Update()
    {
        deltaTime += Time.deltaTime;
        if (AlwaysFront)
        {
            // Pins local z to -0.01 so the player renders in front.
            if (transform.localPosition.z != -0.01f)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.01f);
            }
        }
        // Every 3 seconds the position is checked. If x or y is beyond ±10 world units, for
        // example x = 12, the player is sent back to the origin.
        if(deltaTime > 3)
        {
            if(Mathf.Abs(transform.position.x) > 10 || Mathf.Abs(transform.position.y) > 10)
            {
                transform.position = Vector3.zero;
            }
            deltaTime = 0;
        }
        
    }
}
