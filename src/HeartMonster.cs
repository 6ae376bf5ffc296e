/*
 * Drives one monster through a timed random state machine. Update adds frame time to TimeDelta,
 * and once it reaches StateTime, CheckChangeState draws Idle or Moving, picks a new duration and,
 * for Moving, a destination. UpdateState then runs the current state's handler every frame.
 * OnBirth must run before the first move, because it supplies the Boundary that SetMoveDestination
 * clamps to. Hugging is entered from outside: it raises the sorting order, may spawn a letter and
 * hands the object to ObjectPool one second later, while OnDisable resets the wing and sorting
 * order whenever the object is disabled.
 */
using UnityEngine;

public class HeartMonster : MonoBehaviour
{
    public enum MonsterState
    {
        Idle,
        Moving,
        Hugging,
        /// <summary>
        /// Max is never drawn: GetNextStateByRandom yields only Idle or Moving, and Hugging is
        /// entered only through Hugging().
        /// </summary>
        Max,
    }

    public MonsterState currentState;
    public Vector2 IdleStateTimeRange = new Vector2(1f, 5f);
    public Vector2 MovingStateTimeRange = new Vector2(0.5f, 3f);

    public HeartMonsterType monsterType;

    public ParticleSystem BirthEffect;

    public GameObject Ballon;
    public GameObject SpecialMonsterWing;

    public HeartState heart;

    public Sprite[] HeartSprites;

    public SpriteRenderer HeartSpriteRenderer;
    public SpriteRenderer AccesoriesSR;

    /// <summary>
    /// These hold the unflipped local X of the heart, accessory and balloon children, captured in
    /// Awake. SetMoveDestination writes either this value or its negation, so repeated turns never
    /// accumulate.
    /// </summary>
    float HeartOriginalLocalX;
    float BallonOriginalLocalX;
    float AccesoriesOriginalLocalX;

    public float MonsterMoveRadius = 1.5f;
    public float MoveSpeed = 1f;
    public int OnHuggonSortingOrder = 103;
    public int InitSortingOrder = 50;
    public float TextBallonChance = 0.15f;
    public float EmotionTextChance = 0.2f;

    public SpriteRenderer spriteRenderer;
    Animator anim;

    /// <summary>
    /// Seconds spent in the current state. It is compared with StateTime and, while Moving,
    /// multiplied by MoveSpeed to get the distance covered.
    /// </summary>
    float TimeDelta;
    float StateTime;

    Vector2 MoveDestination;
    Vector2 StartPosition;

    BoxCollider2D Boundary;

    float MoveDistance;

    public bool SeeingLeft;
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();

        HeartOriginalLocalX = HeartSpriteRenderer.transform.localPosition.x;
        AccesoriesOriginalLocalX = AccesoriesSR.transform.localPosition.x;
        BallonOriginalLocalX = Ballon.transform.localPosition.x;

        // 맨 처음 상태는 IDLE보다 짧게.
        StateTime = GetRandomTime(IdleStateTimeRange);
    }

    float GetRandomTime(Vector2 range)
    {
        // The float overload includes both ends, so the default IdleStateTimeRange gives 1 to 5
        // seconds.
        return Random.Range(range.x, range.y);
    }

    MonsterState GetNextStateByRandom()
    {
        // The integer overload excludes the upper bound, so the result is 0 (Idle) or 1 (Moving)
        // with equal odds.
        return (MonsterState)Random.Range(0, 2); // 2는 StateCount를 나타냄.
    }

    void Update()
    {
        TimeDelta += Time.deltaTime;
        UpdateState();
    }

    void CheckChangeState()
    {
        // 이전상태가 없거나, 시간을 다 썼으면 
        if (TimeDelta >= StateTime)
        {
            // Moving measures progress from this zero. If the draw repeats Moving, ChangeState
            // does nothing, but a fresh duration and destination are still chosen from the current
            // position.
            TimeDelta = 0f;

            ChangeState(GetNextStateByRandom());
            switch (currentState)
            {
                case MonsterState.Idle:
                    StateTime = GetRandomTime(IdleStateTimeRange);
                    break;
                case MonsterState.Moving:
                    StateTime = GetRandomTime(MovingStateTimeRange);
                    SetMoveDestination();
                    break;
                case MonsterState.Hugging:
                    StateTime = 1f;
                    break;
                case MonsterState.Max:
                    break;
            }
        }
    }

    void UpdateState()
    {
        CheckChangeState();

        switch (currentState)
        {
            case MonsterState.Idle:
                Idle();
                break;
            case MonsterState.Moving:
                Moving();
                break;
            case MonsterState.Hugging:
                Hugging();
                break;
            default:
                break;
        }
    }

    public void Idle()
    {
        ChangeState(MonsterState.Idle);
    }

    public void SetMoveDestination()
    {
        Vector2 pos = transform.position;
        float topOffset = 5f;
        float sideOffset = 8f;
        // The target is the current position plus a random offset of up to MonsterMoveRadius on
        // each axis. It is clamped to the Boundary offset plus or minus its full size, less an
        // 8-unit margin on X and 5 on Y.
        float clampX = Mathf.Clamp(pos.x + Random.Range(-MonsterMoveRadius, MonsterMoveRadius), Boundary.offset.x - Boundary.size.x + sideOffset, Boundary.offset.x + Boundary.size.x - sideOffset);
        float clampY = Mathf.Clamp(pos.y + Random.Range(-MonsterMoveRadius, MonsterMoveRadius), Boundary.offset.y - Boundary.size.y + topOffset, Boundary.offset.y + Boundary.size.y - topOffset);

        Vector3 PrimeHeartPos = GameObject.Find("PrimeHeart").transform.position;
        // 프라임 하트를 비켜감.
        if (clampX < PrimeHeartPos.x + 2f && clampX > PrimeHeartPos.x - 2f
            && clampY < PrimeHeartPos.y + 2f && clampY > PrimeHeartPos.y -2f)
        {
            // A target strictly inside a 2-unit square around PrimeHeart is pushed 5 units further
            // from the origin on each axis. For example, x 1 and y -0.5 become 6 and -5.5, and a
            // coordinate of exactly 0 goes to -5.
            if (clampX > 0)
                clampX += 5f;
            else
                clampX -= 5f;
            if (clampY > 0)
                clampY += 5f;
            else
                clampY -= 5f;
        }
        MoveDestination = new Vector2(clampX, clampY);

        // Kept with StartPosition so that Moving can turn elapsed time into an interpolation
        // fraction.
        MoveDistance = Vector2.Distance(pos, MoveDestination);
        StartPosition = pos;

        // 뒤집기.
        if (pos.x < clampX)
        {
            // Facing follows the horizontal direction of travel, and a target at the same x counts
            // as leftward.
            spriteRenderer.flipX = false;
            SeeingLeft = false;
            SpecialMonsterWing.transform.localScale = Vector3.one;
            Ballon.transform.localPosition = new Vector3( BallonOriginalLocalX, 
                Ballon.transform.localPosition.y, Ballon.transform.localPosition.z);

            HeartSpriteRenderer.transform.localPosition = new Vector3(HeartOriginalLocalX, 
                HeartSpriteRenderer.transform.localPosition.y, HeartSpriteRenderer.transform.localPosition.z);

            AccesoriesSR.flipX = false;
            AccesoriesSR.transform.localPosition = new Vector3(AccesoriesOriginalLocalX,
                AccesoriesSR.transform.localPosition.y, AccesoriesSR.transform.localPosition.z);

        }
        else
        {
            spriteRenderer.flipX = true;
            SeeingLeft = true;
            // The wing is mirrored by a negative X scale, while the balloon, heart and accessory
            // are mirrored by moving them to the opposite side of the pivot.
            SpecialMonsterWing.transform.localScale = new Vector3(-1f, 1f, 1f);
            Ballon.transform.localPosition = new Vector3( -BallonOriginalLocalX, Ballon.transform.localPosition.y, Ballon.transform.localPosition.z );
           
            HeartSpriteRenderer.transform.localPosition = new Vector3( -HeartOriginalLocalX, HeartSpriteRenderer.transform.localPosition.y, HeartSpriteRenderer.transform.localPosition.z);

            AccesoriesSR.flipX = true;
            // flipX mirrors the accessory, so its scale keeps its positive x on every left turn.
            AccesoriesSR.transform.localScale = new Vector3( Mathf.Abs(AccesoriesSR.transform.localScale.x), AccesoriesSR.transform.localScale.y, 
                AccesoriesSR.transform.localScale.z );
            AccesoriesSR.transform.localPosition = new Vector3(-AccesoriesOriginalLocalX, AccesoriesSR.transform.localPosition.y, AccesoriesSR.transform.localPosition.z);


        }
    }

    public void Moving()
    {
        if (currentState != MonsterState.Moving)
            return;

        // A target at almost the current position would divide by a near-zero distance below, so
        // the monster switches to Idle instead.
        if (MoveDistance <= 0.01f)
        {
            ChangeState(MonsterState.Idle);
            return;
        }

        // 가드 거리 계산.
        float guardDistance = TimeDelta * MoveSpeed;

        // 비율 = 갈 거리 / 지금 가드 거리
        float fRate = guardDistance / MoveDistance;

        // Vector2.Lerp clamps the fraction to 0..1, so after arriving the monster stays put until
        // StateTime runs out. Example: with MoveDistance 1.5 and MoveSpeed 1, the fraction is 0.5
        // after 0.75 seconds, which is halfway.
        transform.position = Vector2.Lerp(StartPosition, MoveDestination, fRate);
    }

    void ChangeState(MonsterState newState)
    {
        // Skipping an unchanged state keeps aniState from being rewritten every frame while Idle()
        // runs.
        if (currentState == newState)
            return;

        anim.SetInteger("aniState", (int)newState);
        currentState = newState;
    }

    public void OnBirth(BoxCollider2D movingArea, HeartState heart = HeartState.Full)
    {
        Boundary = movingArea;
        anim.SetTrigger("Birth");
        // Written directly because ChangeState does nothing when the monster is already Idle, so
        // this guarantees the parameter is set on every birth.
        anim.SetInteger("aniState", (int)(MonsterState.Idle));
        ChangeState(MonsterState.Idle);
        
        this.heart = heart;

        BirthEffect.Play();
        // Every state, Full too since a pooled monster keeps its last sprite, indexes HeartSprites
        // by the enum value, so that array must follow the HeartState order.
        HeartSpriteRenderer.sprite = HeartSprites[(int)heart];

        // Only Gem turns the wing on, and OnDisable turns it off again.
        if(heart == HeartState.Gem)
        {
            SpecialMonsterWing.SetActive(true);
        }
	}
    public void Hugging()
    {
        // Prevents a repeated call from restarting the letter roll and adding another HugEnd
        // timer.
        if (currentState == MonsterState.Hugging)
            return;

        anim.SetTrigger("Hug");
        // Set without ChangeState, so aniState is left as it was and the Hug trigger drives the
        // animation.
        currentState = MonsterState.Hugging;

        // Restarts the state clock so its one-second window lines up with the HugEnd delay.
        StateTime = 1f;
        TimeDelta = 0f;

        spriteRenderer.sortingOrder = OnHuggonSortingOrder;
        // Only the body sprite turns. The balloon, heart, accessory and wing keep their positions.
        spriteRenderer.flipX = !(spriteRenderer.flipX);

        // text ballon
        if (DataController.Instance.UseNarration && Random.Range(0f, 1f) <= TextBallonChance)
        {
            // 감정 텍스트
            if (Random.Range(0f, 1f) <= EmotionTextChance)
            {
                // Reached with probability TextBallonChance × EmotionTextChance, which is 0.15 ×
                // 0.2 = 3% with the defaults, and never with narration off. Texts are looked up by
                // the monster type's integer value, and an empty result skips the letter.
                EmotionTextData[] datas = EmotionTextDataManager.Instance.GetTextAll((int)monsterType);
                if (datas.Length > 0)
                {
                    EmotionTextData data = datas[Random.Range(0, datas.Length)];
                    PlayManager.Instance.CreateHealingLetter(transform.position, data.ID, (LetterType)data.Type);
                }
            }
            // 힐링 단어
            else
            {
                // The healing-word branch gets 0.15 × 0.8 = 12% with the defaults. It uses key 5
                // and always creates a Common letter.
                EmotionTextData[] datas = EmotionTextDataManager.Instance.GetTextAll(5);
                if (datas.Length > 0)
                {
                    EmotionTextData data = datas[Random.Range(0, datas.Length)];
                    PlayManager.Instance.CreateHealingLetter(transform.position, data.ID, LetterType.Common);
                }
            }
        }
        Invoke("HugEnd", 1f);
    }

    void HugEnd()
    {
        ObjectPool.current.PoolObject(gameObject);
    }

    void OnDisable()
    {
        // Resets what a hug or a Gem birth changed, so the next use starts with the wing off and
        // the base sorting order.
        SpecialMonsterWing.SetActive(false);
        spriteRenderer.sortingOrder = InitSortingOrder;
    }
}
