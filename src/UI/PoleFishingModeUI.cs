/*
 * A one-second timing gauge that follows a character: Init attaches the SyncPosition to that
 * character, Update fills the gauge and destroys the object once a second has passed, and
 * GetScoreOfTime turns the elapsed time into points.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI
{
    [UIManager.UIAtt("PoleFishingModeUI")]
    public class PoleFishingModeUI : MonoBehaviour
    {
        [SerializeField]
        private Image gaugeImage;

        [SerializeField]
        private SyncPosition posSyncer;

        private float timer;
        
        public Character Character;

        public void Init(Character character)
        {
            this.Character = character;
            posSyncer = gameObject.GetComponent<SyncPosition>();
            posSyncer.Init(character.gameObject);
        }

        //몇점을 받을지 반환.
        public int GetScoreOfTime()
        {
            // Points peak in the middle band: 3 below 0.125, 5 below 0.25, 7 below 0.5, then 5 and
            // 3 again, so a call at 0.3 gives 7.
            if (timer < 0.125f)
            {
                return 3;
            }
            else if (timer < 0.25f)
            {
                return 5;
            }
            else if (timer < 0.50f)
            {
                return 7;
            }
            else if (timer < 0.75f)
            {
                return 5;
            }
            else if (timer < 1.00f)
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }

        private void Update()
        {
            timer += Time.deltaTime;

            if (timer >= 1.0f)
            {
                Destroy(gameObject);
                return;
            }

            // The fill equals elapsed seconds, since the gauge spans one second.
            gaugeImage.fillAmount = timer;



        }
    }
}
