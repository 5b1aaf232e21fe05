/*
 * Drives the options screen. It mirrors client settings and sign-in state into its toggles, writes
 * toggle changes back to ClientOption or AuthenticationManager, and sends coupon, withdrawal,
 * account-link and friend-list messages through Galrolio.Network. Refresh fills the controls while
 * the static isRefresh flag is set, and every toggle handler except SetFrame returns early while
 * that flag is true. The Instagram flow reuses the flag: sign-in sets it, and the static login
 * callback clears it before requesting the user, whose id is then sent as a LinkAccount. Language
 * entries call back into SetLanguage, which saves the choice and cycles this panel's visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

using Galrolio;
using Message.Module;
using Message.Module.Social;
using Message.Module.Synchronize;
using Message.Module.Authentication;

using Schema.Enums;

using Instagram;

using System.Globalization;

using IgaworksUnityAOS;
using Enums;

using System;

namespace UI
{
    [UIManager.UIAtt("OptionPanel")]
    public class OptionPanel : UI
    {
        
        [SerializeField]
        GameObject stoveOff = null;
        [SerializeField]
        GameObject buttonCoupon = null;
        [SerializeField]
        private Text stovePlatformText = null;
        [SerializeField]
        private Image stovePlatfromIcon = null;
        [SerializeField]
        private Text userID = null;
        [SerializeField]
        private Toggle EffectSoundToggle = null;
        [SerializeField]
        private Toggle BackgroundSoundToggle = null;
        [SerializeField]
        private Toggle InfoPublicToggle = null;
        [SerializeField]   
        private Toggle PushAlramToggle = null;
        [SerializeField]
        private Toggle GoogleToggle = null;
        [SerializeField]   
        private Toggle AppleToggle = null;
        [SerializeField]
        private Toggle FacebookToggle = null;
        [SerializeField]
        private Toggle CannonModeToggle = null;

        [SerializeField]
        GameObject buttonRestart = null;
        [SerializeField]
        public Toggle AuthStovePlatform;
        [SerializeField]
        public Toggle AuthMainPlatform;
        [SerializeField]
        public Toggle AuthFacebook; 

        [SerializeField]
        GameObject langugeListParent;
        [SerializeField]
        Text langugeButton;
        /// <summary>
        /// Refresh initialises entries 0 to 4 by index, so at least five must be assigned.
        /// </summary>
        [SerializeField]
        OptionPanelLanguageButton[] langugeList;
        [SerializeField]        
        GameObject CouponMenu;
        [SerializeField]
        Text CouponText;        
        [SerializeField]
        private Text versionText = null;
        /// <summary>
        /// This is static, so one flag is shared by every OptionPanel and by the static Instagram
        /// callbacks; while it is true, toggle value changes are ignored.
        /// </summary>
        public static bool isRefresh = false;

        [SerializeField]
        public Toggle frameToggle;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        private void Awake()
        {
            // The stove sign-in row is hidden before Refresh runs.
            AuthStovePlatform.gameObject.SetActive(false);            
            Refresh();
            
            // The restart row appears only when the current culture's LCID equals 1041; otherwise
            // it keeps its scene state.
            if (buttonRestart != null && System.Globalization.CultureInfo.CurrentCulture.LCID == 1041)
            {
                buttonRestart.SetActive(true);
            }

        }
        public void Refresh()
        {
            string platformVersion = string.Empty;
            userID.text = AuthenticationManager.Instance.UserNo.ToString();

            // Setting Toggle.isOn raises the toggle's value-changed event, so the flag is raised
            // first to keep the handlers from saving or re-triggering sign-in while the controls
            // are being filled.
            isRefresh = true;
            EffectSoundToggle.isOn = ClientOption.Instance.EffectSound;
            BackgroundSoundToggle.isOn = ClientOption.Instance.BackgroundSound;
            InfoPublicToggle.isOn = ClientOption.Instance.InfoPublic;
            
            frameToggle.isOn = ClientOption.Instance.Low;//프레임옵션

            // This forces point mode in memory on every refresh without calling Save.
            ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Point;//커서를 하나로 통일
            PushAlramToggle.transform.parent.gameObject.SetActive(false);

            buttonCoupon.SetActive(false);
            
            frameToggle.transform.parent.gameObject.SetActive(false);//버튼삭제(18.08.09)

            // The coupon button and push row hidden just above are re-shown here, so both end up
            // visible.
            buttonCoupon.SetActive(true);
            PushAlramToggle.transform.parent.gameObject.SetActive(true);
            PushAlramToggle.isOn = AuthenticationManager.Instance.IsPushOn;
            GoogleToggle.transform.parent.gameObject.SetActive(true);
            AppleToggle.transform.parent.gameObject.SetActive(false);
            // With this prefix the version label reads "A - V." followed by Application.version.
            platformVersion = "A - ";

            versionText.text = platformVersion + "V." + Application.version;

        

            // Once the main platform is signed in, both the Google and Apple rows are hidden,
            // since there is nothing left to link.
            bool isDisableGoogleToggle = (AuthenticationManager.MainPlatform.GetState() == AuthenticationManager.Platform.State.SignIned);
            if (isDisableGoogleToggle)
            {
                GoogleToggle.transform.parent.gameObject.SetActive(false);
                AppleToggle.transform.parent.gameObject.SetActive(false);
            }

            // The Facebook row is shown only while Facebook is not yet signed in.
            bool isDisableFacebookToggle = (AuthenticationManager.FacebookPlatform.GetState() == AuthenticationManager.Platform.State.SignIned);
            if (isDisableFacebookToggle)
            {
                FacebookToggle.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                FacebookToggle.transform.parent.gameObject.SetActive(true);
            }
            // 중국에서는 페이스북 사용 불가
            Debug.Log("[Facebook] Check LCID = " + CultureInfo.CurrentCulture.LCID);
            if (CultureInfo.CurrentCulture.LCID == 2052)
            {
                Debug.Log("[Facebook] Disable China ");
                FacebookToggle.transform.parent.gameObject.SetActive(false);
            }

            var text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.Setting, 1));
            langugeButton.text = text.GetText();

            // The entries are filled in a fixed order that must match the buttons placed in the
            // list.
            langugeList[0].Init(SystemLanguage.Korean);
            langugeList[1].Init(SystemLanguage.English);
            langugeList[2].Init(SystemLanguage.Chinese);
            langugeList[3].Init(SystemLanguage.Thai);
            langugeList[4].Init(SystemLanguage.Japanese);
            // Value changes made after this point reach the handlers normally.
            isRefresh = false;
        }

        internal void GoogleLogined(string responseText)
        {
        }
                
        public void OnTogglCannonMode(bool isToggle)//커서를 하나로 통일
        {            
            if (isRefresh)
                return;
            // Switching on shows an informational popup and selects normal mode; switching off
            // returns to point mode. Either way the choice is saved.
            if (isToggle)
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                var param = popup.Init(UIPopup.PopupStyle.CommonOk);
                param.SetText((int)UIPopup.TEXT_POS.MainText, Enums.TextCategory.System, 790);
                ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Normal;
            }
            else
            {
                ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Point;
            }
            ClientOption.Instance.Save();
        }
        public void OnTogglEffectSound(bool isToggle)
        {
            if (isRefresh)
                return;
            ClientOption.Instance.EffectSound = isToggle;

            ClientOption.Instance.Save();

        }
        public void OnTogglBackgroundSound(bool isToggle)
        {
            if (isRefresh)
                return;

            // Music is resumed or stopped right away, before the option is saved.
            if (isToggle)
                BGMMananger.Instance.Resume();
            else
                BGMMananger.Instance.Stop();

            ClientOption.Instance.BackgroundSound = isToggle;
            ClientOption.Instance.Save();
        }
        public void OnTogglInfoPublic(bool isToggle)
        {
            if (isRefresh)
                return;

            ClientOption.Instance.InfoPublic = isToggle;
            ClientOption.Instance.Save();
        }
        public void OnTogglPushAlram(bool isToggle)
        {
            if (isRefresh)
                return;

            // The push choice is applied in three places: the authentication manager, the LiveOps
            // service, and PlayerPrefs under "GooglePush" as "True" or "False".
            AuthenticationManager.Instance.IsPushOn = isToggle;
            IgaworksUnityPluginAOS.LiveOps.enableService(isToggle);//ON/OFF
            PlayerPrefs.SetString("GooglePush", isToggle.ToString());
        }

        /// <summary>
        /// This has no isRefresh guard. When the low-frame option is on the target is 35 fps,
        /// otherwise 60, and the option is saved.
        /// </summary>
        public void SetFrame(bool frameOn)
        {

            if (frameOn)
            {
                ClientOption.Instance.Low = true;
                Application.targetFrameRate = 35;
            }
            else
            {
                ClientOption.Instance.Low = false;
                Application.targetFrameRate = 60;
            }
            ClientOption.Instance.Save();

        }

        public void OnToggleStovePlatformSignIn(bool isToggle)
        {
            if (isRefresh)
                return;
        }
        public void OnTogleMainPlatformSignIn(bool isToggle)
        {
            if (isRefresh)
                return;

            // The Google row is hidden only when the callback reports success; on failure it stays
            // visible.
            AuthenticationManager.Instance.SignInMainPlatform((result) =>
            {
                if (result)
                {
                    GoogleToggle.transform.parent.gameObject.SetActive(false);
                }
            });
        }

        public static void OnInstagramUser(InstagramAPI api, User user)
        {
        }

        /// <summary>
        /// Links the signed-in Instagram user to the account by sending their id with an empty
        /// token.
        /// </summary>
        public static void OnInstagramUserSelf(InstagramAPI api, User user)
        {
            Galrolio.Network.Write(new LinkAccount()
            {
                Id = user.Id,
                Platform = Platform.Type.Instagram,
                Token = string.Empty
            }, true);
        }

        public static void OnLoginInstagram(InstagramAPI api)
        {
            // This clears the flag that OnTogleInstagramPlatformSignIn set before starting
            // authentication, then asks for the user, whose result arrives in OnInstagramUserSelf.
            isRefresh = false;
            api.GetUser();
        }

        internal static void OnInstagramLoginCanceled(InstagramAPI sender)
        {
            return;
        }

        public static void OnInstagramFollow(InstagramAPI api, User[] users)
        {
            // A null or empty follower list sends nothing; otherwise every follower id goes into
            // one FriendList message.
            if (users == null)
            {
                return;
            }

            if(users.Length == 0)
            {
                return;
            }

            Message.Module.Social.FriendList message = new FriendList();
            foreach (User user in users)
            {
                message.Accounts.Add(user.Id);
            }

            message.Platform = Platform.Type.Instagram;
            Galrolio.Network.Write(message, true);
        }

        internal void StoveRegisterd()
        {
        }

        public void OnTogleInstagramPlatformSignIn(bool isToggle)
        {
            if (isRefresh)
                return;

            if (isToggle)
            {
                // The flag stays raised until OnLoginInstagram clears it, so other toggles are
                // ignored while authentication is in progress.
                isRefresh = true;
                string[] args = { "follower_list" };
                InstagramAPI.Instance.Auth("https://social.example/page/", args);
            }
            else
            {
                // Switching off only clears the stored access token; no unlink message is sent.
                InstagramAPI.Instance.AccessToken = string.Empty;
            }
        }

        public void OnTogleFacebookPlatformSignIn(bool isToggle)
        {
            if (isRefresh)
                return;

            AuthenticationManager.Instance.SignInFacebookPlatform();
        }

        public void OnCopyUsernumberClick()
        {
            // This copies GetUserId to the clipboard, while the label shows UserNo.
            GUIUtility.systemCopyBuffer = AuthenticationManager.Instance.GetUserId();
        }
        public void OnCouponClick()//쿠폰버튼
        {
            CouponMenu.SetActive(true);
        }

        public void OnCouponConfirmClick()//쿠폰확인
        {
            // The entered text is sent as-is, and the menu closes without waiting for a reply.
            Galrolio.Network.Write(new RewardCoupon()
            {
                Code = CouponText.text
            }, true);
            CouponMenu.SetActive(false);
        }

        public void OnCouponCloseClick()//쿠폰닫기
        {
            CouponMenu.SetActive(false);
        }

        public void OnLangugeClick()//언어
        {
            langugeListParent.gameObject.SetActive(true);
        }
        public void OnLangugeCloseClick()
        {
            langugeListParent.gameObject.SetActive(false);
        }
        public void SetLanguage(SystemLanguage language)//언어(옵션)
        {
            // The header label is re-read after the language is stored, then both panels are
            // hidden and shown again after the save.
            ClientOption.Instance.Language = language;
            var text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.Setting, 1));
            langugeButton.text = text.GetText();

            langugeListParent.gameObject.SetActive(false);

            ClientOption.Instance.Save();
            UIManager.Instance.Hide<InPortPanel>();
            UIManager.Instance.Hide<OptionPanel>();
            UIManager.Instance.Show<InPortPanel>();
            UIManager.Instance.Show<OptionPanel>();
        }

        public void OnLogoutClick()
        {

        }

        private void logOut()
        {
        }
        public void OnQuitClick()//앱 종료
        {
            UIManager.Instance.Show<QuitPopup>();
        }

        private void Quit()
        {
            Application.Quit();
        }

        public void OnCreditClick()
        {
        }
        public void OnClickClose()
        {
            // Close runs as the animation's completion callback, so the panel hides only after the
            // close animation.
            SyncAnimation.OnCloseAnim(this.gameObject, Close);
        }

        public void OnClickAccountCancellation()
        {
            // The withdrawal request is reached from OnRestartConfirm, the second of two chained
            // confirmation popups.
            Withdraw data = new Withdraw();
            Galrolio.Network.Write(data, true);
        }

        public void OnClickQnA()
        {
            UIPopup popup = UIManager.Instance.Create<UIPopup>();
            var param = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
            param.SetText((int)UIPopup.TEXT_POS.MainText, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 542)));
            // Button 0 is wired to open the support page, so the page opens only if the player
            // confirms.
            param.AddButtonEvent(0, CallBackQnA, true);
        }

        public void CallBackQnA()
        {
            Application.OpenURL("http://community.example/support");
        }

        private void Close()
        {
            UIManager.Instance.Hide<OptionPanel>();
        }

        public void OnRestart()
        {
            UIPopup popup = UIManager.Instance.Create<UIPopup>();
            var param = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
            param.SetText((int)UIPopup.TEXT_POS.MainText, Enums.TextCategory.System, 100);
            // Confirming opens a second confirmation popup instead of acting directly.
            param.AddButtonEvent(0, OnRestartConfirm, true);
        }

        public void OnRestartConfirm()
        {
            UIPopup popup = UIManager.Instance.Create<UIPopup>();
            var param = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
            param.SetText((int)UIPopup.TEXT_POS.MainText, Enums.TextCategory.System, 623);
            param.AddButtonEvent(0, OnClickAccountCancellation, true);
        }


        [SerializeField]
        private Text FPS;

        private float fpsInterval = 0.0f;
        private int fps = 0;

        private void Update()
        {
            // Frames are counted until a second of frame time builds up. The frame that crosses
            // one second shows the count instead of adding to it, so at a steady 60 fps the label
            // shows about 59. Resetting to zero discards any time past one second.
            fpsInterval += Time.deltaTime;

            if(fpsInterval >= 1.0f)
            {
                FPS.text = "" + fps + " - GraphicsDevice " + SystemInfo.graphicsDeviceVersion;
                fps = 0;
                fpsInterval = 0;
            }
            else
            {
                fps++;
            }

            if (!isRefresh)
            {

            }
        }
    }
}
