using UnityEngine;

/// <summary>
/// Animator state that passes its exit on to the event set with SetExitEvent.
/// </summary>
public class StateEventCaster : StateMachineBehaviour
{
    public delegate void StateEvent(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    StateEvent exitEvent;

    public void SetExitEvent(StateEvent exitEvent)
    {
        this.exitEvent = exitEvent;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (exitEvent != null)
            exitEvent(animator, stateInfo, layerIndex);
    }
}
