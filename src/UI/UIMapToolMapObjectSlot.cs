/*
 * A slot for one trap or map object in the map tool, used for placing objects or for choosing one
 * to upgrade, depending on MapToolMapObjectPanel.IsUpgradeMode. RefreshUI picks one of four BG
 * images and the labels from the player's level and the object's level. In placement mode it also
 * counts copies already on the ship against a level-based maximum. A click either opens
 * ObjUpgradePanel or calls CreateMapObj, which uses the counts from the last refresh. In upgrade
 * mode, the object's upgrade cooldown is shown each frame, and an open ObjUpgradePanel is
 * refreshed when the cooldown ends.
 */
using UnityEngine;
using Data;
using Metadata;
using System.Collections.Generic;
using Scene;
using Util;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace UI
{
    public class UIMapToolMapObjectSlot : UI {

        [SerializeField]
        private int tableId;

        [SerializeField]
        private GameObject newLabel;

        [SerializeField]
        private UnityEngine.UI.Image mapObjectImage;

        /// <summary>
        /// Backgrounds by index: 0 placeable, 1 upgradeable, 2 at the level cap, 3 locked.
        /// RefreshUI hides them all, then shows one.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Image[] BG;

        [SerializeField]
        private GameObject DisposeLabel;

        [SerializeField]
        private UIImageText countImageText;       

        [SerializeField]
        private UIImageText maxImageText;

        [SerializeField]
        private GameObject Lock;

        [SerializeField]
        private GameObject UpgradeLabel;
        [SerializeField]
        private GameObject MarkLock;
        [SerializeField]
        private GameObject MarkUp;
        [SerializeField]
        private UIImageText mapObjectCurLevel;
        [SerializeField]
        private Text TimeText;

        [SerializeField]
        private GameObject LeftTimeObject;

        private Metadata.MapObject metadata;

        /// <summary>
        /// Filled only by a placement-mode RefreshUI; both are 0 before that, so CreateMapObj
        /// returns false until then.
        /// </summary>
        private int curCount, maxCount;
        private int trapLv = 1;

        /// <summary>
        /// Optional scroll view; clicks are ignored while it is dragging.
        /// </summary>
        private UUIOverScrollRecter cullingScroll;

        /// <summary>
        /// Cooldown state from the last frame: -1 unchecked, 0 for none or expired, 1 for running.
        /// </summary>
        private int timeCheck = -1;

        private Vector3 startMouse;
        private bool isPressed;

        public bool GetIsCoolTiming()
        {
            if (timeCheck == 1) return true;

            return false;
        }

        void Awake()
        {
        }

        public void Init(Metadata.MapObject meta, UUIOverScrollRecter cullingScroll = null)
        {
            this.cullingScroll = cullingScroll;
            metadata = meta;
            tableId = metadata.Id;

            // The sprite is loaded once and cached on the metadata object, so later slots for the
            // same object reuse it.
            if (meta.UIImageSprite == null)
            {
                meta.UIImageSprite = ResourceManagerNew.Instance.Load<Sprite>("coin_illust.unity3d", meta.UIImage);
            }
            mapObjectImage.sprite = meta.UIImageSprite;

            RefreshUI();
        }

        public override void RefreshUI()
        {
            base.RefreshUI();

            foreach(var i in BG)
            {
                i.gameObject.SetActive(false);
            }

            bool isUpgradeMode = UIManager.Instance.Get<MapToolMapObjectPanel>().IsUpgradeMode;

            if(isUpgradeMode)
            {
                UpgradeLabel.SetActive(true);
                DisposeLabel.SetActive(false);

                UserLevel userLevelMeta = TableDataManager.GetMetadata<Metadata.UserLevel>(UserDataManager.Instance.UserLevel);
                trapLv = UserDataManager.Instance.GetTrapLv(metadata.Id);

                // The user level's MapObjectLv caps object levels. For example, a cap of 3 with
                // the object at level 3 shows the capped background and the lock mark.
                if (trapLv >= userLevelMeta.MapObjectLv)
                {
                    BG[2].gameObject.SetActive(true);
                    MarkLock.SetActive(true);
                    MarkUp.SetActive(false);
                }
                else
                {
                    if (UserDataManager.Instance.UserLevel >= metadata.OpenLv)
                    {
                        BG[1].gameObject.SetActive(true);
                        MarkLock.SetActive(false);
                        MarkUp.SetActive(true);
                    }
                    else
                    {
                        BG[3].gameObject.SetActive(true);
                        Lock.SetActive(true);
                        MarkLock.SetActive(false);
                        MarkUp.SetActive(false);
                    }
                }

                mapObjectCurLevel.SetNum(trapLv);
            }
            else
            {
                UpgradeLabel.SetActive(false);
                DisposeLabel.SetActive(true);

                trapLv = UserDataManager.Instance.GetTrapLv(metadata.Id);
                // The placement maximum grows by CountUp for each level above 1. For example,
                // Count 3, CountUp 1 and level 3 give 3 + 1*2 = 5.
                maxCount = (int)(metadata.Count + ((metadata.CountUp) * (trapLv - 1)));

                maxImageText.SetNum(maxCount);

                curCount = 0;
                // Counts the objects on the player's ship that share this slot's table id.
                List<MapObject> mapobjList = MapToolScene.Instance.GetMyShip().GetObjectInShip();
                foreach (var m in mapobjList)
                {
                    if (m.Metadata.Id == tableId)
                        curCount++;
                }
                countImageText.SetNum(curCount);

                newLabel.SetActive(false);

                if (UserDataManager.Instance.UserLevel >= metadata.OpenLv)
                {
                    BG[0].gameObject.SetActive(true);
                }
                else
                {
                    BG[3].gameObject.SetActive(true);
                    Lock.SetActive(true);
                }
            }

            // Runs the per-frame cooldown check at once, so the timer is correct right after a
            // refresh.
            Update();
        }

        public void OnClick()
        {
            // Locked slots, clicks that end a scroll and an unset table id all do nothing.
            if (Lock.activeSelf) return;

            if (cullingScroll != null && cullingScroll.IsDrag) return;

            if (tableId == 0) return;

            bool isUpgradeMode = UIManager.Instance.Get<MapToolMapObjectPanel>().IsUpgradeMode;

            if(isUpgradeMode)
            {
                ObjUpgradePanel objPanel = UIManager.Instance.Show<ObjUpgradePanel>();

                objPanel.Init(metadata);
            }
            else
            {
                CreateMapObj();
            }
        }

        /// <summary>
        /// Returns true only when an object was prepared.
        /// </summary>
        public bool CreateMapObj()
        {
            if (Lock.activeSelf) return false;

            if (tableId == 0) return false;

            // Per-type limit, taken from the last placement-mode refresh.
            if (curCount >= maxCount)
            {
                return false;
            }

            // Ship-wide limit. For example, TrapLimit 10 with 10 objects aboard fails, since 11 >
            // 10.
            if (MapToolScene.Instance.GetMyShip().GetObjectInShip().Count + 1 > UserDataManager.Instance.CurrentShipMatchDatas.Data.Metadata.TrapLimit)
            {
                FadeTextPanel fadePanel = UIManager.Instance.Show<FadeTextPanel>();
                fadePanel.Init(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 91)));
                return false;
            }

            // The new object takes the player's current level for this type.
            int lv = UserDataManager.Instance.GetTrapLv(tableId);

            MapToolPrepareObj.MapToolObj type = MapToolPrepareObj.MapToolObj.MapObject;

            MapToolScene.Instance.PrepareObject(tableId, type, lv, 0);
            MapToolScene.Instance.PrepareObjectCenterPos();

            UIManager.Instance.Hide<MapToolMapObjectPanel>();
            
            return true;
        }

        #region HoldCheck

        void Update()
        {
            PressUpdate();
        }

        void PressUpdate()
        {
            // Without the panel open, the slot behaves as in upgrade mode and keeps its timer
            // running.
            bool isUpgradeMode = true;
            MapToolMapObjectPanel mapObjectPanel;

            if(UIManager.Instance.TryGetPanel<MapToolMapObjectPanel>(out mapObjectPanel))
            {
                isUpgradeMode = mapObjectPanel.IsUpgradeMode;
            }

            if(isUpgradeMode)
            {
                if (metadata == null) return;

                int prevTimeCheck = timeCheck;

                long time = UserDataManager.Instance.GetTrapCoolTime(metadata.Id);
                if (time == 0)
                {
                    timeCheck = 0;
                    LeftTimeObject.SetActive(false);

                    return;
                }

                System.DateTime endtime = new System.DateTime(time);

                // The stored end time is a tick count compared with UtcNow; an end time already
                // past counts as no cooldown.
                if ((endtime - System.DateTime.UtcNow) < new System.TimeSpan(0, 0, 0, 0))
                {
                    timeCheck = 0;
                    LeftTimeObject.SetActive(false);
                }
                else
                {
                    timeCheck = 1;
                    LeftTimeObject.SetActive(true);
                }

                ObjUpgradePanel objUpgradePanel;
                // On the frame a running cooldown ends, an open upgrade panel is refreshed.
                if (timeCheck == 0 && prevTimeCheck == 1 && UIManager.Instance.TryGetPanel<ObjUpgradePanel>(out objUpgradePanel))
                {
                    objUpgradePanel.RefreshUI();
                }

                TimeText.text = Metadata.Text.GetDDayString(endtime, Enums.TimeTextType.D_H_M_S);
            }
            else
            {
                if (!isPressed) return;
            }
        }

        public void PointDown()
        {
            isPressed = true;

            startMouse = Input.mousePosition;
        }

        public void PointUp()
        {
            isPressed = false;
        }

        public void PointExit()
        {
            isPressed = false;
        }
        #endregion
    }
}
