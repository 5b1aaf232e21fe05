/*
 * Drives sign-in across three Platform slots held in static fields, which every method
 * dereferences without null checks, so they must be set before Initialize, GetUserId or SetAuth
 * run. Initialize starts a coroutine that waits for the Facebook SDK. It then tries the main
 * platform and Facebook when their KeepSignIn is set, polling each one's State every 0.3 seconds
 * until SignIned or SignOuted. Finally it calls DevicePlatform.Authenticate and raises
 * PlatformInitialize. SetAuth builds a Login message from the first signed-in platform (Facebook,
 * then main, then device) for the network layer, while OnLogin and ToTitleScene reset shared
 * singletons and reload the authentication scene when the user number changes.
 */
using Scene;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UI;
using UI.Communication;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AuthenticationManager : MonoBehaviour
{
    /// <summary>
    /// Taken from the scene passed to Initialize; it keeps its previous value when Initialize gets
    /// null.
    /// </summary>
    private Text progress;

    public static string Error = string.Empty;

    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one every caller reaches.
    /// </summary>
    public static AuthenticationManager Instance { get; private set; }
    /// <summary>
    /// False from Awake and ToTitleScene; only the end of the initialize coroutine sets it true.
    /// </summary>
    public bool PlatformInitialize { get; private set; }

    private AuthenticationScene authenticationScene;
    private bool stoveInit;

    /// <summary>
    /// Zero means no user is logged in; OnLogin stores the first nonzero number and ToTitleScene
    /// resets it to zero.
    /// </summary>
    public int UserNo;
    public bool IsPushOn = true;

    public string NotificationProvider { get; private set; }
    public string NotificationRegistrationId { get; private set; }
    public bool IsNotificationEnabled { get; set; }

    /// <summary>
    /// Stack traces already passed to AddExceptions; entries are never removed.
    /// </summary>
    private HashSet<string> exceptions = new HashSet<string>();

    [Serializable]
    public abstract class Platform
    {   
        /// <summary>
        /// The wait loops treat SignIned and SignOuted as finished, Idle as ready after Initialize,
        /// and Unknown as a failed Initialize.
        /// </summary>
        public enum State
        {
            Unknown,
            Idle,
            Signing,
            Tokening,
            SignIned,
            SignOuted
        }

        /// <summary>
        /// When true, the initialize coroutine attempts an automatic sign-in for this platform.
        /// </summary>
        public bool KeepSignIn = true;
        /// <summary>
        /// Returned by GetToken and sent with Login and LinkAccount messages; the base class leaves
        /// it empty.
        /// </summary>
        protected string Token = string.Empty;
        public State Now { get; set; }

        protected Platform()
        {
        }

        public virtual void Initialize()
        {
        }
        public virtual void Authenticate()
        {
        }
        public virtual void SignOut()
        {
        }
        public virtual string GetUserId()
        {
            return string.Empty;
        }
        public virtual void SetUserId(string value)
        {
        }
        /// <summary>
        /// The coroutines loop until this reports SignIned or SignOuted, so after Authenticate a
        /// subclass has to move Now to one of them or the wait never ends.
        /// </summary>
        public virtual State GetState()
        {
            return Now;
        }
        public virtual void OnAuthenticate(bool result)
        {
        }
        public string GetToken()
        {
            return Token;
        }
        public virtual bool IsMainPlatform()
        {
            return false;
        }
        public virtual void Save()
        {
        }
        /// <summary>
        /// SetAuth copies this into the Login message; the base reports Device.
        /// </summary>
        public virtual Schema.Enums.Platform.Type PlatformType()
        {
            return Schema.Enums.Platform.Type.Device;
        }
        public virtual bool Linking()
        {
            return false;
        }
    }

    public static Platform MainPlatform;
    public static Platform FacebookPlatform;
    public static Platform DevicePlatform;
    public static Platform StovePlatform;

    public Schema.Enums.Platform.Type LoginPlatform { get; internal set; }

	/// <summary>
	/// Runs before Start and before any Initialize call, resetting the ready flag for a fresh load.
	/// </summary>
	void Awake()
    {
        Instance = this;
        PlatformInitialize = false;
    }
    
    /// <summary>
    /// The scene argument is optional; sign-in proceeds the same without it.
    /// </summary>
    public void Initialize(AuthenticationScene authenticationScene = null)
    {
        if (authenticationScene != null)
        {
            progress = authenticationScene.Progress;
            this.authenticationScene = authenticationScene;
        }

        StartCoroutine (initialize ());
    }
    /// <summary>
    /// Reads the stored push setting: an empty value leaves it true, and a value bool.TryParse
    /// rejects (which sets the out value to false) is put back to true, so only a stored "False"
    /// turns push off.
    /// </summary>
    void Start()
    {
        IsPushOn = true;
        var settingPushOn = PlayerPrefs.GetString("GooglePush");
        if(string.IsNullOrEmpty(settingPushOn) == false)
        {
            if(!bool.TryParse(settingPushOn, out IsPushOn))
            {
                IsPushOn = true;
            }
        }
        
        // Hands the resolved push setting to the push service plugin on every start.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.enableService(IsPushOn);
    }
    /// <summary>
    /// Only the resume case (pauseStatus false) does anything, telling the push plugin the app is
    /// active again.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }
        else
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();
        }
    }

    /// <summary>
    /// Picks the user id by priority: main platform if signed in, else Facebook if signed in, else
    /// the device id whatever its state.
    /// </summary>
    public string GetUserId()
    {
        if (MainPlatform.GetState() == Platform.State.SignIned)
        {
            return MainPlatform.GetUserId();
        }
        else if (FacebookPlatform.GetState() == Platform.State.SignIned)
        {
            return FacebookPlatform.GetUserId();
        }
        else
        {
            return DevicePlatform.GetUserId();
        }
    }

    /// <summary>
    /// Returns true only the first time a given stack trace is seen, so a caller can act on each
    /// distinct exception once; a repeat returns false and changes nothing.
    /// </summary>
    internal bool AddExceptions(string stackTrace)
    {
        if (exceptions.Contains(stackTrace)) return false;

        exceptions.Add(stackTrace);
        return true;
    }

    public void SetNotificationsEnabled(bool enable)
    {
    }

    // from Network
    public void OnResponseFriendList(Message.Module.Social.FriendList msg)
    {
        // The message goes to the communication panel before anything else reads it.
        CommunicationPanel.OnReceiveServerMessege(msg);

        foreach(var info in msg.Infos)
        {
        }
    }

    /// <summary>
    /// 소셜서버 친구 조회 
    /// </summary>
    public bool RequestFriendList()
    {
        // Returns false without sending anything when the Instagram session is not logged in; true
        // only means the follows request was issued.
        if(Instagram.InstagramAPI.Instance.IsLoggedIn == false)
        {
            return false;
        }

        Instagram.InstagramAPI.Instance.GetUserFollows();
        return true;
    }

    /// <summary>
    /// Reports a purchase to Facebook in KRW, parsing price with the current culture, so "1100"
    /// logs 1100.
    /// </summary>
    public void InAppFaceBookTracking(string _itemKey, string price)
    {
        try
        {
            Debug.Log("InAppFaceBookTracking");
            Dictionary<string, object> sendparam = new Dictionary<string, object>();
            sendparam["PurchasedItem"] = _itemKey;
            sendparam["Price"] = price;
            Facebook.Unity.FB.LogPurchase(float.Parse(price), "KRW", sendparam);
        }
        catch (System.Exception ex)
        {
            Debug.Log("InAppFaceBookTracking Exception : " + ex.ToString());
            // When the price fails to parse, a zero-value purchase is still logged, without the
            // item parameters.
            Facebook.Unity.FB.LogPurchase(0, "KRW");
        }
    }

    /// <summary>
    /// Handles deferred app-link data: the raw result is JSON whose "extras" value is itself a JSON
    /// string, parsed a second time to reach the native app-link URL, which is forwarded as the
    /// referral URL.
    /// </summary>
    void DeepLinkCallback(Facebook.Unity.IResult result)
    {
        Debug.Log("DeepLinkCallback call ");
        if (result != null && !string.IsNullOrEmpty(result.RawResult))
        {
            try
            {
                var resultDictionary = MiniJson.Deserialize(result.RawResult) as Dictionary<string, object>;
                string extras = (string)resultDictionary["extras"];

                var facebookDictionary = (Dictionary<string, object>)MiniJson.Deserialize(extras) as Dictionary<string, object>;
                var InviteeUrl = (string)facebookDictionary["com.facebook.platform.APPLINK_NATIVE_URL"];

                IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setReferralUrlForFacebook(InviteeUrl);
            }
            catch (System.Exception ex)
            {
                Debug.Log("Error: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Runs the startup sign-in order: Facebook SDK, main platform, Facebook platform, device. Each
    /// step finishes before the next begins, and PlatformInitialize goes true at the very end.
    /// </summary>
    IEnumerator initialize()
    {
        Util.Debug.Log("AuthenticationManager - Init");

        // The Init callback sets this whether or not the SDK came up, so the wait below ends even
        // on a failed init.
        bool fbInit = false;

        if (!Facebook.Unity.FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(() =>
               {
                   fbInit = true;

                   if (Facebook.Unity.FB.IsInitialized)
                   {
                        // Signal an app activation App Event
                        Facebook.Unity.FB.ActivateApp();

                        Facebook.Unity.FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
                   }
                   else
                   {
                        Debug.Log("Failed to Initialize the Facebook SDK");
                   }

               }, (isShown) =>
               {
               });
        }
        else
        {
            Facebook.Unity.FB.ActivateApp();
            fbInit = true;
        }

        // Polls every 0.3 seconds rather than blocking, letting the frame loop continue while the
        // SDK initializes.
        while (!fbInit)
        {
            yield return new WaitForSeconds(0.3f);
        }

        Debug.Log("[Auth] KeepSignIn : " + MainPlatform.KeepSignIn);
        // Skipped when the main platform is already signed in, so a repeat Initialize does not
        // authenticate it twice.
        if (MainPlatform.KeepSignIn && MainPlatform.GetState() != Platform.State.SignIned)
        {
            MainPlatform.Authenticate();

            while (true)
            {
                if (MainPlatform.GetState() == Platform.State.SignIned)
                {
                    break;
                }
                else if (MainPlatform.GetState() == Platform.State.SignOuted)
                {
                    break;
                }

                yield return new WaitForSeconds(0.3f);
            }
        }

        // Facebook is attempted regardless of how the main platform attempt ended.
        if (FacebookPlatform.KeepSignIn)
        {
            FacebookPlatform.Authenticate();

            while (true)
            {
                if (FacebookPlatform.GetState() == Platform.State.SignIned)
                {
                    break;
                }
                else if (FacebookPlatform.GetState() == Platform.State.SignOuted)
                {
                    break;
                }

                yield return new WaitForSeconds(0.3f);
            }
        }

        // The device platform is authenticated every time and not waited on.
        DevicePlatform.Authenticate();

        NotificationProvider = string.Empty;
        NotificationRegistrationId = string.Empty;

        Util.Debug.Log("AuthenticationManager - NotiInit");
        PlatformInitialize = true;
    }

    /// <summary>
    /// A zero user number is ignored, the first nonzero one is stored, and a repeat of the same
    /// number does nothing. A different number sends the app to the title scene, e.g. UserNo 5 then
    /// OnLogin(7) leaves UserNo at 0, not 7.
    /// </summary>
    public void OnLogin(int userNo)
    {
        if (userNo == 0) return;

        if (UserNo == 0)
            UserNo = userNo;

        else
        {
            if (UserNo == userNo) return;

            ToTitleScene();
        }
    }

    /// <summary>
    /// Drops the session: it clears the ready flag, user number, user data, network identity, UI,
    /// network, IAP and scene state, then reloads the authentication scene. PlatformInitialize
    /// stays false until Initialize runs again.
    /// </summary>
    public void ToTitleScene()
    {
        PlatformInitialize = false;
        Instance.UserNo = 0;

        UserDataManager.Instance.OnLogin = false;
        UserDataManager.Instance.DataClear();

        Galrolio.Authentication.GUID = string.Empty;
        Galrolio.Authentication.Idx = 0;

        UIManager.Instance.ClearOnNextFrame();
        NetworkManager.Instance.Reset();

        IAPManager.Instance.Clear();
        SceneManager.Instance.Clear();

        // Loaded by name, so a scene called "AuthenticationScene" has to be in the build settings.
        UnityEngine.SceneManagement.SceneManager.LoadScene("AuthenticationScene");
    }

    /// <summary>
    /// Sends the delete request, then empties the device platform's stored user id and saves it.
    /// </summary>
    internal void DeleteAccount()
    {
        var message = new Message.Module.Tool.DeleteAccount();
        Galrolio.Network.Write(message, true);
        DevicePlatform.SetUserId(string.Empty);
        DevicePlatform.Save();
    }

    /// <summary>
    /// Authenticates the main platform and polls every 0.3 seconds; the optional callback gets true
    /// only when the state ends at SignIned.
    /// </summary>
    private IEnumerator signInMainPlatform(CallbackSignIn callback)
    {
        MainPlatform.Authenticate ();

        Debug.Log("[Auth] Wait Auth");
        while(true)
        {
            if (MainPlatform.GetState () == Platform.State.SignOuted ||
                MainPlatform.GetState () == Platform.State.SignIned)
                break;

            yield return new WaitForSeconds (0.3f);
        }
        Debug.Log("[Auth] Wait Auth End " + MainPlatform.GetState());

        if (MainPlatform.GetState () == Platform.State.SignIned)
        {
            if (callback != null)
                callback (true);
        }
        else
        {
            if (callback != null)
                callback (false);
        }
    }
    /// <summary>
    /// Initializes Facebook and waits for Idle, stopping silently on Unknown. It then authenticates
    /// and waits for SignIned, stopping silently on SignOuted. On success it sends a LinkAccount
    /// message with the Facebook id and token and Idx 0.
    /// </summary>
    private IEnumerator signInFacebookPlatform()
    {
        FacebookPlatform.Initialize ();

        while (true)
        {
            if (FacebookPlatform.GetState () == Platform.State.Idle)
                break;
            else if (FacebookPlatform.GetState () == Platform.State.Unknown)
                yield break;

            yield return new WaitForSeconds (0.3f);
        }

        FacebookPlatform.Authenticate ();

        while (true)
        {
            if (FacebookPlatform.GetState () == Platform.State.SignIned)
                break;
            else if (FacebookPlatform.GetState () == Platform.State.SignOuted)
                yield break;

            yield return new WaitForSeconds (0.3f);
        }

        if (FacebookPlatform.GetState () == Platform.State.SignIned) 
        {
            var message = new Message.Module.Synchronize.LinkAccount ();
            message.Platform = Schema.Enums.Platform.Type.Facebook;
            message.Id = FacebookPlatform.GetUserId ();
            message.Token = FacebookPlatform.GetToken ();
            message.Idx = 0;

            Galrolio.Network.Write (message, true);
        } 
        else 
        {
            FacebookPlatform.SignOut ();
        }
    }

    /// <summary>
    /// Also records the "FacebookPlatformValidate" flag that SetAuth requires before it will log in
    /// with Facebook.
    /// </summary>
    public void SaveFacebookPlatform()
    {
        FacebookPlatform.Save ();
        PlayerPrefs.SetString ("FacebookPlatformValidate", bool.TrueString);
    }
    public void SaveMainPlatform()
    {
        MainPlatform.Save();
    }

    /// <summary>
    /// Chooses the login identity. A signed-in Facebook session without the validate flag is signed
    /// out, and "ReloginFacebook" is recorded before falling through. Otherwise Facebook wins, then
    /// the main platform, then the device. Each path sends the Login message with Result preset to
    /// InvalidAccount and the current GUID and Idx.
    /// </summary>
    internal void SetAuth()
    {
        var message = new Message.Module.Authentication.Login ();

        message.GUID = Galrolio.Authentication.GUID;
        message.UserNo = Galrolio.Authentication.Idx;

        if(FacebookPlatform.GetState () == Platform.State.SignIned)
        {
            var validate = PlayerPrefs.GetString ("FacebookPlatformValidate");

            if (string.IsNullOrEmpty (validate))
            {
                PlayerPrefs.SetString ("ReloginFacebook", bool.TrueString);
                FacebookPlatform.SignOut ();
            }
            else
            {
                message.Id = FacebookPlatform.GetUserId();
                message.Platform = FacebookPlatform.PlatformType();
                message.Token = FacebookPlatform.GetToken();
                Util.Debug.Log("TTP FacebookPlatform Id = " + message.Id);
                message.Result = Message.Module.Authentication.Login.ErrorCode.InvalidAccount;
                Galrolio.Network.SetAuth(message);
                return;
            }

        }
        if (MainPlatform.GetState() == Platform.State.SignIned)
        {
            message.Id = MainPlatform.GetUserId();
            message.Platform = MainPlatform.PlatformType();
            message.Token = MainPlatform.GetToken();
            Util.Debug.Log("TTP MainPlatform Id = " + message.Id);
            message.Result = Message.Module.Authentication.Login.ErrorCode.InvalidAccount;
            Galrolio.Network.SetAuth(message);
            return;
        }
        else
        {
            // The device platform is authenticated here and its id and token are read right after,
            // with no wait.
            DevicePlatform.Authenticate();
        }


        message.Id = DevicePlatform.GetUserId();
        message.Token = DevicePlatform.GetToken();
        message.Platform = DevicePlatform.PlatformType();

        Util.Debug.Log("TTP Device Id = " + message.Id);
        message.Result = Message.Module.Authentication.Login.ErrorCode.InvalidAccount;
        Galrolio.Network.SetAuth(message);
    }

    /// <summary>
    /// Ignored while a sign-in is in progress or already done, and in that case the callback is
    /// never invoked.
    /// </summary>
    public void SignInMainPlatform(CallbackSignIn callback)
    {
        Platform.State state = MainPlatform.GetState();

        Debug.Log("[Auth] SignIn MainPlatform : " + state);

        if(state == Platform.State.Signing || state == Platform.State.Tokening || state == Platform.State.SignIned)
        {
            return;
        }

        StartCoroutine (signInMainPlatform (callback));
    }
    /// <summary>
    /// Same guard as the main platform: Signing, Tokening or SignIned states skip starting another
    /// coroutine.
    /// </summary>
    public void SignInFacebookPlatform()
    {
        Platform.State state = FacebookPlatform.GetState();
        if(state == Platform.State.Signing || state == Platform.State.Tokening || state == Platform.State.SignIned)
        {
            return;
        }

        StartCoroutine (signInFacebookPlatform());
    }

    public void SignOutMainPlatform()
    {
        MainPlatform.SignOut();
    }
    public void SignOutFacebook()
    {
        FacebookPlatform.SignOut();
    }

    /// <summary>
    /// Receives true when the main platform ended signed in, false when it ended signed out.
    /// </summary>
    public delegate void CallbackSignIn(bool ret);

    private void NextPlatform()
    {
    }
}
