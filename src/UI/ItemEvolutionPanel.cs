/*
 * Runs the item evolution screen. Init shows the current item beside a copy raised one rank, lists
 * owned items with the same Id and rank as selectable material slots, and shows the gold cost from
 * the EquipEvolution row for the current rank. Selecting one slot and confirming sends an
 * EquipEvolution packet and raises buttonCorver. The reply reaches the open panel through the
 * static OnReciveMsg, which starts CompleteCoroutine to clear the slots, play a rank-based effect
 * and slide the chosen coin onto the current item; that effect's ApearCoin event lowers
 * buttonCorver and opens SimpleCardInfoPanel. Err undoes the pending state on failure, and the
 * static HaveMaterial and GetMaterialList check for material before the panel is used.
 */
using static Enums.CardMeta;
using static Enums.Common;
using Message.Module.Port;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
namespace UI
{
    [UIManager.UIAtt("ItemEvolutionPanel")]
    public class ItemEvolutionPanel : UI, Effect.EffectEventReceiver
    {
        [SerializeField]
        Util.SyncPosition selecterPrefap;
        [SerializeField]
        ItemEvolutionSlot slotPrefap;
        [SerializeField]
        Material grayScale;
        [SerializeField]
        ItemInfo nowInfo;
        [SerializeField]
        ItemInfo nextInfo;
        [SerializeField]
        GameObject completeDisplayParent;
        [SerializeField]
        GameObject materialDisplayParent;
        [SerializeField]
        Image buttonImage;
        [SerializeField]
        Transform listParent;
        [SerializeField]
        Transform selecterParent;
        [SerializeField]
        UIImageText needGold;
        [SerializeField]
        UIImageText haveGold;
        [SerializeField]
        UIImageText selectedCoinNum;
        [SerializeField]
        GameObject buttonCorver;


        /// <summary>
        /// EquipEvolution row for the current rank; OnClickConfirm does nothing while it is null.
        /// </summary>
        Metadata.EquipEvolution evolutionMeta;
        List<ItemEvolutionSlot> slotList = new List<ItemEvolutionSlot>();
        Util.SyncPosition selecter;
        /// <summary>
        /// Preview item, created once and re-initialised on every Init from a duplicated schema of
        /// the current item, so the rank bump never touches the real item.
        /// </summary>
        Data.Item nextCoinData;
        /// <summary>
        /// The slot picked as material, or null; clicking the same slot again clears it.
        /// </summary>
        ItemEvolutionSlot selectedSlot;
        List<Data.Item> materialList;
        UICoinItem selectCoin;
        Effect.BaseEffect combineEffect;
        /// <summary>
        /// Set right after the packet is sent and cleared by Err; Close reopens the item card only
        /// while it is false.
        /// </summary>
        bool iscomplate;

        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// Escape is handled only while buttonCorver is active; otherwise the key is ignored.
        /// </summary>
        public override void OnClickEscape()
        {
            if (false == buttonCorver.activeSelf)
            {
                return;
            }

            OnClickClose();
        }
        //제단장
        public void Init(Data.Item curCoinData, List<Data.Item> materialList)
        {
            if (null == curCoinData)
            {
                return;
            }
            else if (null == materialList)
            {
                return;
            }
            else if (null == nowInfo)
            {
                return;
            }

            this.materialList = materialList;

            // The row is looked up by the item's rank alone.
            evolutionMeta = TableDataManager.GetMetadata<Metadata.EquipEvolution>(curCoinData.GetRank());

            if (null == evolutionMeta)
            {
                return;
            }

            needGold.SetNum(evolutionMeta.Gold);

            // The current info is re-initialised only when a different item is passed; the same
            // item is just refreshed.
            if (nowInfo.Data != curCoinData)
            {
                nowInfo.Init(curCoinData, null);
            }
            else
            {
                nowInfo.Refresh();
            }


            if (nextCoinData == null)
            {
                nextCoinData = new Data.Item();

            }
            Schema.Data.Character previewSchema = Data.Data.DuplicateSchema(nowInfo.Data.schemadata);
            if (null == previewSchema)
            {
                return;
            }
            nextCoinData.Init(previewSchema, null);
            // Example: a rank 3 item is previewed as rank 4.
            nextCoinData.SetRank(nextCoinData.GetRank() + 1);
            nextInfo.Init(nextCoinData, null);


            // The selection marker is instantiated once and kept hidden until a slot is picked.
            if (null == selecter)
            {
                selecter = Instantiate(selecterPrefap);
                selecter.transform.SetParent(selecterParent, false);
                selecter.gameObject.SetActive(false);
            }

            RefreshUI();
        }
        //제단
        public override void RefreshUI()
        {
            if (null != selectCoin)
            {
                selectCoin.gameObject.SetActive(false);
            }

            selecter.gameObject.SetActive(false);

            // Old slot objects are destroyed here before the list is rebuilt.
            for (int i = 0; i < slotList.Count; i++)
            {
                if (null != slotList[i])
                {
                    Destroy(slotList[i].gameObject);
                }
            }
            slotList.Clear();
            for (int i = 0; i < materialList.Count; i++)
            {
                var data = materialList[i];
                if (null == data)
                {
                    continue;
                }
                ItemEvolutionSlot slot = Instantiate(slotPrefap);
                if (null == slot)
                {
                    continue;
                }
                slot.transform.SetParent(listParent, false);
                slot.Init(data,true);
                slot.SetPanel(this);
                slotList.Add(slot);
            }
        }

        /// <summary>
        /// Gold held is redrawn from UserDataManager's GameMoney every frame.
        /// </summary>
        private void Update()
        {
            haveGold.SetNum((int)UserDataManager.Instance.GameMoney);
        }

        /// <summary>
        /// Works as a toggle. Clicking the selected slot hides the coin preview and marker, grays
        /// the button and shows 0. Clicking another slot moves the marker onto it, shows its coin
        /// under materialDisplayParent and shows 1, so only one material is ever selected.
        /// </summary>
        public void OnSelectCoin(ItemEvolutionSlot slot)
        {
            if (selectedSlot == slot)
            {
                selectCoin.gameObject.SetActive(false);
                selectedSlot = null;
                selecter.gameObject.SetActive(false);

                buttonImage.material = grayScale;
                selectedCoinNum.SetNum(0);
            }
            else
            {
                if (null == selectCoin)
                {
                    selectCoin = UIManager.Instance.Create<UICoinItem>(materialDisplayParent.transform);
                }

                //schema가 바뀐걸 인식한
                selectCoin.Init(slot.Data, true);
                selectCoin.gameObject.SetActive(true);
                selectedSlot = slot;

                selecter.Init(slot.gameObject, false);

                selecter.gameObject.SetActive(true);
                selectedCoinNum.SetNum(1);
            }
        }

        /// <summary>
        /// Needs evolutionMeta and a selected slot. It then checks gold against the row's Gold
        /// before raising buttonCorver and sending the packet.
        /// </summary>
        public void OnClickConfirm()
        {
            if (null == evolutionMeta)
            {
                return;
            }

            if (null == selectedSlot)
            {
                return;
            }

            if ((int)UserDataManager.Instance.GameMoney < evolutionMeta.Gold)
            {
                UIManager.Instance.Create<UIPopup>(null).Init(global::UI.UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 4);
                return;
            }

            buttonCorver.gameObject.SetActive(true);

            EquipEvolution packet = new EquipEvolution();

            // An item with an owner is identified by the owner's UID.
            if (nowInfo.Data.OwnerData == null)
            {
                packet.SourceUID = nowInfo.Data.schemadata.UID;
            }
            else
            {
                packet.SourceUID = nowInfo.Data.OwnerData.schemadata.UID;
            }

            packet.MaterialUID = selectedSlot.Data.schemadata.UID;


            Galrolio.Network.Write(packet, true);
            iscomplate = true;
        }

        /// <summary>
        /// Failure reply: clears iscomplate, lowers buttonCorver, hides the marker and the selected
        /// coin, and shows an OK popup.
        /// </summary>
        public static void Err()
        {
            ItemEvolutionPanel ptr;
            if (!UIManager.Instance.TryGetPanel(out ptr))
            {
                return;
            }

            ptr.iscomplate = false;
            ptr.buttonCorver.gameObject.SetActive(false);

            ptr.selecter.gameObject.SetActive(false);
            ptr.selectedCoinNum.SetNum(0);
            ptr.selectCoin.gameObject.SetActive(false);

            UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 628);
        }

        public static void OnReciveMsg()
        {
            ItemEvolutionPanel ptr;
            if (!UIManager.Instance.TryGetPanel(out ptr))
            {
                return;
            }

            ptr.StartCoroutine(ptr.CompleteCoroutine());
        }

        /// <summary>
        /// Runs on the success reply. The slots are destroyed here without being rebuilt, so the
        /// list stays empty until RefreshUI runs again.
        /// </summary>
        public System.Collections.IEnumerator CompleteCoroutine()
        {
            selectedSlot = null;
            selecter.gameObject.SetActive(false);
            buttonImage.material = grayScale;
            for (int i = 0; i < slotList.Count; i++)
            {
                var slot = slotList[i];
                if (null == slot)
                {
                    continue;
                }
                Destroy(slot.gameObject);
            }
            slotList.Clear();

            // Ranks 1 to 7 pick Effect_Employment_1 to _7 and pass this panel as receiver, so
            // OnEffectReachedEventTime hears their events. Any other rank plays nothing, and
            // combineEffect keeps its earlier value.
            switch (nowInfo.Data.GetRank())
            {
                case 1:
                    combineEffect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_1", completeDisplayParent.gameObject, completeDisplayParent.gameObject, this);
                    break;
                case 2:
                    combineEffect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_2", completeDisplayParent.gameObject, completeDisplayParent.gameObject, this);
                    break;
                case 3:
                    combineEffect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_3", completeDisplayParent.gameObject, completeDisplayParent.gameObject, this);
                    break;
                case 4:
                    combineEffect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_4", completeDisplayParent.gameObject, completeDisplayParent.gameObject, this);
                    break;
                case 5:
                    combineEffect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_5", completeDisplayParent.gameObject, completeDisplayParent.gameObject, this);
                    break;
                case 6:
                    combineEffect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_6", completeDisplayParent.gameObject, completeDisplayParent.gameObject, this);
                    break;
                case 7:
                    combineEffect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_7", completeDisplayParent.gameObject, completeDisplayParent.gameObject, this);
                    break;
                default:
                    break;
            }
            float time = 0.3f;
            float now = 0;

            // Moves the selected coin from materialDisplayParent toward nowInfo.coinSpot in 0.03
            // second steps for about 0.3 seconds, roughly eleven steps, using the rate from
            // ValueToRate(0, 0.3, now).
            while (now <= time)
            {
                selectCoin.transform.position = Util.Math.RateToValue(materialDisplayParent.transform.position, nowInfo.coinSpot.position,
                    Util.Math.ValueToRate(0, time, now));

                yield return new WaitForSeconds(0.03f);

                now += 0.03f;
            }

            // The coin was created under materialDisplayParent, so hiding the display at the end
            // hides the moved coin with it.
            materialDisplayParent.gameObject.SetActive(false);

            yield break;
        }

        /// <summary>
        /// Reacts only to the effect started by CompleteCoroutine and only to its event named
        /// ApearCoin. On that event it lowers buttonCorver, refreshes the current info and shows
        /// the result card on the right.
        /// </summary>
        public void OnEffectReachedEventTime(Effect.BaseEffect effect, int eventIndex, Effect.BaseEffect.TimeEvent timeEvent = null)
        {
            if (combineEffect != effect)
                return;
            if (timeEvent.Name == "ApearCoin")
            {
                buttonCorver.gameObject.SetActive(false);
                nowInfo.Refresh();

                var panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
                panel.Init(nowInfo.Data, SimpleCardInfoPanel.CloseTypeEnum.Nothing, SimpleCardInfoPanel.PosType.Right);
            }
        }

        public void OnEffectReachedTargetObject(Effect.BaseEffect effect, GameObject targer)
        {

        }

        public void OnEffectStarted(Effect.BaseEffect effect)
        {

        }

        public void OnEffectFinished(Effect.BaseEffect effect)
        {

        }

        /// <summary>
        /// Comparing this with null uses Unity's object equality, so a destroyed panel reports
        /// true.
        /// </summary>
        public bool IsNull()
        {
            return this == null;
        }

        public void OnClickClose()
        {
            Close();
        }

        /// <summary>
        /// Re-enables the spine on the left character tab and hides both panels first. Without a
        /// completed request it reopens the item card centred, with evolution and enhance buttons
        /// plus unequip for an item with an owner, or assemble, sell and use for one without. After
        /// a completed request it only refreshes the right tab when the item has an owner.
        /// </summary>
        void Close()
        {
            UIManager.Instance.Get<PiratesManage.PiratesManagePanel>().leftCurrentCharacterInfoTap.SetSpineActive(true);
            UIManager.Instance.Hide<SimpleCardInfoPanel>();
            UIManager.Instance.Hide<ItemEvolutionPanel>();

            if (false == iscomplate)
            {
                var panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
                panel.Init(nowInfo.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
                panel.ActivateItemEvolutionButton();
                panel.ActivateEnhanceButton();

                if (null != nowInfo.Data.OwnerData)
                {
                    panel.ActivatePirateItemUnEquipButtin();
                }
                else
                {
                    panel.ActivateAssembleButton();
                    panel.ActivateSellButton();
                    panel.ActivateUserItemUseButton();
                }
            }
            else
            {
                if (null != nowInfo.Data.OwnerData)
                {
                    PiratesManage.PiratesManagePanel leftPiratePanel = null;
                    leftPiratePanel = UIManager.Instance.Get<PiratesManage.PiratesManagePanel>();
                    leftPiratePanel.rightCharacterInfoTap.RefreshUI();
                }
            }
        }


        /// <summary>
        /// Convenience form that builds the material list itself.
        /// </summary>
        public static bool HaveMaterial(Data.Item pirateData)
        {
            var materialList = GetMaterialList(pirateData);

            return HaveMaterial(pirateData, materialList);
        }

        /// <summary>
        /// Returns true only when the rank's EquipEvolution row exists with Evolution equal to 1
        /// and at least one material is listed. Otherwise it shows a popup and returns false: a
        /// plain notice when the rank cannot evolve, or a NeedMaterial popup whose row 0 shows the
        /// count held against 1 and row 1 shows gold held against the row's Gold. Example: an empty
        /// list shows 0 of 1.
        /// </summary>
        public static bool HaveMaterial(Data.Item pirateData, List<Data.Item> materialList)
        {
            Metadata.EquipEvolution meta = null;

            meta = TableDataManager.GetMetadata<Metadata.EquipEvolution>(pirateData.GetRank());

            //진화 재료 확인
            if (null == meta || 1 != meta.Evolution)
            {
                var popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                popup.SetText(0, Enums.TextCategory.System, 121);

                return false;
            }

            if (null != materialList && 1 <= materialList.Count)
            {
                return true;
            }

            NeedMaterial needMaterial =
                 UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.NeedMaterial)
                 as NeedMaterial;

            if (needMaterial == null)
            {
                return false;
            }

            var textMeta = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 723));

            if (textMeta == null)
                return false;

            needMaterial.SetText(0, Enums.TextCategory.System, 639);
            needMaterial.SetPrice(0, textMeta.GetSubstituteText(pirateData.GetRank(), pirateData.GetName()), materialList.Count, 1);
            needMaterial.SetPrice(1, Currency.Gold, (int)UserDataManager.Instance.GameMoney, meta.Gold);

            return false;

        }


        /// <summary>
        /// Collects every owned item with the same Id and rank as the given one, skipping null
        /// entries and the item itself by UID. Example: for Id 10, rank 2, UID 5, an item with Id
        /// 10, rank 2, UID 8 is listed, but one with rank 3 is not.
        /// </summary>
        public static List<Data.Item> GetMaterialList(Data.Item curItemData)
        {

            List<Data.Item> materialList = new List<Data.Item>();
            var temp = UserDataManager.Instance.ItemDatas.List;
            for (int i = 0; i < temp.Count; i++)
            {
                if (null == temp[i].value)
                {
                    continue;
                }
                Data.Item item = temp[i].value.Data;
                if (null == item)
                {
                    continue;
                }
                if (item.schemadata.UID == curItemData.schemadata.UID)
                {
                    continue;
                }
                if (item.schemadata.Id != curItemData.schemadata.Id)
                {
                    continue;
                }
                if (item.GetRank() != curItemData.GetRank())
                {
                    continue;
                }
                materialList.Add(item);
            }
            return materialList;
        }

    }

    /// <summary>
    /// Adds nothing to UICoinItemSlot; it is the type used for slotPrefap and passed to
    /// OnSelectCoin.
    /// </summary>
    public class ItemEvolutionSlot : UICoinItemSlot
    {
    }
}
