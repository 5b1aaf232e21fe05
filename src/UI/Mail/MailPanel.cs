/*
 * Mail box panel that lists normal and PvP mail in switchable tabs, or plunder mail, and can
 * request normal mail one by one. Init fills tabs from UserDataManager and picks the first tab
 * from the OpenType; a tab click shows one of the three main tabs and hides the other two. A
 * receive-all run is held in recvAllMail: RecvAllMail sends an OpenMail request for the normal
 * tab's first mail, and ReceivMailOpenMsg removes a mail's slot from the tabs. Tab switches,
 * closing and StopRecvAllMail reset the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scene;
using Message.Module.PostBox;
using Schema.Data;
using Util;

namespace UI.Mail
{
    /**
        @class  MailPanel
        @brief   우편함 알림 UI
    */
    [UIManager.UIAtt("MailPanel")]
    public class MailPanel : UI
    {
        /// <summary>
        /// Chooses what Init fills and shows: the world-map values open on the attack or defence
        /// tab, and Plunder fills only the plunder tab.
        /// </summary>
        public enum OpenType
        {
            Normal,
            WorldMapPvPAttack,
            WorldMapDefence,
            Plunder,
        }

        [SerializeField]
        MailTapNormal normalMailTap;

        [SerializeField]
        MailTapPVP pvpMailAttackTap;

        [SerializeField]
        MailTapPVP pvpMailDefenceTap;

        [SerializeField]
        MailTapPlunder plunderMailTap;

        [SerializeField]
        UIImageText mailNum;

        [SerializeField]
        UIImageText mailStorateSize;

        /// <summary>
        /// 1 while a receive-all run is active on the normal tab, otherwise 0.
        /// </summary>
        int recvAllMail;

        //-----
        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        /*!
         * @breif 초기화
         */
        public void Init(OpenType openType)
        {
            recvAllMail = 0;
            normalMailTap.gameObject.SetActive(true);
            pvpMailAttackTap.gameObject.SetActive(false);
            pvpMailDefenceTap.gameObject.SetActive(false);

            // Normal and the world-map PvP types fill the normal and PvP tabs.
            switch (openType)
            {
                case OpenType.Normal:
                case OpenType.WorldMapPvPAttack:
                case OpenType.WorldMapDefence:
                    {
                        if (normalMailTap != null)
                            normalMailTap.Init(UserDataManager.Instance.NormalMailDatas);
                        if (pvpMailAttackTap != null)
                            pvpMailAttackTap.Init(UserDataManager.Instance.PVPMailDatas);
                        if (pvpMailDefenceTap != null)
                            pvpMailDefenceTap.Init(UserDataManager.Instance.PVPMailDatas);
                    }
                    break;
                case OpenType.Plunder:
                    {
                        // Only the plunder tab is filled; the normal tab stays shown and the
                        // plunder tab's visibility is left as it was.
                        plunderMailTap.Init(UserDataManager.Instance.PlunderMailDatas);
                    }
                    break;
            }

            if (openType == OpenType.WorldMapPvPAttack)
                OnClickPVPAttackMailTap();
            else if (openType == OpenType.WorldMapDefence)
                OnClickPVPDefenceMailTap();

            recvAllMail = 0;
        }

        /**
         * @brief Close 버튼 눌렀을 때 실행
         */
        public void OnClickClose()
        {
            recvAllMail = 0;
            // The close animation plays first and calls Close when it ends.
            SyncAnimation.OnCloseAnim(gameObject, this.Close);
        }

        /**
         * @brief OnClickClose()로 부터 실행
         */
        public void Close()
        {
            recvAllMail = 0;
            UIManager.Instance.Hide<MailPanel>();

            // Open in-port and world-map panels are redrawn after this panel is hidden.
            InPortPanel inPortPanel;
            if (UIManager.Instance.TryGetPanel<InPortPanel>(out inPortPanel))
                inPortPanel.RefreshUI();

            WorldMapPanel worldMapPanel;
            if (UIManager.Instance.TryGetPanel<WorldMapPanel>(out worldMapPanel))
                worldMapPanel.RefreshUI();
        }

        //-- 메일 내용 모두 받기 --
        public void OnClickGetAllButton()
        {
            // When the normal tab has no slot left, the popup is shown in place of a request; a
            // press while one is awaited is skipped by Network.Write.
            if (normalMailTap.GetFirstMailUID() == 0)
            {
                UIPopup uiPopup = UIManager.Instance.Create<UIPopup>();
                uiPopup.Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 647);
                return;
            }
            // Receive-all runs only from the normal tab; on another tab the flag stays 0 and
            // RecvAllMail sends nothing.
            if (normalMailTap.gameObject.activeSelf)
                recvAllMail = 1;
            else
                recvAllMail = 0;
            RecvAllMail();
        }

        /// <summary>
        /// Returns whether a request was sent. After a send the flag stays 1, so a later call
        /// requests the normal tab's next lowest UID once the opened slot is removed; an empty tab
        /// or inactive run resets the flag and returns false.
        /// </summary>
        public bool RecvAllMail()
        {
            int uid = 0;
            if (recvAllMail == 1)
            {
                uid = normalMailTap.GetFirstMailUID();
            }

            if (uid == 0)
            {
                recvAllMail = 0;
                return false;
            }

            Galrolio.Network.Write<OpenMail>(new OpenMail() { UID = uid }, true);
            return true;
        }

        //-- Tap버튼 누를때 호출 --
        public void OnClickNormalMailTap()
        {
            recvAllMail = 0;
            normalMailTap.gameObject.SetActive(true);
            pvpMailAttackTap.gameObject.SetActive(false);
            pvpMailDefenceTap.gameObject.SetActive(false);
        }

        public void OnClickPVPAttackMailTap()
        {
            recvAllMail = 0;
            normalMailTap.gameObject.SetActive(false);
            pvpMailAttackTap.gameObject.SetActive(true);
            pvpMailDefenceTap.gameObject.SetActive(false);
        }

        public void OnClickPVPDefenceMailTap()
        {
            recvAllMail = 0;
            normalMailTap.gameObject.SetActive(false);
            pvpMailAttackTap.gameObject.SetActive(false);
            pvpMailDefenceTap.gameObject.SetActive(true);
        }

        //-- 메일 삭제 --
        public void Remove(int uid)
        {
        }

        /// <summary>
        /// Removes the mail's slot from the normal and both PvP tabs when the panel is open; the
        /// normal tab destroys it, the PvP tabs only redraw it, and the plunder tab is left
        /// unchanged.
        /// </summary>
        public static void ReceivMailOpenMsg(int uid)
        {
            MailPanel mailPanel;
            if (UIManager.Instance.TryGetPanel<MailPanel>(out mailPanel))
            {
                mailPanel.normalMailTap.Remove(uid);
                mailPanel.pvpMailAttackTap.Remove(uid);
                mailPanel.pvpMailDefenceTap.Remove(uid);
            }
        }

        internal void StopRecvAllMail()
        {
            recvAllMail = 0;
        }
    }
}
