/*
 * Forwards each exit of an animator state this behaviour is attached to into the open logbook
 * panel, which decides by state name what to do.
 */
using UnityEngine;

public class LogbookPanelState : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UI.LogbookPanel logbookPanel;
        if (UIManager.Instance.TryGetPanel<UI.LogbookPanel>(out logbookPanel))
            logbookPanel.OnAniFinish(stateInfo);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineExit(animator, stateMachinePathHash);
    }
}
