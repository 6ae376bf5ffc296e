/*
 * Drives one pooled creature that walks sideways, loses HP when hit and disappears shortly after
 * dying. SetData must run on each reuse because it restores HP, tint, timers and speed. Update
 * moves the creature only in the Moving state, and OnHit either knocks it back or marks it Dead
 * and schedules Die.
 */
using UnityEngine;

public class MovingHeartMon : MonoBehaviour
{
    public enum State
    { 
        Moving,
        Dead,
        Stop
    }

    /// <summary>
    /// The values act as signs that multiply every movement step, so None gives no movement.
    /// </summary>
    public enum MovingDirection
    {
        Left = -1,
        None = 0,
        Right = 1
    }

    public MovingDirection direction = MovingDirection.Left;
    public State state;
    public int InitHP = 1;
    public float MovingSpeed = 1.0f;
    public Vector2 RandomSpeedRange = new Vector2(0.5f, 2.5f);
    public float DecreaseSpeedPerSec = 0.1f;
    public float MinSpeed = 0.1f;
    private int currentHP = 1;
    public bool RandomSpeed;
    public bool DecreaseSpeedBySecond;
    public bool Curve;
    /// <summary>
    /// Captured in Awake and restored by SetData when RandomSpeed is off, because
    /// DecreaseSpeedBySecond lowers MovingSpeed during play.
    /// </summary>
    private float InitSpeed;
    public AudioSource SlipSFX;

    private SpriteRenderer spriteRenderer;

    private Transform _transform;
    float TimeDelta = 0f;

    bool MovingStop = false;
    private float deltaTimeSec;
    private void Awake()
    {
        _transform = transform;
        spriteRenderer = GetComponent<SpriteRenderer>();
        InitSpeed = MovingSpeed;
    }

    public void SetData(State _state, MovingDirection dir, Vector3 position)
    {
        transform.position = position;
        currentHP = InitHP;
        state = _state;
        direction = dir;
        spriteRenderer.color = Color.white;
        TimeDelta = 0f;
        deltaTimeSec = 0f;

        if (RandomSpeed)
        {
            MovingSpeed = Random.Range(RandomSpeedRange.x, RandomSpeedRange.y);
        }
        else
        {
            MovingSpeed = InitSpeed;
        }

        if (direction == MovingDirection.Left)
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }
    }

    public void StopMoving()
    {
        state = State.Stop;
    }

    public void StartMoving()
    {
        state = State.Moving;
        spriteRenderer.color = Color.white;
    }

    public bool CanHit()
    {
        if (state != State.Dead && currentHP > 0)
        {
            return true;
        }

        return false;
    }

    public bool OnHit()
    {
        if (state == State.Dead)
        {
            return false;
        }
             
        if (state != State.Dead)
        {
            currentHP--;
        }

        if (currentHP <= 0)
        {            
            state = State.Dead;
            spriteRenderer.color = new Color(0.9f, 0.9f, 0.9f, 1.0f);
            // Die runs after 0.5 seconds of scaled time; until then the greyed creature stays put,
            // and state Dead keeps it from being hit again.
            Invoke("Die", 0.5f);
        }
        else
        {
            SlipSFX.Play();
            // Knockback of two units against travel: Left is -1, so -1 * -1 * 2 moves it 2 units
            // to the right.
            _transform.Translate(Vector3.right * (int)direction * -1 * 2);
        }


        return state == State.Dead;
    }



    public void Die()
    {
        // Cancels a still-pending Die when this is called earlier, as the player controller does
        // for the previous hugged creature.
        CancelInvoke();
        state = State.Dead;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (state == State.Moving)
        {
            TimeDelta += Time.deltaTime;
            if (Curve)
            {
                // The horizontal step is direction * speed * deltaTime, and the vertical step is
                // the same scaled by PingPong(TimeDelta, 1), which rises from 0 to 1 and back
                // every two seconds. The path therefore climbs or sinks, following direction's
                // sign, at a varying rate. Rotation is reset every frame.
                _transform.SetPositionAndRotation(_transform.position + new Vector3(1, Mathf.PingPong(TimeDelta, 1), 0) * (int)direction * MovingSpeed * Time.deltaTime, Quaternion.identity);
            }
            else
            {
                _transform.Translate(Vector3.right * (int)direction * MovingSpeed * Time.deltaTime);
            }

            if (DecreaseSpeedBySecond)
            {
                // With the defaults 1.0, 0.1 and 0.1, speed drops to 0.9 after one second and
                // reaches the 0.1 floor after nine.
                if (deltaTimeSec >= 1f)
                {
                    MovingSpeed -= DecreaseSpeedPerSec;
                    if (MovingSpeed <= MinSpeed)
                    {
                        MovingSpeed = MinSpeed;
                    }

                    deltaTimeSec = 0f;
                }
            }

            deltaTimeSec += Time.deltaTime;
        }
    }
}
