/*
 * Shows a map object's upgrade screen. Init stores the metadata, and RefreshUI derives the current
 * level, the next step's cost and the required level. RefreshUI also rebuilds the before and after
 * status slots. The next step is the upgrade entry at index trapLv, and an active cooldown swaps
 * the normal upgrade button for a cash-priced premium button. Confirm checks the workbench limit
 * and the required level, then asks before sending the upgrade request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Scene;
using Effect;
using Enums;

namespace UI
{
    [UIManager.UIAtt("ObjUpgradePanel")]
    public class ObjUpgradePanel : UI
    {
        Metadata.MapObject metadata;

        [SerializeField]
        UIMapToolMapObjectSlot mapObjSlot;

        [SerializeField]
        GameObject ConfirmBtn;

        [SerializeField]
        Text mapObjName;

        [SerializeField]
        Text mapObjExplain2;

        [SerializeField]
        BaseEffect fxUpgrade;

        [SerializeField]
        MapObjectStatusSlot prefabMapObjectSlot;

        [SerializeField]
        GameObject mapSlotParent;

        [SerializeField]
        GameObject mapSlotUpgradeParent;

        [SerializeField]
        GameObject SubBeer;

        [SerializeField]
        Text subBeerNum;

        [SerializeField]
        GameObject UpgradeBtn;

        [SerializeField]
        GameObject PremiumBtn;

        [SerializeField]
        Text PremiumCash;

        [SerializeField]
        UIImageText ResourceBeer;

        [SerializeField]
        Text Cost;

        [SerializeField]
        Text NeedLvText;

        /// <summary>
        /// Slots created by AddStatusSlot. They are destroyed and cleared on every RefreshUI so
        /// repeated refreshes do not pile them up.
        /// </summary>
        List<MapObjectStatusSlot> listMapStatusSlot = new List<MapObjectStatusSlot>();

        /// <summary>
        /// Holds only a starting value; RefreshUI overwrites it from UserDataManager before any
        /// use.
        /// </summary>
        int trapLv = 1;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnBackBtn();
        }

        /// <summary>
        /// Must be called before RefreshUI, because RefreshUI reads metadata.Id and its value
        /// arrays.
        /// </summary>
        public void Init(Metadata.MapObject meta)
        {
            metadata = meta;
            mapObjSlot.Init(meta, null);
            mapObjSlot.RefreshUI();
            RefreshUI();
        }

        public override void RefreshUI()
        {
            base.RefreshUI();
            mapObjSlot.RefreshUI();

            // Fills the resource display with the player's MagicBeer count, cast to int.
            ResourceBeer.SetNum((int)UserDataManager.Instance.MagicBeer);

            trapLv = UserDataManager.Instance.GetTrapLv(metadata.Id);

            List<Metadata.MapObjectUpgrade> upgradeData = null;
            if (Metadata.MapObjectUpgrade.MapObjUpgrades.TryGetValue(metadata.Id, out upgradeData))
            {
                NeedLvText.text = string.Empty;

                // Index trapLv exists only if another step remains. For example, with 3 entries,
                // trapLv 2 reads index 2, while trapLv 3 falls to the last-step branch.
                if (upgradeData.Count > trapLv)
                {                       
                    NeedLvText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 832)).GetSubstituteText(upgradeData[trapLv].OpenLv);
                    if( upgradeData[trapLv].OpenLv > UserDataManager.Instance.UserLevel )
                    {
                        NeedLvText.color = Color.red;
                    }

                    Cost.text = upgradeData[trapLv].Gold.ToString();

                    // The beer cost row appears only for a cost of 1 or more and is shown as a
                    // negative amount.
                    if (upgradeData[trapLv].MagicBeer >= 1)
                    {
                        SubBeer.SetActive(true);
                        subBeerNum.text = "-" + upgradeData[trapLv].MagicBeer.ToString();
                    }
                    else
                    {
                        SubBeer.SetActive(false);
                    }

                    //프리미엄 업그레이드 처리.
                    long trapCoolTime = UserDataManager.Instance.GetTrapCoolTime(metadata.Id);
                    // A cooldown of 0 means none is running. Any other value is read as DateTime
                    // ticks and compared with UtcNow.
                    if( trapCoolTime == 0 )
                    {
                        PremiumBtn.SetActive( false );
                        UpgradeBtn.SetActive( true );
                    }
                    else
                    {
                        System.DateTime cooltime = new System.DateTime(trapCoolTime);

                        // If the cooldown has already passed, the normal upgrade button comes
                        // back.
                        if (cooltime - System.DateTime.UtcNow < new System.TimeSpan(0, 0, 0, 0))
                        {
                            PremiumBtn.SetActive(false);
                            UpgradeBtn.SetActive(true);
                        }
                        else
                        {
                            System.TimeSpan LeftTime = cooltime - System.DateTime.UtcNow;
                            // Whole minutes are truncated before pricing; 90.7 minutes left passes
                            // 90 to CalcCash.
                            int cash = Metadata.UpgradeCoolTimeReset.CalcCash((int)LeftTime.TotalMinutes);

                            PremiumCash.text = cash.ToString();
                            PremiumBtn.SetActive(true);

                            SubBeer.SetActive(false);
                            UpgradeBtn.SetActive(false);
                        }                        
                    }
                } else {
                    // 마지막 단계일 때.
                    UpgradeBtn.SetActive(false);
                }
            }

            mapObjName.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.MapObj, metadata.Id)).GetText();

            // The first substituted number is the count and the rest are the Values entries, all
            // computed at trapLv. ValuesUp needs at least as many entries as Values.
            Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.MapObjExplain, metadata.Id));
            List<int> ints = new List<int>();
            ints.Add((int)(metadata.Count + metadata.CountUp * trapLv));
            for (int i = 0; i < metadata.Values.Length; i++)
            {
                ints.Add((int)(metadata.Values[i] + metadata.ValuesUp[i] * trapLv));
            }

            mapObjExplain2.text = text.GetSubstituteText(ref ints);

            // Keeps the template slot hidden so that only the clones appear.
            prefabMapObjectSlot.gameObject.SetActive(false);
            foreach (MapObjectStatusSlot slot in listMapStatusSlot)
            {
                Destroy(slot.gameObject);
            }
            listMapStatusSlot.Clear();

            // 상태 수치 표시
            int i1 = metadata.UpgradeValue1 - 1;
            if (i1 != -1)
            {
                // 현재.
                int val = (int)(metadata.Values[i1] + metadata.ValuesUp[i1] * (trapLv - 1));
                AddStatusSlot(metadata.UpgradeIcon1, val, mapSlotParent);

                // 업글시
                val = (int)(metadata.Values[i1] + metadata.ValuesUp[i1] * trapLv);
                AddStatusSlot(metadata.UpgradeIcon1, val, mapSlotUpgradeParent);
            }

            int i2 = metadata.UpgradeValue2 - 1;
            if (i2 != -1)
            {
                int val = (int)(metadata.Values[i2] + metadata.ValuesUp[i2] * (trapLv - 1));
                AddStatusSlot(metadata.UpgradeIcon2, val, mapSlotParent);

                // 업글시
                val = (int)(metadata.Values[i2] + metadata.ValuesUp[i2] * trapLv);
                AddStatusSlot(metadata.UpgradeIcon2, val, mapSlotUpgradeParent);
            }

            // The count slot, icon type 2, is always added. It uses the same before and after
            // levels as the stats.
            int count = (int)(metadata.Count + metadata.CountUp * (trapLv-1));
            AddStatusSlot( 2, count, mapSlotParent); //수량.
            count = (int)(metadata.Count + metadata.CountUp * (trapLv));
            AddStatusSlot(2,count, mapSlotUpgradeParent); //수량. 업글시
        }

        /// <summary>
        /// Clones the template, parents it without keeping world position so the parent's layout
        /// applies, and records it for later removal.
        /// </summary>
        public void AddStatusSlot(int type, int num, GameObject parent)
        {
            MapObjectStatusSlot slot = Instantiate(prefabMapObjectSlot);
            slot.gameObject.SetActive(true);
            slot.transform.SetParent(parent.transform, false);
            slot.Init(type, num);
            listMapStatusSlot.Add(slot);
        }

        public void AddStatusSlot(string type, int num, GameObject parent)
        {
            MapObjectStatusSlot slot = Instantiate(prefabMapObjectSlot);
            slot.gameObject.SetActive(true);
            slot.transform.SetParent(parent.transform, false);
            slot.Init(type, num);
            listMapStatusSlot.Add(slot);
        }

        public void OnBackBtn()
        {
            // Plays the shared close animation and hides the panel from its callback.
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        void Close()
        {
            UIManager.Instance.Hide<ObjUpgradePanel>();
        }

        public void OnConfirm()
        {
            MapToolMapObjectPanel panel;
            if( UIManager.Instance.TryGetPanel<MapToolMapObjectPanel>( out panel ) )
            {
                // The limit applies only while the map object panel is open; it blocks when its
                // work count has reached the limit.
                if( panel.GetCurWorkCnt() >= Config.Upgrade.ObjectWorkBench )
                {
                    // 메시지 출력
                    global::UI.Popup.DefualtPopupStyle workStyle = ( UIManager.Instance.Create<UIPopup>() ).Init( UIPopup.PopupStyle.CommonOk );
                    workStyle.SetText( 0, TextCategory.System, 833 );
                    return;
                }
            }

            List<Metadata.MapObjectUpgrade> upgradeData = null;
            // If the object has no upgrade entries or is at its last step, neither check blocks
            // and the confirmation still appears.
            if (Metadata.MapObjectUpgrade.MapObjUpgrades.TryGetValue(metadata.Id, out upgradeData))
            {
                if (upgradeData.Count > trapLv)
                {
                    if( upgradeData[trapLv].OpenLv > UserDataManager.Instance.UserLevel )
                    {
                        // 메시지 출력
                        global::UI.Popup.DefualtPopupStyle levelStyle = ( UIManager.Instance.Create<UIPopup>() ).Init( UIPopup.PopupStyle.CommonOk );
                        levelStyle.SetText( 0, TextCategory.System, 830 );
                        return;
                    }
                }
            }

            global::UI.Popup.DefualtPopupStyle style = (UIManager.Instance.Create<UIPopup>()).Init(UIPopup.PopupStyle.CommonOkCancel);
            style.SetText(0, TextCategory.System, 300);
            style.AddButtonEvent(0, CallbackConfirm, true);
        }

        public void OnConfirmPremium()
        {
            global::UI.Popup.DefualtPopupStyle style = ( UIManager.Instance.Create<UIPopup>() ).Init( UIPopup.PopupStyle.CommonOkCancel );
            style.SetText( 0, TextCategory.System, 818 );
            style.AddButtonEvent( 0, CallbackConfirmPremium, true );
        }

        /// <summary>
        /// Only sends the cooldown request for this object; no local data or UI is changed here.
        /// </summary>
        public void CallbackConfirmPremium()
        {
            Galrolio.Network.Write(new Message.Module.Port.TrapCoolDownDecrease()
            {
                Id = metadata.Id
            }, true);
        }

        /// <summary>
        /// Only sends the upgrade request for this object; no local data or UI is changed here.
        /// </summary>
        public void CallbackConfirm()
        {
            Galrolio.Network.Write(new Message.Module.Port.UpgradeTrap()
            {
                Id = metadata.Id,
            }, true);
        }

        /// <summary>
        /// Plays the upgrade effect on the object slot. It does not refresh the panel.
        /// </summary>
        public void OnUpgrade()
        {
            BaseEffect.CreateEffectFromPrefab(fxUpgrade.gameObject, mapObjSlot.gameObject, mapObjSlot.gameObject, null, null);
        }
    }
}
