/*
 * HUD for the pole fishing minigame: callers push the fever gauge, score and combo through the
 * setters, while FixedUpdate fills the timer image against the time given to SetMaxTime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("PoleFishingModePanel")]
    public class PoleFishingModePanel : MonoBehaviour
    {
        [SerializeField]
        private Image feverGauge;

        [SerializeField]
        private Image timerImage;

        [SerializeField]
        private UIImageText scoreImageText;

        [SerializeField]
        private UIImageText comboImageText;

        //미니게임 최대 시간
        private float maxTime;

        private float timer;

        public void SetMaxTime(float maxTime)
        {
            this.maxTime = maxTime;
        }

        public void SetFeverGuage(float fillAmount)
        {
            feverGauge.fillAmount = fillAmount;
        }

        public void SetScore(int score)
        {
            scoreImageText.SetNum(score);
        }

        public void SetCombo(int combo)
        {
            comboImageText.SetNum(combo);
        }

        private void FixedUpdate()
        {
            // Advances by a fixed 0.04 per physics step; with maxTime 20 the image is half full
            // after 250 steps and full after 500.
            timer += 0.04f;
            timerImage.fillAmount = timer / maxTime;
        }
    }
}
