/*
 * Relays an animator state's enter and exit to two callbacks supplied through Init, so fade code
 * learns when the fade animation starts and ends; a callback left unset is skipped.
 */
using UnityEngine;

public class FadePanelFadeState : StateMachineBehaviour
{
    public delegate void FadeEvent();
    FadeEvent fadeFinished;
    FadeEvent fadeStarted;

    public FadeInterface fadeObject;

    public void Init(FadeEvent fadeStarted, FadeEvent fadeFinished)
    {
        this.fadeStarted = fadeStarted;
        this.fadeFinished = fadeFinished;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (fadeStarted != null)
            fadeStarted();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (fadeFinished != null)
            fadeFinished();
    }
}
