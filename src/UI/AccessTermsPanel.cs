/*
 * Shows a terms text loaded in Awake and gates a confirm button on one toggle. Togglea stores the
 * toggle value, and Check grays both button images while it is off. OnClickButton records and
 * saves the confirmation in the client options, then hides the panel, but only once the toggle is
 * on. Escape opens the quit popup instead of closing the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using Enums;
using Metadata;
namespace UI
{
    [UIManager.UIAtt("AccessTermsPanel")]
    public class AccessTermsPanel : UI
    {
        [SerializeField]
        private UnityEngine.UI.Text texta;
        [SerializeField]
        private Image buttonImage;
        [SerializeField]
        private Image buttonImage2;
        [SerializeField]
        private Material grayColorMaterial;
        /// <summary>
        /// Awake does not call Check, so the button materials keep their serialized values until
        /// Togglea first runs.
        /// </summary>
        private bool checka = false;

        public override bool IsStackable()
        {
            return true;
        }
        public override void OnClickEscape()
        {
            UIManager.Instance.Show<QuitPopup>();
        }

        private void Awake()
        {
            var tmp = new AccessTerms();
            tmp.Load();
            texta.text = tmp.InfoA.GetText();
        }

        public void Togglea(bool on)
        {
            this.checka = on;
            Check();
        }

        private void Check()
        {
            if (!checka)
            {
                buttonImage.material = grayColorMaterial;
                buttonImage2.material = grayColorMaterial;
                return;
            }


            // A null material makes the images fall back to their default UI material, which
            // restores the normal colors.
            buttonImage.material = null;
            buttonImage2.material = null;
        }

        public void OnClickButton()
        {
            // The grayed button still receives clicks, so this flag, not the button's look, is
            // what blocks confirmation.
            if (!checka) { return; }

            ClientOption.Instance.IsConfirmAccessTerm = true;
            ClientOption.Instance.Save();

            UIManager.Instance.Hide<AccessTermsPanel>();
        }
    }
}
