using UnityEngine;

public class PetMoveBehaviour : StateMachineBehaviour {
    float startTime;

    public float moveSpeed = 1f;
    public float MaxJourneyDistance = 5f;
    public Vector2 MovingRange;
    float journeyLength;
    float dir;

    Vector3 moveTarget = Vector3.zero;

    /// <summary>
    /// Picks a random offset within ±MaxJourneyDistance. If that would pass MovingRange (x is the
    /// minimum, y the maximum), the direction is flipped and the move stops at the other limit.
    /// The check uses local x.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        startTime = Time.time;
        dir = Random.Range(-MaxJourneyDistance, MaxJourneyDistance);

        float MinX = MovingRange.x;
        float MaxX = MovingRange.y;

       
        if(dir<0f) {
            if (animator.transform.localPosition.x + dir <= MinX) {
                // The flipped distance stops at MaxX and is not flipped back.
                dir = Mathf.Min(Mathf.Abs(dir), MaxX - animator.transform.localPosition.x);
            }
        }
        else if (dir > 0f) {
            if (animator.transform.localPosition.x + dir >= MaxX) {
                dir = -Mathf.Min(dir, animator.transform.localPosition.x - MinX);
            }
        }

        // The sprite art faces left by default, so moving right sets flipX.
        if (dir < 0f) {
            animator.GetComponent<SpriteRenderer>().flipX = false;
        }
        else {
            animator.GetComponent<SpriteRenderer>().flipX = true;
        }

        // The target is computed in world space while the bounds above use local position. These
        // match only when the parent sits at the origin.
        moveTarget = new Vector3(animator.transform.position.x + dir, animator.transform.position.y, animator.transform.position.z);

        // When dir is 0, the length is 0 and fracJourney becomes infinity or NaN.
        journeyLength = Vector3.Distance(animator.transform.position, moveTarget);
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        float distCovered = (Time.time - startTime) * moveSpeed;

        float fracJourney = distCovered / journeyLength;
        // Lerps from the current position each frame rather than from the start, so the motion
        // eases out instead of moving at constant speed.
        float movingX = Mathf.Lerp(animator.transform.position.x, moveTarget.x, fracJourney);
        animator.transform.position = new Vector3(movingX, animator.transform.position.y, animator.transform.position.z);

        // Switches back to idle within 0.1 units of the target.
        if(Vector3.Distance(animator.transform.position, moveTarget) <= 0.1f) {
            animator.SetTrigger("Idle");
        }
    }
}
