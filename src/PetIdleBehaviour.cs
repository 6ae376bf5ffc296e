using UnityEngine;

/// <summary>
/// Waits a random 5–10 seconds in the idle state, then fires the Move trigger.
/// </summary>
public class PetIdleBehaviour : StateMachineBehaviour {
    float interval = 0;
    float idleTime = 5f;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
        idleTime = Random.Range(5f, 10f);
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        interval += Time.deltaTime;
        if(interval >= idleTime) {
            // Fires every frame until the state exits. The interval resets on exit.
            animator.SetTrigger("Move");
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        interval = 0f;
    }
}
