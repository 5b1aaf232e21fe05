/*
 * Edits a guild's public setting, minimum join level and notice, seeded from a Data.Guild in Init,
 * and sends them in one ChangeGuildSetting message only after the notice passes a text filter and
 * the player confirms in a popup. The option buttons only change local fields until then. The
 * guild name is read from the user data on each refresh, and renaming goes through a separate
 * RenamePopup. The flag picker only changes the shown sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
    [UIManager.UIAtt("ChangeGuildOptionPanel")]
    public class ChangeGuildOptionPanel : UI
    {
        [SerializeField] private UIImageText guildLevelImageText = null;
        [SerializeField] private Text guildNameText = null;
        [SerializeField] private Util.TableText guildOpenTypeTableText = null;
        [SerializeField] private Text guildJoinLevelText = null;
        [SerializeField] private Text noticeLimitText = null;
        [SerializeField] private InputField noticeText = null;
        [SerializeField] private Image flagImage = null;

        private bool isPublic;
        /// <summary>
        /// Overwritten by Init; OnCilkChangeJoinLevel keeps it between 1 and the number of
        /// UserLevel rows.
        /// </summary>
        private int joinLevel = 1;
        private int flag = 1;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void Init(Data.Guild data)
        {
            this.guildLevelImageText.SetNum(data.Level);
            this.guildNameText.text = UserDataManager.Instance.GuildData.Name;
            this.noticeText.text = data.Notice;

            this.isPublic = data.IsPublic;
            // The two text ids give the label for the public and the non-public case.
            this.guildOpenTypeTableText.Init(Enums.TextCategory.System, this.isPublic ? 386 : 387);

            joinLevel = data.JoinLevel;
            this.guildJoinLevelText.text = joinLevel.ToString();
        }

        public override void RefreshUI()
        {
            this.guildNameText.text = UserDataManager.Instance.GuildData.Name;
        }

        public void OnCilckChangePublic(int amount)
        {
            // Any nonzero amount toggles, so +1 and -1 act the same; zero leaves the setting
            // unchanged.
            if (amount == 0)
            {
                return;
            }

            this.isPublic = !this.isPublic;
            this.guildOpenTypeTableText.Init(Enums.TextCategory.System, this.isPublic ? 386 : 387);
        }

        public void OnCilkChangeJoinLevel(int amount)
        {
            this.joinLevel += amount;

            // Clamped to 1..N with N the UserLevel row count; with 50 rows, 49 + 5 gives 50 and 1
            // - 1 gives 1.
            this.joinLevel = Mathf.Max(this.joinLevel, 1);
            this.joinLevel = Mathf.Min(this.joinLevel, TableDataManager.GetMetadatas<Metadata.UserLevel>().Count);

            this.guildJoinLevelText.text = joinLevel.ToString();
        }

        public void OnChangeNotice(string text)
        {
            // Only displays the typed length against the configured notice limit, such as 12
            // followed by the limit; nothing is trimmed here.
            this.noticeLimitText.text = text.Length.ToString() + " / " +  Config.StringLength.GuildNotice;
        }

        #region Change Guild Name

        public void OnCilckNameChange()
        {
            UIManager.Instance.Show<RenamePopup>().Init(RenamePopup.RenameType.Guild);
        }

        #endregion

        public void OnClickSave()
        {
            // A notice that fails the filter ends the save here, before any confirmation popup is
            // shown.
            if (!Metadata.Akarolls.IsFiltedText(noticeText.text))
                return;

            var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
            popup.SetText(0, Enums.TextCategory.System, 894);
            // The message goes out only from the popup's first button.
            popup.AddButtonEvent(0, () => SendSaveMsg(), true);
        }

        private void SendSaveMsg()
        {
            Message.Module.Guild.ChangeGuildSetting changeGuildSettingMessage = new Message.Module.Guild.ChangeGuildSetting();
            // Values come from the panel's fields, not from the Data.Guild given to Init, so
            // whatever was toggled since is what gets sent.
            changeGuildSettingMessage.IsPublic = this.isPublic;
            changeGuildSettingMessage.JoinLevel = this.joinLevel;
            changeGuildSettingMessage.Notice = this.noticeText.text;

            Galrolio.Network.Write(changeGuildSettingMessage, true);
        }

        public void OnClickClose()
        {
            // Close runs as the callback when the close animation finishes, so the panel stays
            // shown during it.
            SyncAnimation.OnCloseAnim(this.gameObject, Close);
        }

        private void Close()
        {
            UIManager.Instance.Hide<ChangeGuildOptionPanel>();
        }

        public void OnCilckChangeFlag(int amount)
        {
            this.flag += amount;
            // Wraps into 0..10 in both directions: C# % keeps the sign, so -1 % 11 is -1 and
            // adding 11 gives 10, while 10 + 1 gives 0.
            this.flag = this.flag % 11;
            if (this.flag < 0)
            {
                this.flag += 11;
            }

            this.flagImage.sprite = ResourceManagerNew.Instance.Load<Sprite>("guild_icon.unity3d", "Flags_" + this.flag);
        }
    }
}
