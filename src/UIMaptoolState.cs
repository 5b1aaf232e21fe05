/*
 * Animator state behaviour that relays state enter and exit to callbacks supplied through Init.
 */
using UnityEngine;

public class UIMaptoolState : StateMachineBehaviour
{
    public delegate void UIMaptoolEvent();
    UIMaptoolEvent aniFinished;
    UIMaptoolEvent aniStarted;

    public FadeInterface fadeObject;

    public void Init(UIMaptoolEvent s,UIMaptoolEvent e
        )
    {
        aniStarted = s;
        aniFinished = e;
    }
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Both callbacks are null-checked, so before Init runs, entering or leaving the state does
        // nothing.
        if (aniStarted != null)
            aniStarted();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (aniFinished != null)
            aniFinished();
    }
}
