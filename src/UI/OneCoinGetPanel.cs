/*
 * Plays a short reveal in which a piece coin is replaced by the coin of the item or pirate it
 * becomes. The public Init picks the item or pirate overload by the runtime type of cardData. That
 * overload sets the caption, creates the hidden result coin and records its rank in grade; the
 * private Init then creates the piece coin and starts EvolutionCoroutine. The coroutine waits,
 * plays a rank-specific effect, swaps which coin is visible, waits again and hides the panel
 * through UIManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Enums;
using Effect;

namespace UI
{
    /// <summary>
    /// 진화 가능전환시 해골조각 -> 해골 슈드!
    /// </summary>
    [UIManager.UIAtt("OneCoinGetPanel")]
    public class OneCoinGetPanel : MonoBehaviour
    {
        [SerializeField] private Transform coinParent;
        [SerializeField] private UnityEngine.UI.Text coinGetText;

        private GameObject pieceCoinObject;
        private GameObject resultCoinObject;
        /// <summary>
        /// Rank of the result coin: values 1 to 6 select an effect, and any other value plays none.
        /// </summary>
        private int grade = 0;

        /// <summary>
        /// A null cardData, or one of any other type, matches neither check and does nothing.
        /// </summary>
        public void Init(Data.Item peaceData, object cardData)
        {
            if (cardData is Data.Item)
            {
                Init(peaceData, cardData as Data.Item);
            }

            if (cardData is Data.Card)
            {
                Init(peaceData, cardData as Data.Card);
            }
        }
        
        public void Init(Data.Item peaceData, Data.Item itemData)
        {
            // Returning here means no coins are created and the coroutine never starts, so the
            // panel does not hide itself.
            if (itemData == null || coinGetText == null)
            {
                return;
            }
            
            // Text 328 in the System category is used as a template with the item's name
            // substituted in; the pirate overload uses text 327 in the same way.
            coinGetText.text = TableDataManager.GetMetadata<Metadata.Text>(
                new Metadata.Text.Key(TextCategory.System, 328)).GetSubstituteText(itemData.GetName());
            
            UICoinItem itemCoin = UIManager.Instance.Create<UICoinItem>(coinParent);
            itemCoin.Init(itemData);
            resultCoinObject = itemCoin.gameObject;
            // Starts hidden; the coroutine shows it at the moment it hides the piece coin.
            resultCoinObject.SetActive(false);
            grade = itemCoin.Metadata.Rank;
            
            // The piece coin is created after the result coin, under the same parent.
            Init(peaceData);
        }
        
        public void Init(Data.Item peaceData, Data.Card pirateData)
        {
            if (pirateData == null || coinGetText == null)
            {
                return;
            }
            coinGetText.text = TableDataManager.GetMetadata<Metadata.Text>(
                new Metadata.Text.Key(TextCategory.System, 327)).GetSubstituteText(pirateData.GetName());
            
            UICoin2D pirateCoin = UIManager.Instance.Create<UICoin2D>(coinParent);
            pirateCoin.Init(pirateData);
            resultCoinObject = pirateCoin.gameObject;
            resultCoinObject.SetActive(false);
            grade = pirateCoin.Metadata.Rank;

            Init(peaceData);
        }
        
        private void Init(Data.Item peaceData)
        {
            UICoinItem pieceCoin = UIManager.Instance.Create<UICoinItem>(coinParent);
            pieceCoin.Init(peaceData);
            pieceCoinObject = pieceCoin.gameObject;
            
            // Load is called with the panel itself before PostLoad starts the timed sequence.
            ResourceManagerNew.Instance.Load(this, true);
            PostLoad();
        }

        private void PostLoad()
        {
            enabled = true;
            StartCoroutine(EvolutionCoroutine());
        }

        /// <summary>
        /// The sequence takes about 2.9 seconds of scaled time: 0.8 s before the effect, 0.6 s
        /// before the swap and 1.5 s before hiding. For example, grade 3 plays the third promotion
        /// effect under coinParent.
        /// </summary>
        public IEnumerator EvolutionCoroutine()
        {
            //Effect
            yield return new WaitForSeconds(0.8f);

            switch (grade)
            {
                case 1:
                    BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_1",
                        gameObject, coinParent.gameObject, null);
                    break;
                case 2:
                    BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_2",
                        gameObject, coinParent.gameObject, null);
                    break;
                case 3:
                    BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_3",
                        gameObject, coinParent.gameObject, null);
                    break;
                case 4:
                    BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_4",
                        gameObject, coinParent.gameObject, null);
                    break;
                case 5:
                    BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_5",
                        gameObject, coinParent.gameObject, null);
                    break;
                case 6:
                    BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_6",
                        gameObject, coinParent.gameObject, null);
                    break;
            }

            yield return new WaitForSeconds(0.6f);

            // Both coin objects must have been set by an Init overload before this point.
            pieceCoinObject.SetActive(false);
            resultCoinObject.SetActive(true);

            yield return new WaitForSeconds(1.5f);

            UIManager.Instance.Hide<OneCoinGetPanel>();
        }
    }
}
