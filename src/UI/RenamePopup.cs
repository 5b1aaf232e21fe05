/*
 * Lets the player rename either themselves or their guild, picked by RenameType. Init stores the
 * type, fills the input with the current name, sets the character limit from Config.StringLength
 * and shows the price from Config.NameChange. A user without a name gets the price hidden.
 * OnClickOK passes the text through Akarolls.IsFiltedText, then checks length and cash. A failed
 * check shows a CommonOk popup, and a passed one opens a CommonOkCancel confirmation whose first
 * button calls SendMsg. A free first-time user name skips those checks and is sent at once as
 * TutorialNickName.
 */
namespace UI
{
    using Message;
    using Message.Module.Guild;
    using Message.Module.Play;
    using Message.Module.Shop;
    using Metadata;
    using Metadata = global::Metadata;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    [UIManager.UIAtt("RenamePopup")]
    public class RenamePopup : UI
    {
        [SerializeField]
        private InputField nameInfupField;

        [SerializeField]
        private Util.TableText notice;

        [SerializeField]
        private UIImageText price;
        /// <summary>
        /// Set only for User renames: true when the current user name is null or empty.
        /// </summary>
        private bool isFree;
        /// <summary>
        /// Chosen in Init. OnClickOK and SendMsg branch on it to pick the guild or the user path.
        /// </summary>
        private RenameType renameType;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            this.OnClickClose();
        }

        /// <summary>
        /// Must run before OnClickOK, because renameType and isFree are only set here. A type other
        /// than User or Guild leaves the fields as they were.
        /// </summary>
        public void Init(RenameType renameType)
        {
            this.renameType = renameType;
            if (renameType == RenameType.User)
            {
                string userName = UserDataManager.Instance.UserName;
                this.isFree = string.IsNullOrEmpty(userName);
                // The price's parent holds the whole price display, so a free rename hides it
                // completely.
                this.price.transform.parent.gameObject.SetActive(!this.isFree);
                if (!this.isFree)
                {
                    this.price.SetNum(Config.NameChange.User);
                }
                this.nameInfupField.characterLimit = Config.StringLength.MaxUserName;
                this.nameInfupField.text = userName;
                this.notice.Init(Enums.TextCategory.System, 0x12d);
            }
            else if (renameType == RenameType.Guild)
            {
                string name = UserDataManager.Instance.GuildData.Name;
                // Guild renames are always paid, so the price is always shown.
                this.price.transform.parent.gameObject.SetActive(true);
                this.price.SetNum(Config.NameChange.Guild);
                this.nameInfupField.characterLimit = Config.StringLength.MaxGuildName;
                this.nameInfupField.text = name;
                this.notice.Init(Enums.TextCategory.System, 0x12d);
            }
        }

        public void OnClickOK()
        {
            // When IsFiltedText returns false, nothing happens at all and no popup appears.
            if (Akarolls.IsFiltedText(this.nameInfupField.text))
            {
                if (this.renameType == RenameType.Guild)
                {
                    // Both bounds are inclusive: a name exactly MinGuildName or MaxGuildName
                    // characters long passes.
                    if ((this.nameInfupField.text.Length < Config.StringLength.MinGuildName) || (this.nameInfupField.text.Length > Config.StringLength.MaxGuildName))
                    {
                        Popup.DefualtPopupStyle style = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                        style.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 530)).GetSubstituteText(new object[] { Config.StringLength.MinGuildName, Config.StringLength.MaxGuildName }));
                    }
                    else if (((int) UserDataManager.Instance.CashMoney) < Config.NameChange.Guild)
                    {
                        Popup.DefualtPopupStyle style2 = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                        style2.SetText(0, Enums.TextCategory.System, 0xb2);
                    }
                    else
                    {
                        Popup.DefualtPopupStyle style3 = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancel);
                        style3.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 0x214)).GetSubstituteText(Config.NameChange.Guild));
                        // Button 0 of the confirmation is wired to SendMsg, so the message is sent
                        // only after the player confirms.
                        style3.AddButtonEvent(0, new UIPopup.EventDelegate(this.SendMsg), true);
                    }
                }
                else if (this.isFree)
                {
                    // Sent directly, with no length check, cost check or confirmation. Only the
                    // input's characterLimit bounds the text.
                    Message.Module.Play.TutorialNickName st = new Message.Module.Play.TutorialNickName {
                        Name = this.nameInfupField.text
                    };
                    Galrolio.Network.Write<Message.Module.Play.TutorialNickName>(st, true);
                }
                else if ((this.nameInfupField.text.Length < Config.StringLength.MinUserName) || (this.nameInfupField.text.Length > Config.StringLength.MaxUserName))
                {
                    Popup.DefualtPopupStyle style4 = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                    style4.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 0x211)).GetSubstituteText(new object[] { Config.StringLength.MinUserName, Config.StringLength.MaxUserName }));
                }
                else if (((int) UserDataManager.Instance.CashMoney) < Config.NameChange.User)
                {
                    Popup.DefualtPopupStyle style5 = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                    style5.SetText(0, Enums.TextCategory.System, 0xb2);
                }
                else
                {
                    Popup.DefualtPopupStyle style6 = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancel);
                    style6.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 0x213)).GetSubstituteText(Config.NameChange.User));
                    style6.AddButtonEvent(0, new UIPopup.EventDelegate(this.SendMsg), true);
                }
            }
        }

        private void SendMsg()
        {
            // Guild renames send NameChange with GuildName. Every other case sends ChangeName with
            // Name, using the text as it is when the confirmation is accepted.
            if (this.renameType == RenameType.Guild)
            {
                NameChange st = new NameChange {
                    GuildName = this.nameInfupField.text
                };
                Galrolio.Network.Write<NameChange>(st, true);
            }
            else
            {
                ChangeName name = new ChangeName {
                    Name = this.nameInfupField.text
                };
                Galrolio.Network.Write<ChangeName>(name, true);
            }
        }

        public void OnClickClose()
        {
            // The popup is hidden only when the close animation calls DestroySelf.
            SyncAnimation.OnCloseAnim(base.gameObject, new SyncAnimation.CloseEvent(this.DestroySelf));
        }

        public void DestroySelf()
        {
            UIManager.Instance.Hide<RenamePopup>();
        }

        /// <summary>
        /// Chooses the user or guild rename flow in Init, OnClickOK and SendMsg.
        /// </summary>
        public enum RenameType
        {
            User,
            Guild
        }
    }
}
