/*
 * Animates one character's experience gain on the result screen. Init sets the start and target
 * experience, caps both level and target at the user's pirate level, and derives a per-second rate
 * from ExpUpTime. Update then adds experience each frame, refreshes the level text and gauges,
 * plays the panel's level-up effect on each level gained, and disables the component once
 * ExpUpTime has elapsed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Clear
{
    public class ClearPanelCharacterSlot : MonoBehaviour 
    {
        [SerializeField]
        UIImageText rankText;
        [SerializeField]
        Text nameText;
        [SerializeField]
        UIImageText levelText;
        [SerializeField]
        GameObject expBordNormal;
        [SerializeField]
        GameObject expBordCurrent;
        [SerializeField]
        Image normalGaugeImage;
        [SerializeField]
        Image levelUpGaugeImage;

        [SerializeField]
        public float ExpUpTime = 0.8f;

        float NowExp;
        float TargetExp;
        float ExpGap;
        ClearPanel panel;
        int lastLevel;

        float timer = 0;
        
        public void Init(Data.Card characterData, int exp)
        {
            NowExp = characterData.TrainExp+characterData.schemadata.Exp;
            TargetExp = NowExp + exp;
            // This is a rate per second: 80 experience over 0.8 s gives 100 per second. ExpUpTime
            // must be set before Init is called.
            ExpGap = (float)exp / ExpUpTime;
            
            if (characterData.GetName() == null) 
            {
                nameText.text = "NameTableError";
            } 
            else 
            {
                nameText.text = characterData.GetName ();
            }
            rankText.SetNum(characterData.Rank.Grade);

			lastLevel = characterData.Level;
            if (UserDataManager.Instance.UserLevelData != null)
            {
                lastLevel = Mathf.Min(lastLevel, UserDataManager.Instance.UserLevelData.PiratesLv);
                
                if (lastLevel>= UserDataManager.Instance.UserLevelData.PiratesLv)
                {
                    levelText.FontColor = Color.red;
                    normalGaugeImage.fillAmount = 1;
                    levelUpGaugeImage.fillAmount = 1;
                    
                    normalGaugeImage.gameObject.SetActive(false);
                    levelUpGaugeImage.gameObject.SetActive(true);
                }
                else
                {
                    normalGaugeImage.fillAmount = Data.Card.GetExpRate(NowExp);
                    levelUpGaugeImage.fillAmount = Data.Card.GetExpRate(NowExp);
                }
                levelText.SetNum(lastLevel);
                
                // If the gain would reach the cap level, the target becomes that level's minimum
                // experience, so the bar stops at the cap.
                if (Data.Card.GetLevelByExp((int)TargetExp)>= UserDataManager.Instance.UserLevelData.PiratesLv)
                {
                    TargetExp = Data.Card.GetMinExpByLevel(UserDataManager.Instance.UserLevelData.PiratesLv);
                }
            }
            // The panel supplies the level-up effect template it created in its Awake.
            panel = UIManager.Instance.Get<ClearPanel>();
        }
        
        /// <summary>
        /// Enabling the component switches to the highlighted board, and Update switches back when
        /// the animation finishes.
        /// </summary>
        void OnEnable ()
        {
            expBordNormal.SetActive(false);
            expBordCurrent.SetActive(true);
        }
        
        void Update () 
        {
            if (UserDataManager.Instance.UserLevelData==null)
            {
                return;
			}

			NowExp += ExpGap*Time.deltaTime;
			
			timer+=Time.deltaTime;
			
			int nowLevel = Data.Card.GetLevelByExp((int)NowExp);
			
			// Once ExpUpTime has passed, experience snaps to TargetExp and the component disables
			// itself. The rest of this frame still draws the final level.
			if (timer >= ExpUpTime)
			{
				NowExp = TargetExp;
				expBordNormal.SetActive (true);
				expBordCurrent.SetActive (false);
				this.enabled = false;
			}
			
			
			
			int curLevel = Data.Card.GetLevelByExp((int)NowExp);

			// Capping keeps the level and its effect from going past the pirate level, even though
			// NowExp can run beyond a capped TargetExp before the snap.
			curLevel = Mathf.Min(curLevel, UserDataManager.Instance.UserLevelData.PiratesLv);

			if (curLevel>lastLevel)
			{
				Effect.BaseEffect.CreateEffectFromPrefab(panel.levelUpEffectPrefap.gameObject, this.gameObject, levelText.gameObject);
				
				normalGaugeImage.gameObject.SetActive(false);
				levelUpGaugeImage.gameObject.SetActive(true);
			}
			lastLevel = curLevel;
			
			if (curLevel>= UserDataManager.Instance.UserLevelData.PiratesLv)
			{
				levelText.FontColor = Color.red;
				normalGaugeImage.fillAmount = 1;
				levelUpGaugeImage.fillAmount = 1;
			}
			else
			{
				normalGaugeImage.fillAmount = Data.Card.GetExpRate(NowExp);
				levelUpGaugeImage.fillAmount = Data.Card.GetExpRate(NowExp);
			}
			levelText.SetNum(curLevel);
		}
    }
}
