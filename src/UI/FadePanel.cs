/*
 * Drives a full-screen fade through its Animator and keeps itself above its siblings each frame.
 * FadeIn, FadeOut and OutState play named states, and SetTime and SetSpeed scale the animator
 * speed. IsFade tracks a running fade: the play methods set it at once, and the state behaviour
 * callbacks set and clear it.
 */
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("FadePanel")]
    public class FadePanel : UI
    {
        [SerializeField]
        private Animator animator;

        public bool IsFade = false;

        // Intialize
        void Awake()
        {
            // Replaces any inspector value with the Animator on this object, which the state
            // behaviour lookup below needs.
            animator = GetComponent<Animator>();

            var states = animator.GetBehaviours<FadePanelFadeState>();

            // Initialize each state behaviour with event handler
            foreach (var state in states)
            {
                state.Init(FadeStared, FadeFinished);
            }
        }

        // Called when pressed open button
        public void OnOpenButtonClick()
        {
        }

        public void SetTime(float time)
        {
            // Converts a duration into a speed multiplier: time 0.5 gives speed 2, so a one-second
            // clip finishes in half a second.
            SetSpeed(1.0f / time);
        }

        public void SetSpeed(float speed)
        {
            animator.speed = speed;
        }

        public void FadeIn()
        {
            animator.Play("FadeIn", 0);
            // Set immediately so callers see the fade as running before the state behaviour's
            // start callback fires.
            IsFade = true;
        }

        public void OutState()
        {
            animator.Play("DefualtState", 0);
            IsFade = true;
        }

        // Fade out
        public void FadeOut()
        {
            animator.Play("FadeOut", 0);
            IsFade = true;
        }

        public void Update()
        {
            if(transform.parent == null)
            {
                return;
            }

            // Moves the panel to the last sibling position so it draws over the other panels.
            transform.SetSiblingIndex(transform.parent.childCount);
        }
        // Called when fading started.
        void FadeStared()
        {
            IsFade = true;
        }

        // Called when fading finished.
        void FadeFinished()
        {
            IsFade = false;
        }
    }
}
