/*
 * Drives the equipment enhancement screen. It shows the item's current stats beside a preview one
 * level higher and reads the scroll and gold cost from the EquipmentLv table. Both enhance buttons
 * are grayed when enhancing is blocked or resources fall short. A click opens a confirm popup;
 * confirming sets onclickEvoution and hides the buttons, and the next Update with resources loaded
 * sends one EnhanceItem message. The reply arrives through the static RecieveMessege, which runs
 * EvolutionCoroutine on the open panel to play hammer, shake and success effects before RefreshUI
 * resets the flags and re-reads costs. Shake state is shared between ShackPanel, which sets it,
 * and UpdateShake, which runs every frame.
 */
using UnityEngine;
using Enums;
using static Enums.CardMeta;
using static Enums.Common;
using Schema.Enums;
using UI.Popup;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("ItemEnhancePanel")]
    public class ItemEnhancePanel : UI
    {
        // Gold
        [Header("Gold")]
        [SerializeField]
        UIImageText goldText;
        // SkullGem
        [Header("SkullGem")]
        [SerializeField]
        UIImageText gemText;

        /// <summary>
        /// Assigned to both enhance button images whenever enhancing is blocked, and set back to
        /// null when the costs are met.
        /// </summary>
        [SerializeField]
        Material grayScaleMaterial;
        [SerializeField]
        Text noticeText;
        [SerializeField]
        GameObject notneedMoneyImage;
        [SerializeField]
        UIImageText needMoneyImageText;
        [SerializeField]
        GameObject notneedScrollImage;
        [SerializeField]
        UIImageText needScrollImageText;
        [SerializeField]
        UIImageText haveScrollImageText;

        [SerializeField]
        Transform hammerPos;
        [SerializeField]
        Transform mainCoinPos;
        [SerializeField]
        Transform subCoinPos;
        [SerializeField]
        ItemInfo dataNowInfo;
        [SerializeField]
        ItemInfo dataPreviewInfo;
        [SerializeField]
        GameObject buttons;
        [SerializeField]
        Transform panelBord;
        [SerializeField]
        Image enhanceButtonImage;
        [SerializeField]
        Image primiumEnhanceButtonImage;
        [SerializeField]
        Text enhanceButtonText;

        /// <summary>
        /// The coin widgets are created once under mainCoinPos and subCoinPos on the first
        /// RefreshUI and are only refreshed after that.
        /// </summary>
        UICoinItem mainCoin;
        UICoinItem marerialCoin;

        Data.Item enhanceItemData;
        /// <summary>
        /// A separate Item built from a duplicated schema of enhanceItemData, so changing its level
        /// for the preview leaves the real item untouched; it is created once and reused on later
        /// refreshes.
        /// </summary>
        Data.Item enhanceItemPreviewData;
        /// <summary>
        /// Level the preview currently shows; SetPreviewInfo keeps it at 0 or above and, when
        /// raising it, at a level that has an EquipmentLv row.
        /// </summary>
        int previewLevel;
        Data.Item materialItemData;
        /// <summary>
        /// onclickEvoution marks a confirmed request waiting to be sent and evolutionStarted marks
        /// it as sent, so Update writes the message only once until RefreshUI or EnhanceCancel
        /// clears both.
        /// </summary>
        bool evolutionStarted;
        bool onclickEvoution;
        bool resourceLoaded;
        bool isPremium;

        /// <summary>
        /// Remaining shake time in seconds and its strength, set by ShackPanel and used up by
        /// UpdateShake every frame.
        /// </summary>
        float oscillationTime;
        float shakePower;
        /// <summary>
        /// True only when RefreshUI found enough scrolls and gold; OnClickEvolution refuses clicks
        /// while it is false.
        /// </summary>
        bool btnActieved;

        public delegate void Calback();

        Calback calback;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        private void Awake()
        {
            // resourceLoaded is set to true right after Load is called, and ResourceLoaded sets it
            // again; Update sends nothing while it is false.
            ResourceManagerNew.Instance.Load(this, true);
            resourceLoaded = true;
        }

        public void ResourceLoaded()
        {
            resourceLoaded = true;
        }

        /// <summary>
        /// Must be called before the panel is used, because Update, RefreshUI and the coin widgets
        /// all read enhanceItemData and materialItemData. The gold and gem labels are filled here
        /// and refreshed again only at the start of EvolutionCoroutine.
        /// </summary>
        public void Init(Data.Item enhanceItemData, Data.Item materialData)
        {
            if (enhanceItemData.OwnerData != null)
            {
                Util.Debug.Log("have owner");
            }

            this.enhanceItemData = enhanceItemData;
            materialItemData = materialData;

            goldText.SetNum((int)UserDataManager.Instance.GameMoney);
            gemText.SetNum((int)UserDataManager.Instance.CashMoney);
            RefreshUI();
        }

        /// <summary>
        /// Lets controls step the preview up or down from the level it now shows, for example by +1
        /// or -1.
        /// </summary>
        public void AddPreViewLevel(int addLevel)
        {
            SetPreviewInfo(previewLevel + addLevel);
        }

        /// <summary>
        /// When raising, each level from previewLevel + 1 up to the target is checked against
        /// EquipmentLv, and the walk stops at the first missing row. Example: previewLevel 3,
        /// target 5, a row exists for 4 but not for 5, so previewLevel ends at 4. Lowering skips
        /// the table and only clamps at 0, so -1 becomes 0.
        /// </summary>
        void SetPreviewInfo(int level)
        {


            if (level > previewLevel)
            {
                //+1일떄
                for (int num = previewLevel + 1; num <= level; num++)
                {
                    var enhanceMeta = TableDataManager.GetMetadata<Metadata.EquipmentLv>
                        (new Metadata.EquipmentLv.Key(enhanceItemPreviewData.metadata.CharType, num));

                    //아니면 강화 가능한 최고치
                    if (null == enhanceMeta)
                        break;

                    previewLevel = num;
                }
            }
            else
            {
                //-1일 때
                previewLevel = Mathf.Max(0, level);
            }


            // Only the Weapon and Armor types write the level into the preview schema; for any
            // other type the schema level stays as it was, but the info is still refreshed.
            switch (enhanceItemPreviewData.metadata.CharType)
            {
                case Enums.CardMeta.CardType.Weapon:
                    enhanceItemPreviewData.schemadata.WeaponLv = previewLevel;
                    break;
                case Enums.CardMeta.CardType.Armor:
                    enhanceItemPreviewData.schemadata.ArmorLv = previewLevel;
                    break;
            }
            // Refresh runs after the schema change and before dataPreviewInfo.Init, so the preview
            // widget is built from the updated item.
            enhanceItemPreviewData.Refresh();
            dataPreviewInfo.Init(enhanceItemPreviewData, null);
        }

        public void SetCallback(Calback calback)
        {
            this.calback = calback;
        }

        /// <summary>
        /// Clears both request flags first, so the refresh at the end of EvolutionCoroutine lets a
        /// new enhancement be queued.
        /// </summary>
        public override void RefreshUI()
        {
            onclickEvoution = false;
            evolutionStarted = false;

            //텍스트 변경
            Metadata.Text textData = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 603));
            if (null != textData)
            {
                // The notice text is filled from the material's RangeAttackPeriod and
                // RangeAttackRange values.
                noticeText.text = textData.GetSubstituteText(materialItemData.metadata.RangeAttackPeriod, materialItemData.metadata.RangeAttackRange);
            }

            //데이터 정보 갱신
            dataNowInfo.Init(enhanceItemData, null);
            int enhanceLevel = 0;

            //임시 데이터 갱신 후 창에 갱신
            if (enhanceItemPreviewData == null)
            {
                Schema.Data.Character previewSchema = Data.Data.DuplicateSchema(enhanceItemData.schemadata);
                enhanceItemPreviewData = new Data.Item();
                enhanceItemPreviewData.Init(previewSchema, null);
            }
            enhanceLevel = enhanceItemData.GetLevel();
            // The preview is always asked for current level + 1. If previewLevel is already at or
            // above that, the lowering branch sets it straight to level + 1.
            SetPreviewInfo(enhanceLevel + 1);

            //코인 초기화
            if (null == mainCoin)
            {
                mainCoin = UIManager.Instance.Create<UICoinItem>(mainCoinPos);
                mainCoin.Init(enhanceItemData, true);
            }
            else
            {
                mainCoin.RefreshUI();
            }

            if (null == marerialCoin)
            {
                marerialCoin = UIManager.Instance.Create<UICoinItem>(subCoinPos);
                marerialCoin.Init(materialItemData, true);
            }
            else
            {
                marerialCoin.RefreshUI();
            }

            //버튼 처리
            enhanceButtonImage.gameObject.SetActive(true);

            // The premium button is shown only when the material's RangeAttackPeriod is 0 or less
            // and its RangeAttackRange is above 0; the normal button is always shown.
            primiumEnhanceButtonImage.gameObject.SetActive(materialItemData.metadata.RangeAttackPeriod <= 0
                && (int)materialItemData.metadata.RangeAttackRange > 0);

            //텍스트 처리
            haveScrollImageText.SetNum(materialItemData.schemadata.Count);

            // When IsMaxEnhanced returns false, the cost numbers are replaced by the not-needed
            // images and both buttons are grayed; only the true branch reads the next level's
            // cost.
            if (false == PiratesManage.ItemEnhanceState.IsMaxEnhanced(enhanceItemData))
            {
                needScrollImageText.gameObject.SetActive(false);
                needMoneyImageText.gameObject.SetActive(false);

                notneedMoneyImage.SetActive(true);
                notneedScrollImage.SetActive(true);

                enhanceButtonImage.material = grayScaleMaterial;
                primiumEnhanceButtonImage.material = grayScaleMaterial;
                btnActieved = false;
            }
            else
            {
                // Cost row for current level + 1.
                var enhanceMeta = TableDataManager.GetMetadata<Metadata.EquipmentLv>
                        (new Metadata.EquipmentLv.Key(enhanceItemData.metadata.CharType,
                        enhanceItemData.GetLevel() + 1));

                needScrollImageText.gameObject.SetActive(true);
                needMoneyImageText.gameObject.SetActive(true);

                notneedMoneyImage.SetActive(false);
                notneedScrollImage.SetActive(false);

                // A nonzero Hp on the material overrides the table's scroll count. Example: Hp 0
                // with ScrollCount 3 needs 3 scrolls, while Hp 2 needs 2 whatever the table says.
                var needScrollCount = materialItemData.metadata.Hp == 0 ?
                    enhanceMeta.ScrollCount : materialItemData.metadata.Hp;

                needScrollImageText.SetNum(needScrollCount);
                needMoneyImageText.SetNum(enhanceMeta.Gold);

                //강화 불가
                if (materialItemData.schemadata.Count < needScrollCount
                    || (int)UserDataManager.Instance.GameMoney < enhanceMeta.Gold)
                {

                    NeedMaterial needMaterial =
                          UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.NeedMaterial)
                          as NeedMaterial;

                    if (needMaterial != null)
                    {
                        needMaterial.SetPrice(0, materialItemData.GetName(),
                            materialItemData.schemadata.Count, needScrollCount);
                        needMaterial.SetPrice(1, Currency.Gold,
                            (int)UserDataManager.Instance.GameMoney, enhanceMeta.Gold);
                    }

                    enhanceButtonImage.material = grayScaleMaterial;
                    primiumEnhanceButtonImage.material = grayScaleMaterial;
                    btnActieved = false;
                }
                //강화 가능
                else
                {
                    enhanceButtonImage.material = null;
                    primiumEnhanceButtonImage.material = null;
                    btnActieved = true;
                }
            }
        }

        /// <summary>
        /// The shake runs every frame before the guards. A request is sent only when it is
        /// confirmed, not yet sent and resources are loaded; setting evolutionStarted first keeps
        /// later frames from sending it again.
        /// </summary>
        private void Update()
        {
            UpdateShake();
            if (evolutionStarted)
            {
                return;
            }


            if (!onclickEvoution)
            {
                return;
            }

            if (resourceLoaded == false)
            {
                return;
            }

            evolutionStarted = true;

            Message.Module.Port.EnhanceItem msg =
                new Message.Module.Port.EnhanceItem();

            // When the item has an owner, the owner's UID is sent as the target instead of the
            // item's own UID.
            msg.TargetUID = enhanceItemData.OwnerData == null ? enhanceItemData.schemadata.UID :
                enhanceItemData.OwnerData.schemadata.UID;
            msg.ScrollUID = materialItemData.schemadata.UID;
            msg.Premium = isPremium;
            // Type stays None for card types other than Weapon and Armor.
            msg.Type = Schema.Enums.CharType.Type.None;

            if (enhanceItemData.metadata.CharType == Enums.CardMeta.CardType.Weapon)
            {
                msg.Type = Schema.Enums.CharType.Type.Weapon;
            }
            else if (enhanceItemData.metadata.CharType == Enums.CardMeta.CardType.Armor)
            {
                msg.Type = Schema.Enums.CharType.Type.Armor;
            }

            Galrolio.Network.Write(msg, true);
        }

        /// <summary>
        /// Restores the buttons and clears both flags so the user can confirm again; it does not
        /// re-read the costs.
        /// </summary>
        public void EnhanceCancel()
        {
            buttons.SetActive(true);
            onclickEvoution = false;
            evolutionStarted = false;
        }

        /// <summary>
        /// Entry point for the enhancement reply. It does nothing if no ItemEnhancePanel is open;
        /// otherwise the open panel plays the result.
        /// </summary>
        public static void RecieveMessege(bool premium, int enhanceLevel)
        {
            ItemEnhancePanel ptr;
            if (UIManager.Instance.TryGetPanel(out ptr))
            {
                ptr.StartCoroutine(ptr.EvolutionCoroutine(premium, enhanceLevel));
            }
        }

        //골드, 잼 추가 버튼
        public void OnGoldPlusClick()
        {
            var panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop(1, 1);
        }

        public void OnGemPlusClick()
        {
        }

        //강화 코루틴
        public System.Collections.IEnumerator EvolutionCoroutine(bool premium, int enhanceLevel)
        {
            goldText.SetNum((int)UserDataManager.Instance.GameMoney);
            gemText.SetNum((int)UserDataManager.Instance.CashMoney);
            yield return new WaitForSeconds(0.7f);

            //망치 생성
            if (premium)
            {
                var b1 = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d",
                    "Effect_Weapon_Reinforce_Hammer_2", base.gameObject, hammerPos.gameObject);
            }
            else
            {
                var b1 = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d",
                    "Effect_Weapon_Reinforce_Hammer_1", base.gameObject, hammerPos.gameObject);
            }

            yield return new WaitForSeconds(0.8f);

            ShackPanel();

            //성공 카드
            if (enhanceLevel == 1)
            {
                var b2 = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d",
                    "Effect_Weapon_Reinforce_Success_1", base.gameObject, mainCoinPos.gameObject);
            }
            else if (enhanceLevel > 1)
            {
                var b2 = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d",
                    "Effect_Weapon_Reinforce_Success_2", base.gameObject, mainCoinPos.gameObject);
            }

            yield return new WaitForSeconds(0.6f);

            //성공 했을 대만 +N표시
            if (enhanceLevel >= 0)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d",
                    "Effect_Weapon_Reinforce_PlusNumber", base.gameObject, mainCoinPos.gameObject);
                ObjSpriteText text = eff.ChildObjects[0] as ObjSpriteText;
                text.SetNum(enhanceLevel);
            }
            //레벨 출력 및 이펙트 재생

            mainCoin.RefreshUI();
            // RefreshUI resets the request flags and re-evaluates the costs, and the buttons are
            // shown again so the next enhancement or close is accepted.
            RefreshUI();
            buttons.SetActive(true);
        }

        /// <summary>
        /// Closing is ignored while the buttons are hidden, that is, between a confirm and the end
        /// of the result animation or EnhanceCancel. When enhancing is blocked, the scroll
        /// selection panel is hidden too; Close runs after the close animation.
        /// </summary>
        public void OnClickClose()
        {
            if (!buttons.activeSelf)
                return;
            if (!btnActieved)
            {
                UIManager.Instance.Hide<ItemSelectScrollPanel>();
            }
            SyncAnimation.OnCloseAnim(base.gameObject, Close);
        }

        /// <summary>
        /// The checks run in order: IsMaxEnhanced, then buttons visible, then btnActieved. Premium
        /// shows a popup with the Config.Enhance.Cash price; OK on either popup calls
        /// EvolutionConfirm.
        /// </summary>
        public void OnClickEvolution(bool isPrimium)
        {
            if (PiratesManage.ItemEnhanceState.IsMaxEnhanced(enhanceItemData) == false)
            {
                return;
            }

            if (!buttons.activeSelf)
                return;
            if (!btnActieved)
                return;

            isPremium = isPrimium;

            DefualtPopupStyle popup;
            //프리미엄 강화
            if (isPremium)
            {
                popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancelResource);
                popup.SetText(0, TextCategory.System, 600);
                (popup as CommonOkCancelResourcePopupStyle).SetPrice(Currency.Cash, Config.Enhance.Cash);
            }
            else
            {
                popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancel);
                popup.SetText(0, TextCategory.System, 602);
            }
            popup.AddButtonEvent(0, EvolutionConfirm);
        }

        /// <summary>
        /// Premium is checked again against current cash at confirm time; with too little, an OK
        /// popup is shown and nothing is queued. Otherwise the request is queued for Update and the
        /// buttons are hidden, which also blocks closing.
        /// </summary>
        void EvolutionConfirm()
        {
            if (isPremium)
            {
                if ((int)UserDataManager.Instance.CashMoney < Config.Enhance.Cash)
                {
                    var pop = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                    pop.SetText(0, TextCategory.System, 178);
                    return;
                }
            }

            onclickEvoution = true;
            buttons.SetActive(false);
        }

        /// <summary>
        /// Invokes the callback set by SetCallback before hiding. If the scroll selection panel is
        /// open and its SlotCounter is 0 or less, a notice is shown and that panel is hidden as
        /// well.
        /// </summary>
        void Close()
        {
            if (calback != null)
            {
                calback();
            }
            ItemSelectScrollPanel panel;
            if (UIManager.Instance.TryGetPanel(out panel) && panel.SlotCounter <= 0)
            {
                var pop = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                pop.SetText(0, TextCategory.System, 534);

                UIManager.Instance.Hide<ItemSelectScrollPanel>();
            }
            UIManager.Instance.Hide<ItemEnhancePanel>();
        }

        /// <summary>
        /// Starts a 0.8 second shake at strength 120; calling it again restarts it at full
        /// strength.
        /// </summary>
        public void ShackPanel()
        {
            oscillationTime = 0.8f;
            shakePower = 120f;

        }
        void UpdateShake()
        {
            if (oscillationTime > 0f)
            {
                oscillationTime -= Time.deltaTime;

                // Strength falls with the square of the remaining time. At 0.8 s the power is 0.64
                // × 120 = 76.8, so offsets lie within ±38.4; at 0.4 s the power is 19.2, within
                // ±9.6.
                float power = oscillationTime * oscillationTime * shakePower;

                float x = Random.Range(-power * 0.5f, power * 0.5f);
                float y = Random.Range(-power * 0.5f, power * 0.5f);
                if (panelBord != null)
                    panelBord.localPosition = new Vector3(x, y, 0);

            }
            else if (panelBord != null)
                panelBord.localPosition = new Vector3(0, 0, 0);
        }
    }
}
