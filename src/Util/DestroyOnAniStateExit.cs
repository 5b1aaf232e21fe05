using UnityEngine;

namespace Util
{
    /// <summary>
    /// Destroys the animated object when the animator leaves the state, unless SkipOnce was set
    /// for this exit.
    /// </summary>
    public class DestroyOnAniStateExit : StateMachineBehaviour
    {
        public bool SkipOnce;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (SkipOnce)
            {
                SkipOnce = false;
                return;
            }
            Object.Destroy(animator.gameObject);
        }
    }
}
