/*
 * Scrolls a ScrollRect's horizontal position back and forth between 0 and 1 so a guide text keeps
 * moving. The content parent's width is recomputed from the viewport and text sizes whenever one
 * of those measurements or scales changes, and the scroll speed is scaled by that width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GuideScroller : UI
    {
    
        [SerializeField]
        ScrollRect scrollRerct;
        [SerializeField]
        RectTransform parent;
        [SerializeField]
        RectTransform textTransform;
        [SerializeField]
        float addSize;
        [SerializeField]
        bool refresh;

        [SerializeField]
        private float customScrollSpeed = 1;

        float scrollSpeed = 1;

        // value
        RectTransform   scrollRerctTransform;
        float scrollWidth;
        float scrollScale;
        float textWidth;
        float textScale;
        float parentScale;
        float scorllPos;
        bool isScollUp = true;

        void Awake()
        {
            scrollRerctTransform = scrollRerct.GetComponent<RectTransform>();
            OnDataChage();
        }

        /// <summary>
        /// Caches the current sizes so Update can detect changes, then sizes the parent in its own
        /// local units. With every scale at 1 and addSize 50, a 600-wide text in a 400-wide
        /// viewport gives 650, and a 300-wide text gives 800 - 300 = 500, so the content is still
        /// wider than the viewport.
        /// </summary>
        void OnDataChage()
        {
            scrollWidth = scrollRerctTransform.rect.width;
            scrollScale = scrollRerctTransform.localScale.x;
            textWidth = textTransform.rect.width;
            textScale = textTransform.localScale.x;
            parentScale = parent.localScale.x;


            float scrollTrueSize = scrollWidth * scrollScale;
            float textTrueSize = textWidth * textScale * parentScale * scrollScale;

            float newWidth = 0;
            if ( textTrueSize > scrollTrueSize)
            {
                newWidth = (textTrueSize + addSize) / parentScale / scrollScale;
            }
            else
            {
                newWidth = (scrollTrueSize * 2 - textTrueSize) / parentScale / scrollScale;
            }
            parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
            // Dividing by the width makes wider content take proportionally longer to cross: with
            // customScrollSpeed 1 and width 500, the position moves 0.002 per second.
            scrollSpeed = customScrollSpeed / newWidth;

            refresh = false;
        }

        // Update is called once per frame
        void Update()
        {
            // Uses exact float comparison against the cached values; setting the inspector flag
            // refresh also forces a recompute.
            if (scrollWidth != scrollRerctTransform.rect.width 
                || scrollScale != scrollRerctTransform.localScale.x
                || textWidth != textTransform.rect.width
                || textScale != textTransform.localScale.x
                || parentScale != parent.localScale.x
                || refresh
                )
            {
                OnDataChage();
            }

            if(isScollUp)
            {
                scorllPos += scrollSpeed * Time.deltaTime;
                // The position can pass slightly beyond 1 or 0 before the direction flips on that
                // frame.
                if(scorllPos > 1)
                {
                    isScollUp = !isScollUp;
                }
            }
            else
            {
                scorllPos -= scrollSpeed * Time.deltaTime;
                if (scorllPos < 0)
                {
                    isScollUp = !isScollUp;
                }
            }

            scrollRerct.horizontalNormalizedPosition = scorllPos;
        }
    }
}
