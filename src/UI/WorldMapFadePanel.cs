/*
 * Plays world map fade animations on layer 0 of an Animator. FadeIn, FadeOut and OutState each
 * jump to their state and set IsFade. The playback speed can be set directly or as a duration.
 * FadeFinished is the only shown way IsFade returns to false.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI
{
    [UIManager.UIAtt("WorldMapFadePanel")]
    public class WorldMapFadePanel : UI
    {
        public bool IsFade = false;

        [SerializeField]
        private Animator animator;

        // Use this for initialization
        void Awake()
        {
        }

        public void OnOpenButtonClick()
        {
        }

        public void SetTime(float time)
        {
            // Turns a duration into a speed: a time of 0.5 gives speed 2, and a time of 0 gives
            // float infinity.
            SetSpeed(1f / time);
        }

        public void SetSpeed(float speed)
        {
            animator.speed = speed;
        }

        public void FadeIn()
        {
            animator.Play("WorldMapFadeIn", 0);
            // The flag is set when the state starts playing, without waiting for the animation.
            IsFade = true;

        }
        public void OutState()
        {
            animator.Play("New State", 0);
            IsFade = true;
        }
        public void FadeOut()
        {
            animator.Play("WorldMapFadeOut", 0);
            IsFade = true;
        }

        // Update is called once per frame
        public void Update()
        {
        }

        void FadeStared()
        {
            IsFade = true;
        }

        void FadeFinished()
        {
            IsFade = false;
        }
    }
}
