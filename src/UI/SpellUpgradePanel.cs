/*
 * Shows one spell's upgrade screen. Init stores the spell metadata and icon, then RefreshUI fills
 * the costs, level requirement, buttons and before/after stat slots from UserDataManager: the
 * player's spell level, magic beer, the matching upgrade-table row and the cooldown. Update polls
 * the spell cooldown every frame and keeps the countdown text current. When a running cooldown
 * ends, it calls RefreshUI once so the normal upgrade button returns. OnConfirm and
 * OnConfirmPremium run their checks and open confirmation popups whose OK buttons send the upgrade
 * or cooldown-reduction message with the spell id. Init must run before RefreshUI, because
 * RefreshUI reads metadata without a null check.
 */
using UnityEngine;
using Data;
using Metadata;
using Enums;
using Util;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using System.Collections.Generic;
using System;


namespace UI
{
    [UIManager.UIAtt("SpellUpgradePanel")]
    public class SpellUpgradePanel : UI
    {
        /// <summary>
        /// Set by Init; Update does nothing while it is still null.
        /// </summary>
        private Metadata.Spell metadata;

        [SerializeField]
        private Image SpellImg;
        [SerializeField]
        private GameObject ConfirmBtn;
        [SerializeField]
        private Text mapObjName;

        [SerializeField]
        private Text mapObjExplain2;

        [SerializeField]
        private Effect.BaseEffect fxUpgrade;


        [SerializeField]
        private MapObjectStatusSlot prefabMapObjectSlot;
        [SerializeField]
        private GameObject mapSlotParent;
        [SerializeField]
        private GameObject mapSlotUpgradeParent;

        [SerializeField]
        private GameObject SubBeer;
        [SerializeField]
        private Text subBeerNum;
        [SerializeField]
        private GameObject UpgradeBtn;
        [SerializeField]
        private GameObject PremiumBtn;
        [SerializeField]
        private Text PremiumCash;

        [SerializeField]
        private Animator SpellAni;
        [SerializeField]
        private UIImageText ResourceBeer;

        [SerializeField]
        private UIImageText SpellLv;

        [SerializeField]
        private GameObject LeftTimeObject;
        [SerializeField]
        private Text TimeText;

        [SerializeField]
        private Text Cost;

        [SerializeField]
        private Text NeedLvText;

        /// <summary>
        /// Slot instances cloned from prefabMapObjectSlot. RefreshUI destroys and clears them
        /// before building new ones, so repeated refreshes do not pile up slots.
        /// </summary>
        private List<MapObjectStatusSlot> listMapStatusSlot = new List<MapObjectStatusSlot>();

        /// <summary>
        /// The player's current level for this spell, reread on every RefreshUI and used as the
        /// index of the upgrade row whose costs and requirement are shown.
        /// </summary>
        private int spellLv = 1;


        /// <summary>
        /// Cooldown state from the last Update: -1 before any check, 0 for none or expired, 1 for
        /// running. Only a change from 1 to 0 triggers RefreshUI; the first check from -1 does not.
        /// </summary>
        private int timeCheck = -1;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnBackBtn();
        }

        public void Init(Metadata.Spell meta)
        {
            metadata = meta;

            SpellImg.sprite = meta.IconImgSprite;

            RefreshUI();
        }


        public override void RefreshUI()
        {
            base.RefreshUI();


            ResourceBeer.SetNum((int)UserDataManager.Instance.MagicBeer);

            spellLv = UserDataManager.Instance.GetSpellLv(metadata.Id);

            List<SpellUpgrade> spells = null;

            // Spells with no upgrade table skip cost, requirement and button setup entirely;
            // level, name, explanation and stat slots are still filled.
            if (SpellUpgrade.SpellUpgrades.TryGetValue(metadata.Id, out spells))
            {
                NeedLvText.text = string.Empty;

                // A row exists at index spellLv only while the spell can still go up. For example,
                // with 3 rows, levels 1 and 2 read rows 1 and 2, while level 3 hides the upgrade
                // button.
                if(spells.Count > spellLv)
                {
                    // Puts the row's required user level into a system text template.
                    NeedLvText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 832)).GetSubstituteText(spells[spellLv].OpenLv);

                    if (spells[spellLv].OpenLv > UserDataManager.Instance.UserLevel)
                    {
                        NeedLvText.color = Color.red;
                    }

                    Cost.text = spells[spellLv].Gold.ToString();

                    // The magic beer cost line is shown only when the row asks for at least one.
                    if (spells[spellLv].MagicBeer >= 1)
                    {
                        SubBeer.SetActive(true);
                        subBeerNum.text = "-" + spells[spellLv].MagicBeer.ToString();
                    }
                    else
                    {
                        SubBeer.SetActive(false);
                    }


                    //쿨타임이 있다면 프레미엄버튼 쿨타임표시
                    long time = UserDataManager.Instance.GetSpellCoolTime(metadata.Id);
                    if (time == 0)
                    {
                        PremiumBtn.SetActive(false);
                        UpgradeBtn.SetActive(true);
                    }
                    else
                    {
                        // The stored cooldown end is read as a tick count and compared with
                        // UtcNow; an end time already in the past counts as no cooldown.
                        DateTime endtime = new DateTime(time);

                        if ((endtime - System.DateTime.UtcNow) < new TimeSpan(0, 0, 0, 0))
                        {
                            PremiumBtn.SetActive(false);
                            UpgradeBtn.SetActive(true);
                        }
                        else
                        {
                            TimeSpan result = endtime - System.DateTime.UtcNow;
                            // The premium price comes from whole remaining minutes. For example,
                            // 90 minutes 40 seconds left passes 90 to CalcCash.
                            int _cash = UpgradeCoolTimeReset.CalcCash((int)result.TotalMinutes);

                            PremiumCash.text = _cash.ToString();

                            PremiumBtn.SetActive(true);
                            SubBeer.SetActive(false);
                            UpgradeBtn.SetActive(false);
                        }
                    }
                }
                else
                {
                    UpgradeBtn.SetActive(false);
                }
            }

            SpellLv.SetNum(spellLv);


            mapObjName.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.Spell, metadata.Id)).GetText();

            Metadata.Text exText = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.SpellExplain, metadata.Id));

            mapObjExplain2.text = exText.GetText();

            // The template slot stays hidden; only its clones are shown.
            prefabMapObjectSlot.gameObject.SetActive(false);
            foreach (var l in listMapStatusSlot)
            {
                GameObject.Destroy(l.gameObject);
            }
            listMapStatusSlot.Clear();

            var mt = metadata;

            // UpgradeValue1 is a 1-based index into Values and ValuesUp, so 0 becomes -1 and adds
            // no slot. Each stat gets two slots, the value at the current level and at the next.
            // For example, Values 10, ValuesUp 2 and spellLv 3 give 10 + 2*2 = 14 now and 10 + 2*3
            // = 16 next, truncated to int.
            int type = mt.UpgradeValue1 - 1;
            if (type != -1)
            {
                int num = (int)(mt.Values[type] + (mt.ValuesUp[type] * (spellLv - 1)));
                AddStatusSlot(mt.UpgradeIcon1, num, mapSlotParent);

                num = (int)(mt.Values[type] + (mt.ValuesUp[type] * spellLv));
                AddStatusSlot(mt.UpgradeIcon1, num, mapSlotUpgradeParent);
            }

            // The same current/next pair of slots, for the second upgradeable stat.
            type = mt.UpgradeValue2 - 1;
            if (type != -1)
            {
                int num = (int)(mt.Values[type] + (mt.ValuesUp[type] * (spellLv - 1)));
                AddStatusSlot(mt.UpgradeIcon2, num, mapSlotParent);

                num = (int)(mt.Values[type] + (mt.ValuesUp[type] * spellLv));
                AddStatusSlot(mt.UpgradeIcon2, num, mapSlotUpgradeParent);
            }
        }

        /// <summary>
        /// Clones the hidden template, activates it and attaches it under parent with its local
        /// layout values kept. It then tracks the clone so the next RefreshUI can destroy it.
        /// </summary>
        public void AddStatusSlot(int type, int num, GameObject parent)
        {
            MapObjectStatusSlot obj = GameObject.Instantiate<MapObjectStatusSlot>(prefabMapObjectSlot);
            obj.gameObject.SetActive(true);
            obj.transform.SetParent(parent.transform, false);
            obj.Init(type, num);

            listMapStatusSlot.Add(obj);
        }

        /// <summary>
        /// Same as the int overload, for slots keyed by a string.
        /// </summary>
        public void AddStatusSlot(string type, int num, GameObject parent)
        {
            MapObjectStatusSlot obj = GameObject.Instantiate<MapObjectStatusSlot>(prefabMapObjectSlot);
            obj.gameObject.SetActive(true);
            obj.transform.SetParent(parent.transform, false);
            obj.Init(type, num);

            listMapStatusSlot.Add(obj);
        }


        public void OnBackBtn()
        {
            // Close is passed as the callback of the close animation, so hiding happens through
            // SyncAnimation.
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        void Close()
        {
            UIManager.Instance.Hide<SpellUpgradePanel>();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. First comes the workbench count
        /// limit, which applies only while MapToolSpellPanel is open. Next is the user level
        /// required by the row at spellLv. Only after both pass is the OK/Cancel confirmation
        /// shown.
        /// </summary>
        public void OnConfirm()
        {
            MapToolSpellPanel mapToolSpellPanel;

            if(UIManager.Instance.TryGetPanel<MapToolSpellPanel>(out mapToolSpellPanel))
            {
                if(mapToolSpellPanel.GetCurWorkCnt() >= Config.Upgrade.SpellWorkBench)
                {
                    UIPopup popupInstance = UIManager.Instance.Create<UIPopup>(null);

                    Popup.DefualtPopupStyle style = popupInstance.Init(UIPopup.PopupStyle.CommonOk);

                    style.SetText(0, TextCategory.System, 833);

                    return;
                }
            }

            List<SpellUpgrade> spells = null;

            if (SpellUpgrade.SpellUpgrades.TryGetValue(metadata.Id, out spells))
            {
                if(spells.Count > spellLv)
                {
                    if (spells[spellLv].OpenLv > UserDataManager.Instance.UserLevel)
                    {
                        UIPopup popupInstance = UIManager.Instance.Create<UIPopup>(null);

                        Popup.DefualtPopupStyle style = popupInstance.Init(UIPopup.PopupStyle.CommonOk);

                        style.SetText(0, TextCategory.System, 830);

                        return;
                    }
                }
            }

            UIPopup popup = UIManager.Instance.Create<UIPopup>(null);

            Popup.DefualtPopupStyle confirmStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancel);

            confirmStyle.SetText(0, TextCategory.System, 819);
            // Button 0 of the OK/Cancel popup runs CallbackConfirm.
            confirmStyle.AddButtonEvent(0, CallbackConfirm, true);
        }

        public void OnConfirmPremium()
        {
            UIPopup popup = UIManager.Instance.Create<UIPopup>(null);

            Popup.DefualtPopupStyle confirmStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancel);

            confirmStyle.SetText(0, TextCategory.System, 818);
            confirmStyle.AddButtonEvent(0, CallbackConfirmPremium, true);
        }

        /// <summary>
        /// Sends the cooldown-reduction request for this spell; nothing on the panel is changed
        /// here.
        /// </summary>
        public void CallbackConfirmPremium()
        {
            Galrolio.Network.Write(new Message.Module.Port.SpellCoolDownDecrease()
            {
                Id = metadata.Id,
            }, true);
        }

        /// <summary>
        /// Sends the upgrade request for this spell; nothing on the panel is changed here.
        /// </summary>
        public void CallbackConfirm()
        {
            Galrolio.Network.Write(new Message.Module.Port.UpgradeSpell()
            {
                Id = metadata.Id,
            }, true);
        }

        public void OnUpgrade()
        {
            // Plays the Open state of the spell animator.
            SpellAni.Play("Open");
        }

        void Update()
        {
            if (metadata == null) return;

            int prevTimeCheck = timeCheck;

            long time = UserDataManager.Instance.GetSpellCoolTime(metadata.Id);
            // With no stored cooldown, the timer is hidden and the countdown text is left
            // untouched.
            if(time == 0)
            {
                timeCheck = 0;
                LeftTimeObject.SetActive(false);

                return;
            }

            DateTime endtime = new DateTime(time);

            if ((endtime - System.DateTime.UtcNow) < new TimeSpan(0, 0, 0, 0))
            {
                timeCheck = 0;
                LeftTimeObject.SetActive(false);
            }
            else
            {
                timeCheck = 1;
                LeftTimeObject.SetActive(true);
            }

            // Refreshes only on the frame a running cooldown ends, so the upgrade button comes
            // back without the whole UI being rebuilt every frame.
            if (timeCheck == 0 && prevTimeCheck == 1)
            {
                RefreshUI();
            }

            // Runs for a future end time and for one already passed alike.
            TimeText.text = Metadata.Text.GetDDayString(endtime, Enums.TimeTextType.D_H_M_S);
        }
    }
}
