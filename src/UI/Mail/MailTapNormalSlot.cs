/*
 * Normal mail slot that builds its title from the mail message and its detail line from the
 * attached card. The message is split on a pipe: the first token picks a MailText template and the
 * second fills its placeholder, as raw text, as a number, or as the name of a looked-up table
 * entry. OnClickConfirm sends an OpenMail request for this mail.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using Schema.Data;
using Message.Module.PostBox;

using Metadata;
using Galrolio;
using Util;

namespace UI.Mail
{
    public class MailTapNormalSlot : MailSlot
    {
        [SerializeField]
        Text nameText;

        [SerializeField]
        Text infoText;

        //-- 내용 새로고침 --
        public override void RefreshUI()
        {
            if (Schemadata == null)
                return;

            // Example: "2|15" gives tokens "2" and "15".
            string[] tokens = Schemadata.Message.Split(new string[] { "|", "| ", " |", " | " }, StringSplitOptions.None);
            MailText mailNameData = null;
            int nameToken = 0;
            int usingToken = 0;
            string name = string.Empty;
            string usingText = string.Empty;

            if (tokens == null || tokens.Length < 1)
            {
                mailNameData = TableDataManager.GetMetadata<MailText>(0);
                nameToken = 0;
            }
            else
            {
                // A non-numeric first token falls back to template 0.
                if (!int.TryParse(tokens[0], out nameToken))
                    nameToken = 0;


                // The second token is kept as text and, when numeric, as usingToken; otherwise
                // usingToken is 0.
                if (tokens.Length >= 2 && int.TryParse(tokens[1], out usingToken))
                {
                }
                else
                {
                    usingToken = 0;
                }
                if (tokens.Length >= 2)
                    usingText = tokens[1];
            }
            // A missing template falls back to entry 0 and to case 0, which inserts the raw second
            // token.
            mailNameData = TableDataManager.GetMetadata<MailText>(nameToken);
            if (mailNameData == null)
            {
                mailNameData = TableDataManager.GetMetadata<MailText>(0);
                nameToken = 0;
            }

            if (mailNameData != null)
            {
                name = mailNameData.GetText();
            }

            // Fills the placeholder by template id: some ids insert the number, some the raw text,
            // and 1, 2, 4 and 6 insert an Extension, Achievement, RegionEnemy or Colosseum name,
            // falling back to the number or, for 4, the text. Example: "2|15" inserts Achievement
            // 15's name, or 15 when that entry or its name is missing. Id 10 leaves the template
            // as it is; unknown ids insert the whole message.
            switch (nameToken)
            {
                case 0:
                    name = string.Format(name, usingText);
                    break;


                case 1:
                   {
                        Extension extenstionMetaData = TableDataManager.GetMetadata<Extension>(usingToken);
                        if (extenstionMetaData != null && extenstionMetaData.mName != null)
                        {
                            name = string.Format(name, extenstionMetaData.mName.GetText());
                        }
                        else
                        {
                            name = string.Format(name, usingToken);
                        }
                    }
                    break;

                case 2:
                    {
                        Achievement achievementMetaData = TableDataManager.GetMetadata<Achievement>(usingToken);
                        if (achievementMetaData != null && achievementMetaData.Name != null)
                        {
                            name = string.Format(name, achievementMetaData.Name.GetText());
                        }
                        else
                        {
                            name = string.Format(name, usingToken);
                        }
                    }
                    break;

                case 3:
                    name = string.Format(name, usingToken.ToString());
                    break;

                case 4:
                    {
                        RegionEnemy regionEnemymetaData = TableDataManager.GetMetadata<RegionEnemy>(usingToken);
                        if (regionEnemymetaData != null && regionEnemymetaData.mName != null)
                        {
                            name = string.Format(name, regionEnemymetaData.mName.GetText());
                        }
                        else
                        {
                            name = string.Format(name, usingText);
                        }
                    }
                    break;

                case 5:
                    name = string.Format(name, usingText);
                    break;


                case 6:
                    {
                        // The Colosseum name is used only when both the entry and its text are
                        // found.
                        Metadata.Colosseum colosseum = TableDataManager.GetMetadata<Metadata.Colosseum>(usingToken);
                        Metadata.Text mailText = Metadata.Text.GetMetadataMetatext(colosseum);

                        if (colosseum != null && mailText != null)
                        {
                            name = string.Format(name, mailText.GetText());
                        }
                        else
                        {
                            name = string.Format(name, usingToken);
                        }
                    }
                    break;


                case 7:
                case 8:
                    name = string.Format(name, usingToken.ToString());
                    break;

                case 9:
                    name = string.Format(name, usingToken.ToString());
                    break;


                case 10:
                    break;


                case 11:
                    name = string.Format(name, usingToken.ToString());
                    break;

                case 12:
                    name = string.Format(name, usingText);
                    break;


                case 13:
                    name = string.Format(name, usingToken.ToString());
                    break;

                case 14:
                    name = string.Format(name, usingToken.ToString());
                    break;

                case 15:
                    name = string.Format(name, usingToken.ToString());
                    break;
                case 16:
                    name = string.Format(name, usingToken.ToString());
                    break;
                case 99:
                    name = string.Format(name, usingToken.ToString());
                    break;

                default:
                    name = string.Format(name, Schemadata.Message);
                    break;
            }

            if (nameText != null)
                nameText.text = name;

            // For a positive Attach the card's name, or its id without a name, is shown, with the
            // count when above one: count 3 gives "name X 3". Otherwise infoText keeps its
            // previous text.
            if (Schemadata.Attach > 0)
            {
                Card cardMetaData = TableDataManager.GetMetadata<Card>(Schemadata.Attach);
                if (cardMetaData != null)
                {
                    if (cardMetaData.Name != null)
                        infoText.text = cardMetaData.Name.GetText();
                    else
                        infoText.text = cardMetaData.Id.ToString();

                    if (Schemadata.Count > 1)
                    {
                        infoText.text = infoText.text + " X " + Schemadata.Count;
                    }
                }
            }

            // Runs last and may destroy this slot for expired mail; the tab's Refresh checks
            // Destroyed after Init.
            UpdateExpire();
        }


        //-- 버튼 누름 --
        public void OnClickConfirm()
        {
            Galrolio.Network.Write<OpenMail>(new OpenMail() { UID = Schemadata.UID }, true);
        }
    }
}
