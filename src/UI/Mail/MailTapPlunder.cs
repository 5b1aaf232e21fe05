/*
 * Plunder mail tab and its slot. The tab keeps slots in place after a removal request and finds
 * the first mail still worth opening. The slot draws a win or loss record from the bar-separated
 * mail message and sends replay or open requests for its mail.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Mail
{
    public class MailTapPlunder : MailPanelTap
    {
        public MailTapPlunder() : base()
        {
        }

        public override void Refresh()
        {
            base.Refresh();
        }

        /// <summary>
        /// Does not delete the slot: an existing slot for uid is redrawn from its current data, and
        /// an unknown uid is ignored.
        /// </summary>
        public override void Remove(int uid)
        {
            if (false == SlotList.ContainsKey(uid))
                return;

            SlotList[uid].RefreshUI();
        }

        /// <summary>
        /// Returns the UID of the first mail, in MailList's enumeration order, that is not expired
        /// and has a positive Attach. 0 means none was found, including when MailList is empty.
        /// </summary>
        public override int GetFirstMailUID()
        {
            if (MailList.Count == 0)
            {
                return 0;
            }

            foreach (var pair in MailList)
            {
                if (pair.Value.Expire == true)
                    continue;

                if (pair.Value.Attach == 0 || pair.Value.Attach < 0)
                    continue;

                return pair.Value.UID;
            }

            return 0;
        }
    }

    public class MailTapPlunderSlot : MailSlot
    {
        [SerializeField]
        Text nameText;

        [SerializeField]
        private GameObject winIcon;
        [SerializeField]
        private Text winInfoText;
        [SerializeField]
        private GameObject loseIcon;
        [SerializeField]
        private Text loseInfoText;

        [SerializeField]
        UIImageText levelIText;

        [SerializeField]
        GameObject receiveButton;
        [SerializeField]
        GameObject replayButton;


        public override void RefreshUI()
        {
            // Fields: 0 is the result ("W" or "L") and 2 the record type, followed by level and
            // name at 3 and 4 for Defence or at 5 and 6 for Attack. An empty name falls back to
            // system text 321.
            string[] splited = Schemadata.Message.Split(new string[] { "|", "| ", " |", " | " }, StringSplitOptions.None);
            // A record type other than Defence or Attack leaves the icons and texts untouched.
            switch (splited[2])
            {
                case "Defence":
                    levelIText.SetNum(int.Parse(splited[3]));
                    nameText.text = string.IsNullOrEmpty(splited[4]) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText() : splited[4];
                    winIcon.SetActive(splited[0] == "W");
                    winInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 234)).GetText();
                    loseIcon.SetActive(splited[0] == "L");
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 235)).GetText();
                    break;

                case "Attack":
                    levelIText.SetNum(int.Parse(splited[5]));
                    nameText.text = string.IsNullOrEmpty(splited[6]) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText() : splited[6];
                    winIcon.SetActive(splited[0] == "W");
                    winInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 236)).GetText();
                    loseIcon.SetActive(splited[0] == "L");
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 237)).GetText();
                    break;
            }

            // Receive shows only for a positive Attach, and replay is hidden when Replay is 0.
            if (Schemadata.Attach <= 0)
            {
                receiveButton.SetActive(false);
            }
            else
            {
                receiveButton.SetActive(true);
            }

            if (Schemadata.Replay == 0)
            {
                replayButton.SetActive(false);
            }
        }

        public void OnClickReplay()
        {
            // Loads the world PvP replay, passing the mail's Replay number as UID.
            Galrolio.Network.Write(new Message.Module.Port.LoadWorldPvPReplay { UID = Schemadata.Replay });
        }

        public void OnClickReceive()
        {
            // Asks the server to open this mail by UID.
            Galrolio.Network.Write(new Message.Module.PostBox.OpenMail() { UID = Schemadata.UID });
        }

    }
}
