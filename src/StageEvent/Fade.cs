/*
 * Shows the fade panel with a duration and colour taken from the event parameters and runs a fade
 * in or a fade out. The number of parameters selects the layout. Check can wait until the fade
 * ends, and it hides the panel after a fade in.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;

namespace StageEvent
{
    public class Fade : StageEvent
    {
        bool fade;      // fade in인다 false, fade out이다 true
        bool wateState;
        FadePanel fadePanel;
        Color color;
        Image image;
        float time = 0.25f;

        public Fade()
        {
        }

        public override void Init(string[] paramStrins)
        {
            // bool.Parse accepts only "true" or "false" in any letter case, around which
            // whitespace is allowed, and it throws on any other text.
            fade = bool.Parse(paramStrins[1]);
            wateState = bool.Parse(paramStrins[2]);

            if (paramStrins.Length == 4)        // 시간 (100 = 1초, 검정색으로)
            {
                time = 0.01f * float.Parse(paramStrins[3]);

                color = Color.black;
            }
            else if (paramStrins.Length == 6)   // 색깔 (255, 255, 255), 기본시간으로
            {
                time = 0.25f;

                // Each colour channel is given as 0 to 255 and divided down to 0 to 1. Alpha is
                // not set here, so on a fresh event it keeps the default Color's 0.
                color.r = float.Parse(paramStrins[3]) / 255;
                color.g = float.Parse(paramStrins[4]) / 255;
                color.b = float.Parse(paramStrins[5]) / 255;
            }
            else if (paramStrins.Length == 7)   // 시간(100), 색깔
            {
                time = 0.01f * float.Parse(paramStrins[3]);

                color.r = float.Parse(paramStrins[4]) / 255;
                color.g = float.Parse(paramStrins[5]) / 255;
                color.b = float.Parse(paramStrins[6]) / 255;
            }
            else                                // 아무것도 아냐!! 기본값으로 세팅한다!! 0.25. black
            {
                time = 0.25f;

                color = Color.black;
            }
        }

        public override void Start()
        {
	        fadePanel = UIManager.Instance.Show<FadePanel>();
            fadePanel.SetTime(time);

            // The Image is looked up once and then reused by later Start calls.
            if (image == null)
                image = fadePanel.GetComponent<Image>();

            // When the panel has no Image component, the colour is not applied.
            if (image != null)
                image.color = color;

            if (fade == true)
                fadePanel.FadeOut();
            else
                fadePanel.FadeIn();
        }

		public override bool Check()
		{
            // With wateState true, Check stays false while the panel reports that it is still
            // fading.
            if (wateState == true && fadePanel != null && fadePanel.IsFade == true)
                return false;

            // Only a fade in hides the panel on completion. After a fade out the panel stays
            // shown.
            if(fade == false)
                UIManager.Instance.Hide<FadePanel>();

			return true;
		}

        public override void Destroy()
        {
            
        }
    }
}
