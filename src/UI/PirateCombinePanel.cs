/*
 * Older merge screen. Material cards are added with AddMaterialPirate, then RefreshUI lays out one
 * coin per material and checks the gold cost from the Combine row for the first material's grade.
 * Pressing evolve only sets a flag; Update sends the Combine request once resources are loaded.
 * PiratesCombieSucceed receives the resulting card and starts a timed sequence: the material coins
 * fly to the center, hammer, shake and grade effects play, and then the new coin and a close
 * button that opens its info are revealed.
 */
using Galrolio;
using Data;
using Effect;
using static Enums.Common;
using Metadata;
using Card = Data.Card;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("PirateCombinePanel")]
    public class PirateCombinePanel : UI
    {
        // Prefab_References
        [SerializeField]
        UIImageText needMoneyImageText;
        [SerializeField]
        Transform hammerPos;
        [SerializeField]
        Transform mainCoinPos;
        [SerializeField]
        Transform[] subCoinOddPoses;
        [SerializeField]
        Transform[] subCoinEvenPoses;
        [SerializeField]
        Util.TableText noticeText;
        [SerializeField]
        GameObject evolutionButton;
        [SerializeField]
        GameObject closeButton;
        [SerializeField]
        GameObject succeedCloseButton;
        [SerializeField]
        UIImageText goldImageText;

        // Property
        Combine CombineMeta;
        List<Card> materialPirates = new List<Card>();
        List<Transform> activedPoses = new List<Transform>();
        Card CombinedCharacter;
        /// <summary>
        /// coinWaitTime is the pause after each coin's arrival effect; coinMoveTime is the flight
        /// duration of one coin.
        /// </summary>
        float coinWaitTime = 1.0f;
        float coinMoveTime = 0.18f;

        /// <summary>
        /// These three flags gate Update, which sends the request only after the evolve click and
        /// the resource load. directionStarted keeps it from being sent again on later frames.
        /// </summary>
        bool directionStarted = false;
        bool onclickEvoution = false;
        bool resourceLoaded = false;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            // Once the result is shown, escape takes the success-close path and opens the new
            // card's info instead of just closing.
            if (succeedCloseButton.activeSelf)
            {
                OnClickSucceedCloseButton();
            }
            else
            {
                OnClickClose();
            }
        }

        void Awake()
        {
            ResourceManagerNew.Instance.Load(this);
            resourceLoaded = true;
        }

        public void ResourceLoaded()
        {
            resourceLoaded = true;
        }

        public void AddMaterialPirate(Card data)
        {
            materialPirates.Add(data);
        }

        public override void RefreshUI()
        {
            goldImageText.SetNum((int)UserDataManager.Instance.GameMoney);
            // Even and odd material counts use separate position sets; for example, 3 materials
            // use subCoinOddPoses[0..2]. The chosen array must hold at least as many entries as
            // there are materials.
            Transform[] coinPoses = null;
            // 선물 갯수에따른 좌표 대입
            if (materialPirates.Count % 2 == 0)
            {
                coinPoses = subCoinEvenPoses;
            }
            else
            {
                coinPoses = subCoinOddPoses;
            }
            // 선물 갯수 만큼 세력코인 생성 및 좌표 부여
            for (int i = 0; i < materialPirates.Count; i++)
            {
                UICoin2D uiCoin = UIManager.Instance.Create<UICoin2D>();
                uiCoin.Init(materialPirates[i], true);
                uiCoin.transform.SetParent(coinPoses[i], false);
                // EvolutionCoroutine later moves and destroys these remembered positions.
                activedPoses.Add(coinPoses[i]);
            }

            // 재료 캐릭터 Grade를 통해 Combine 값을 가져옴.
            CombineMeta = TableDataManager.GetMetadata<Combine>(materialPirates[0].Rank.Grade);

            needMoneyImageText.SetNum(CombineMeta.Gold);
            // When gold is short, the notice text is shown and the evolve button is hidden, so the
            // request can't be started.
            if ((int)UserDataManager.Instance.GameMoney < CombineMeta.Gold)
            {
                noticeText.Init(Enums.TextCategory.System, 4);
                evolutionButton.SetActive(false);
            }
        }

        private void Update()
        {
            // The shake runs every frame, regardless of the gates below.
            UpdateShake();
            if (directionStarted)
            {
                return;
            }
            if (!onclickEvoution)
            {
                return;
            }
            if (!resourceLoaded)
            {
                return;
            }

            directionStarted = true;
            Message.Module.Port.Combine combine = new Message.Module.Port.Combine();
            // The rank comes from the table row, and each material is sent by its UID.
            combine.Rank = CombineMeta.Rank;
            foreach (Card card in materialPirates)
            {
                combine.Materials.Add(card.schemadata.UID);
            }

            Network.Write(combine, true);
        }

        public static void PiratesCombieSucceed(Card combinedCard)
        {
            // If this panel is no longer open, the result card is not shown.
            PirateCombinePanel panel;
            if (UIManager.Instance.TryGetPanel(out panel))
            {
                panel.CombinedCharacter = combinedCard;
                // The new card's resources are loaded before the sequence creates its coin.
                ResourceManagerNew.Instance.Load(combinedCard);
                panel.PostLoad();
            }
        }

        public void PostLoad()
        {
            StartCoroutine(EvolutionCoroutine());
        }

        public IEnumerator EvolutionCoroutine()
        {
            // 메이져 코인 재료에 의해 사라지기전에 미리 만들어 놓음.
            goldImageText.SetNum((int)UserDataManager.Instance.GameMoney);
            // The result coin is created up front but kept hidden until the material coins are
            // destroyed at the end.
            UICoin2D mainCoin = UIManager.Instance.Create<UICoin2D>();
            mainCoin.Init(CombinedCharacter, true);
            mainCoin.transform.SetParent(mainCoinPos, false);
            mainCoin.gameObject.SetActive(false);
            foreach (Transform pos in activedPoses)
            {
                // Coins start 0.05 s apart and fly in parallel; the loop does not wait for them to
                // arrive.
                StartCoroutine(CoinMoveCoroutine(pos, mainCoinPos));
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.7f);

            //승급시 망치 이펙트
            BaseEffect hammer_Former_Effect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Hammer", gameObject, hammerPos.gameObject);

            yield return new WaitForSeconds(0.3f);

            ShackPanel();

            yield return new WaitForSeconds(0.6f);

            // Grades 1 to 6 each have their own effect; any other grade gets none.
            switch (CombinedCharacter.Rank.Grade)
            {
                case 1:
                    BaseEffect promotion_GradeOne = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_1", mainCoinPos.gameObject, mainCoinPos.gameObject);
                    break;
                case 2:
                    BaseEffect promotion_GradeTwo = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_2", mainCoinPos.gameObject, mainCoinPos.gameObject);
                    break;
                case 3:
                    BaseEffect promotion_GradeThree = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_3", mainCoinPos.gameObject, mainCoinPos.gameObject);
                    break;
                case 4:
                    BaseEffect promotion_GradeFour = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_4", mainCoinPos.gameObject, mainCoinPos.gameObject);
                    break;
                case 5:
                    BaseEffect promotion_GradeFourive = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_5", mainCoinPos.gameObject, mainCoinPos.gameObject);
                    break;
                case 6:
                    BaseEffect promotion_GradeSix = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Employment_6", mainCoinPos.gameObject, mainCoinPos.gameObject);
                    break;
            }
            foreach (Transform pos in activedPoses)
            {
                // Destroys the position objects themselves, along with the material coins parented
                // under them.
                Destroy(pos.gameObject);
            }
            mainCoin.gameObject.SetActive(true);
            succeedCloseButton.SetActive(true);
            yield break;
        }

        public IEnumerator CoinMoveCoroutine(Transform coin, Transform target)
        {
            // Moves the position transform, and with it the child coin, by a fixed share of the
            // world-space gap per step. With timeGape 0.02 and coinMoveTime 0.18, speed is about
            // 0.111 and the loop runs about 8 times, covering roughly 8/9 of the gap before the
            // final snap to the target.
            Vector3 sgap = coin.position - target.position;
            Vector3 gap = coin.localPosition - target.localPosition;
            float timeGape = 0.02f;
            float speed = timeGape / coinMoveTime;
            float timer = timeGape;
            while (timer < coinMoveTime)
            {
                coin.position -= sgap * speed;
                gap = coin.localPosition - target.localPosition;
                yield return new WaitForSeconds(timeGape);
                timer += timeGape;
            }
            coin.position = target.position;
            yield return new WaitForEndOfFrame();
            // The arrival effect plays on the coin once it is in place.
            BaseEffect Promotion_Coin = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Promotion_Coin", gameObject, coin.gameObject);
            yield return new WaitForSeconds(coinWaitTime);
            yield break;
        }

        public void OnClickClose()
        {
            // Ignored after evolve has been pressed, since that hides the close button.
            if (!closeButton.activeSelf)
            {
                return;
            }

            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        public void OnClickEvolution()
        {
            onclickEvoution = true;
            evolutionButton.SetActive(false);
            closeButton.SetActive(false);
        }

        public void OnClickSucceedCloseButton()
        {
            PiratesManage.PiratesManagePanel piratesManageUI;
            if (UIManager.Instance.TryGetPanel( out piratesManageUI))
            {
                // Switches the manage panel to the merged card's info state before this panel
                // closes.
                piratesManageUI.ChangeState(typeof(PiratesManage.PirateInfoState), CombinedCharacter, true);
            }
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        void Close()
        {
            UIManager.Instance.Hide<PirateCombinePanel>();
        }

        [SerializeField]
        Transform panelBord;

        public void ShackPanel()
        {
            // Starts the decaying shake that UpdateShake reads.
            oscillationTime = 0.8f;
            shakePower = 120.0f;
        }
        float oscillationTime;
        float shakePower;
        void UpdateShake()
        {
            if (oscillationTime > 0)
            {
                oscillationTime -= Time.deltaTime;
                // Amplitude falls with the square of the remaining time. At the start it is 0.8² ×
                // 120 = 76.8, so offsets are drawn from ±38.4; when time runs out, the board snaps
                // back to its origin.
                float power = oscillationTime * oscillationTime * shakePower;
                float x = Random.Range(-power * 0.5f, power * 0.5f);
                float y = Random.Range(-power * 0.5f, power * 0.5f);

                if (panelBord != null)
                {
                    panelBord.localPosition = new Vector3(x, y, 0);
                }
            }
            else
            {
                if (panelBord != null)
                {
                    panelBord.localPosition = new Vector3(0, 0, 0);
                }
            }
        }
    }
}
