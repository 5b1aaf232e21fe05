/*
 * Base mail slot holding one mail record and its owning tab, with the expiry countdown shared by
 * slot types. A subclass's RefreshUI draws the mail and can call UpdateExpire, which removes and
 * destroys a slot whose mail has expired.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Schema.Data;


namespace UI.Mail
{
    public class MailSlot : MonoBehaviour
    {
        [SerializeField]
        Text leftTimesText;

        /// <summary>
        /// Set when the slot is destroyed; Destroy takes effect at the end of the frame, so callers
        /// check this flag right after Init.
        /// </summary>
        public bool Destroyed = false;

        public Schema.Data.Mail Schemadata;

        protected MailPanelTap mainPanel;

        public virtual void Init(Schema.Data.Mail schemadata, MailPanelTap mainPanel)
        {
            if (schemadata == null)
                return;

            this.mainPanel = mainPanel;
            Schemadata = schemadata;
            RefreshUI();
        }

        public virtual void RefreshUI() { }


        protected virtual void UpdateExpire()
        {
            if (Schemadata == null)
                return;

            if (Schemadata.Expire == true)
            {
                // Timestamp is read as ticks and compared with the current UTC time.
                DateTime TerminationTime = new DateTime(Schemadata.Timestamp);
                DateTime currentTime = DateTime.UtcNow;

                if (TerminationTime < currentTime)
                {
                    if(mainPanel != null)
                        mainPanel.Remove(Schemadata.UID);

                    GameObject.Destroy(gameObject);
                    Destroyed = true;
                }
                else
                {
                    if (leftTimesText != null)
                    {
                        leftTimesText.text = Metadata.Text.GetDDayString(TerminationTime, Enums.TimeTextType.D_H_M_S);
                    }
                }
            }
            else
            {
                if (leftTimesText != null)
                    leftTimesText.text = string.Empty;
            }
        }
    }
}
