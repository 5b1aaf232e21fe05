/*
 * Turns the end of an animator state into a click on the Button on the animator's object, sent
 * through the current event system.
 */
using UnityEngine.EventSystems;

public class CallButtonClickEventOnStateExit : UnityEngine.StateMachineBehaviour
{
    public override void OnStateExit(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex)
    {
        UnityEngine.UI.Button button = animator.gameObject.GetComponent<UnityEngine.UI.Button>();
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }
}
