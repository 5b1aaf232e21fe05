/*
 * Mail slot that renders a PvP battle record carried as a bar-separated string in
 * Schemadata.Message. RefreshUI splits it and routes on field 1: the "WMPvP" marker goes to
 * OldPvPMail, anything else to NewPvPMail. Both layouts use field 0 as the result ("W" or "L") and
 * field 2 as the record type. They then set the name, level, result icons and texts, and the
 * receive and replay buttons from the mail's Attach and Replay values. The click handlers send
 * network requests keyed by this mail's Replay number or UID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Mail
{
    public class MailTapPVPSlot : MailSlot
    {
        [SerializeField]
        Text nameText;

        [SerializeField]
        private GameObject perfectIcon;
        [SerializeField]
        private Text perfectText;
        [SerializeField]
        private GameObject winIcon;
        [SerializeField]
        private Text winText;
        [SerializeField]
        private GameObject loseIcon;
        [SerializeField]
        Text loseInfoText;

        [SerializeField]
        UIImageText levelIText;

        [SerializeField]
        GameObject receiveButton;
        [SerializeField]
        GameObject replayButton;

        [SerializeField]
        GameObject revengeWinIcon;
        [SerializeField]
        GameObject revengeLoseIcon;

        public override void RefreshUI()
        {
            // The separators cover a bar with or without spaces on either side.
            // StringSplitOptions.None keeps empty fields, so field positions stay fixed.
            string[] splited = Schemadata.Message.Split(new string[] { " | ", "| ", " |", "|" }, StringSplitOptions.None);

            // With fewer than two fields there is no field 1 to route on, so the slot is left as
            // it was.
            if (splited == null || splited.Length < 2)
                return;

            if (splited[1] == "WMPvP")
            {
                OldPvPMail(splited);
                
            }
            else
            {
                NewPvPMail(splited);
            }
        }

        /// <summary>
        /// New layout: field 3 name, 4 level, 5 rest time, 6 damage, 7 max damage. Any of fields 4
        /// to 7 that fails to parse aborts before anything is drawn, and the message must carry at
        /// least eight fields.
        /// </summary>
        private void NewPvPMail(string[] splited)
        {
            int level = 1;
            string name = splited[3];
            int restTime = 0;
            int damage = 0;
            int maxDamage = 0;

            if (false == int.TryParse(splited[4], out level))
                return;

            if (false == int.TryParse(splited[5], out restTime))
                return;

            if (false == int.TryParse(splited[6], out damage))
                return;

            if (false == int.TryParse(splited[7], out maxDamage))
                return;

            nameText.text = name;
            levelIText.SetNum(level);

            // Record types without a case leave the icons and texts as they were, but name, level
            // and buttons are still set.
            switch (splited[2])
            {
                // DefenceR and Defence draw the same way: a win or lose icon from field 0, with
                // damage and max damage substituted into the loss text.
                case "DefenceR":
                    levelIText.SetNum(level);

                    winIcon.SetActive(splited[0] == "W");
                    loseIcon.SetActive(splited[0] == "L");

                    winText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 234)).GetText();
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 747)).GetSubstituteText(damage, maxDamage);
                    break;

                // Attack results split on damage: a win with damage 100 or more shows the perfect
                // icon, and a win with damage 99 shows the plain win icon. Both texts substitute
                // damage and max damage.
                case "AttackR":
                    // 승패 (승리 or 퍼펙트), 패배, 복수(승리 or 패배)
                    perfectIcon.SetActive(splited[0] == "W" && damage >= 100);
                    winIcon.SetActive(splited[0] == "W" && damage < 100);
                    loseIcon.SetActive(splited[0] == "L");

                    perfectText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 748)).GetSubstituteText(damage, maxDamage);
                    winText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 748)).GetSubstituteText(damage, maxDamage);
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 237)).GetText();
                    break;

                case "Defence":
                    levelIText.SetNum(level);

                    winIcon.SetActive(splited[0] == "W");
                    winText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 234)).GetText();
                    loseIcon.SetActive(splited[0] == "L");
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 747)).GetSubstituteText(damage, maxDamage);
                    break;

                // Same display as AttackR.
                case "Attack":
                    // 승패 (승리 or 퍼펙트), 패배, 복수(승리 or 패배)
                    perfectIcon.SetActive(splited[0] == "W" && damage >= 100);
                    perfectText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 748)).GetSubstituteText(damage, maxDamage);
                    winIcon.SetActive(splited[0] == "W" && damage < 100);
                    winText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 748)).GetSubstituteText(damage, maxDamage);
                    loseIcon.SetActive(splited[0] == "L");
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 237)).GetText();

                    break;
            }


            // The receive button shows only for a positive Attach. The replay button is turned on
            // first and hidden again when Replay is 0.
            if (Schemadata.Attach <= 0)
            {
                receiveButton.SetActive(false);
            }
            else
            {
                receiveButton.SetActive(true);
            }

            replayButton.SetActive(true);

            if (Schemadata.Replay == 0)
            {
                replayButton.SetActive(false);
            }

            base.UpdateExpire();
        }


        /// <summary>
        /// The old layout puts level and name at fields 3 and 4 for Defence and at 5 and 6 for
        /// Attack, and an empty name falls back to a system text. int.Parse throws on a non-numeric
        /// level, unlike the TryParse checks of the new layout.
        /// </summary>
        private void OldPvPMail(string[] splited)
        {
            switch (splited[2])
            {
                case "Defence":
                    levelIText.SetNum(int.Parse(splited[3]));
                    nameText.text = string.IsNullOrEmpty(splited[4]) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText() : splited[4];
                    winIcon.SetActive(splited[0] == "W");
                    winText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 234)).GetText();
                    loseIcon.SetActive(splited[0] == "L");
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 235)).GetText();
                    break;

                case "Attack":
                    levelIText.SetNum(int.Parse(splited[5]));
                    nameText.text = string.IsNullOrEmpty(splited[6]) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText() : splited[6];
                    winIcon.SetActive(splited[0] == "W");
                    winText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 236)).GetText();
                    loseIcon.SetActive(splited[0] == "L");
                    loseInfoText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 237)).GetText();
                    break;
            }


            if (Schemadata.Attach <= 0)
            {
                receiveButton.SetActive(false);
            }
            else
            {
                receiveButton.SetActive(true);
            }

            replayButton.SetActive(true);

            if (Schemadata.Replay == 0)
            {
                replayButton.SetActive(false);
            }

            base.UpdateExpire();
        }

        public void OnClickReplay()
        {
            // Requests the replay by the mail's Replay number.
            Galrolio.Network.Write(new Message.Module.Synchronize.LoadReplay { No = Schemadata.Replay });
        }

        public void OnClickReceive()
        {
            // Sends a revenge start request for this mail's UID.
            Galrolio.Network.Write(new Message.Module.Play.WorldPvPRevengeStart() { UID = Schemadata.UID });
        }

        public void OnClickRemove()
        {
        }
    }
}
