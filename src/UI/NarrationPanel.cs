/*
 * Shows narration text in a bubble sized to fit it, with fade animations around it. Init picks the
 * opening animation, measures the full text to size the bubble, then empties the text for
 * printing. A click or an active skip reveals the rest of the text. When the text is fully shown,
 * it clears the text, plays the closing fade and marks the panel done, and the fade-finished
 * callback then hides the panel.
 */
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("NarrationPanel")]
    public class NarrationPanel : UITextPrinter
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private UnityEngine.UI.Image bubbleBox;

        /// <summary>
        /// Tracks whether a fade state is running; the state behaviour callbacks set and clear it.
        /// </summary>
        private bool isFade = false;

        public bool IsDone = false;

        public override bool IsStackable()
        {
            return true;
        }

        public override bool CanEscape()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnAnyKeyDown();
        }

        protected override void Update()
        {
            if (IsDone)
            {
                //종료된 경우 
                return;
            }
            
            base.Update();
            if (Input.GetMouseButtonDown(0) || SkipPanel.GetIsSkiping())
            {
                OnAnyKeyDown();
            }
        }

        private void OnAnyKeyDown()
        {
            // The text is cleared before the fade so no text shows during it.
            if (DialogText.IsDone)
            {
                DialogText.SetStringLength(0);
                animator.Play("FadeIn");
                IsDone = true;
            }
            else
            {
                SetStringLength(DialogText.TextString.Length);
            }
        }

        public override void Init(Metadata.Text metadata)
        {
            // Checked before base.Init, so it sees the inherited metadata field as it was before
            // this call: null plays FadeOut, otherwise NarrState.
            if (this.metadata == null)
            {
                animator.Play("FadeOut");
            }
            else
            {
                animator.Play("NarrState");
            }
            base.Init(metadata);
            IsDone = false;

            //2. 사이즈 확인
            UnityEngine.UI.Text text = DialogText.GetTextComponent();

            // Temporarily shows the whole text so the preferred size covers the full string.
            SetStringLength(DialogText.TextString.Length);

            RectTransform bubbleBoxSize = bubbleBox.rectTransform;
            float edgeWidth = text.preferredWidth;
            float edgeHeight = text.preferredHeight;
            if (edgeWidth > text.rectTransform.sizeDelta.x)
            {
                //width는 더 넘어가지 않는다.
                edgeWidth = text.rectTransform.sizeDelta.x;
                // Example: a preferred width of 900 on a 300-wide rect gives ratio 3 and ratioInt
                // (int)2.5 = 2, so with font size 24 the height grows by 24.
                var ratio = text.preferredWidth / text.rectTransform.sizeDelta.x;
                int ratioInt = (int)(ratio - 0.5f);
                edgeHeight += (text.fontSize * ratioInt) * 0.5f;
                //실제 크기를 구해서 row의 몫을 구해낸 후
                //폰트 사이즈의 절반정도 추가해 본다.
            }
            const float MIN_WIDTH = 120.0f;
            if (edgeWidth < MIN_WIDTH)
            {
                //120이 최소 값
                edgeWidth = MIN_WIDTH;
            }

            // Adds 40 of width padding and 30 of height padding: a 300 by 84 text gives a 340 by
            // 114 bubble.
            bubbleBoxSize.sizeDelta = new Vector2(edgeWidth + 40.0f, edgeHeight + 30.0f);
            // Hides the text again so printing starts from empty.
            SetStringLength(0);

            RefreshUI();
        }

        void Awake()
        {
            // Get all state behaviours from animator
            var states = animator.GetBehaviours<FadePanelFadeState>();

            // Initialize each state behaviour with event handler
            foreach (var state in states)
            {
                state.Init(FadeStared, FadeFinished);
            }
        }

        void FadeStared()
        {
            isFade = true;
        }
        void FadeFinished()
        {
            isFade = false;
            // Only the closing fade, started after IsDone is set, hides the panel; opening fades
            // leave it shown.
            if (IsDone)
            {
                UIManager.Instance.Hide<NarrationPanel>();
            }
        }
    }
}
