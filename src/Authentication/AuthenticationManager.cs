/*
 * Defines three sign-in platforms, Device, Facebook and Google, each a subclass of
 * AuthenticationManager.Platform that overrides how it initializes, authenticates, reports a user
 * id and persists its KeepSignIn flag. Device writes its id and flag to a two-line file under
 * persistentDataPath, while Facebook and Google keep only the flag in PlayerPrefs. Authenticate
 * updates Now, and once the result is known OnAuthenticate records it; Facebook and Google also
 * set an OptionPanel toggle, and Google may send a LinkAccount message. Each Load returns a
 * default instance when stored data is missing or unreadable.
 */
using UnityEngine;
using System.Collections.Generic;
using Schema.Enums;
using Schema;
using Galrolio;
using System;
using Message.Module.Synchronize;
using UI;


namespace Authentication
{
    [Serializable]
    public class Device : AuthenticationManager.Platform
    {
        /// <summary>
        /// Persisted by SetUserId and Save; GetUserId does not read it and returns the device
        /// identifier instead.
        /// </summary>
        public string UserId = string.Empty;

        public override string GetUserId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public override void SetUserId(string value)
        {
            UserId = value;
            Save();
        }

        public override bool IsMainPlatform()
        {
            return false;
        }

        public override void Authenticate()
        {
            // Completes synchronously: the device identifier serves as the token, and
            // OnAuthenticate saves KeepSignIn as true before Now becomes SignIned.
            Token = SystemInfo.deviceUniqueIdentifier;
            OnAuthenticate(true);
            Now = State.SignIned;
        }

        public override void Save()
        {
            // File format: line one is UserId (empty when null), line two is KeepSignIn written as
            // True or False, which is exactly what Load parses.
            string path = Application.persistentDataPath + "/DevicePlatform.dat";
            System.IO.File.WriteAllLines(path, new string[] { UserId ?? string.Empty, KeepSignIn.ToString() });
        }

        public static Device Load()
        {
            try
            {
                var path = Application.persistentDataPath + "/DevicePlatform.dat";
                if (System.IO.File.Exists(path))
                {
                    string[] lines = System.IO.File.ReadAllLines(path);
                    bool keepSignIn;
                    // Any other line count or an unparsable second line yields a new Device rather
                    // than partial data; a three-line file, for example, is discarded entirely.
                    if (lines.Length != 2 || !bool.TryParse(lines[1], out keepSignIn))
                    {
                        return new Device();
                    }
                    Device data = new Device();
                    data.UserId = lines[0];
                    data.KeepSignIn = keepSignIn;
                    return data;
                }
                else
                {
                    return new Device();
                }
            }
            catch
            {
                // Read errors also fall back to a new Device, so Load never throws.
                return new Device();
            }
        }

        public override void Initialize()
        {
            Now = State.Idle;
        }

        /// <summary>
        /// The result is ignored: KeepSignIn becomes true and the file is rewritten on every call.
        /// </summary>
        public override void OnAuthenticate(bool result)
        {
            KeepSignIn = true;
            this.Save();
        }

        public override Platform.Type PlatformType()
        {
            return Platform.Type.Device;
        }
    }

    [Serializable]
    public class Facebook : AuthenticationManager.Platform
    {
        public string UserId = string.Empty;

        public Facebook()
        {
            KeepSignIn = false;
        }

        public override string GetUserId()
        {
            if (global::Facebook.Unity.FB.IsLoggedIn)
            {
                var access_token = global::Facebook.Unity.AccessToken.CurrentAccessToken;
                // The id is 'F' followed by the Facebook user id, so user id 123 gives F123; it is
                // empty while not logged in.
                return 'F' + access_token.UserId;
            }
            else
            {
                return string.Empty;
            }
        }

        public override void SetUserId(string value)
        {
            UserId = value;
            this.Save();
        }

        public override bool IsMainPlatform()
        {
            return false;
        }

        public override void Authenticate()
        {
            Now = State.Signing;

            // When already logged in, Now becomes SignIned at once and OnAuthenticate is not
            // called, so KeepSignIn and the option toggle keep their current values.
            if (global::Facebook.Unity.FB.IsLoggedIn)
            {
                Now = State.SignIned;
            }
            else
            {
                var PermissionList = new List<string>() { "public_profile", "email", "user_friends" };
                // The callback runs later; a cancellation and a still-logged-out result both set
                // SignOuted and report false.
                global::Facebook.Unity.FB.LogInWithReadPermissions(PermissionList, (global::Facebook.Unity.ILoginResult result) =>
                    {
                        if (result.Cancelled)
                        {
                            this.Now = State.SignOuted;
                            this.OnAuthenticate(false);
                            Util.Debug.Log("User cancelled login");
                        }
                        else
                        {
                            if (global::Facebook.Unity.FB.IsLoggedIn)
                            {
                                var access_token = global::Facebook.Unity.AccessToken.CurrentAccessToken;
                                Token = access_token.TokenString;
                                Util.Debug.Log(access_token.UserId);

                                foreach (string perm in access_token.Permissions)
                                {
                                    Util.Debug.Log(perm);
                                }

                                this.Now = State.SignIned;
                                this.OnAuthenticate(true);
                            }
                            else
                            {
                                this.Now = State.SignOuted;
                                this.OnAuthenticate(false);
                                // Only this branch writes the flag to PlayerPrefs; on success or
                                // cancel, OnAuthenticate changes KeepSignIn in memory only.
                                this.Save();
                                Util.Debug.Log("User cancelled login");
                            }
                        }
                    });
            }
        }

        public override void Save()
        {
            if (KeepSignIn)
                PlayerPrefs.SetString("FacebookAuth", bool.TrueString);
            else
                PlayerPrefs.SetString("FacebookAuth", bool.FalseString);

        }

        public static Facebook Load()
        {
            Facebook facebook = new Facebook();
            var text = PlayerPrefs.GetString("FacebookAuth");
            // A missing key (GetString returns an empty string) or unparsable text leaves
            // KeepSignIn false, the same as the constructor default.
            if (string.IsNullOrEmpty(text))
            {
                facebook.KeepSignIn = false;
            }
            else
            {
                if (!bool.TryParse(text, out facebook.KeepSignIn))
                {
                    facebook.KeepSignIn = false;
                }
            }

            return facebook;
        }

        public override void Initialize()
        {
            // Tokening marks SDK initialization in progress; the Init callback changes it to Idle
            // on success or Unknown on failure.
            Now = State.Tokening;

            if (!global::Facebook.Unity.FB.IsInitialized)
            {
                global::Facebook.Unity.FB.Init(() =>
                {
                    if (global::Facebook.Unity.FB.IsInitialized)
                    {
                        global::Facebook.Unity.FB.ActivateApp();
                        this.Now = State.Idle;
                    }
                    else
                    {
                        Util.Debug.Log("Failed to Initialize the Facebook SDK");
                        this.Now = State.Unknown;
                    }

                }, (bool isGameShown) =>
                {
                    if (!isGameShown)
                    {
                        // Pause the game - we want to stop the game running in the background.
                        Time.timeScale = 0;
                    }
                    else
                    {
                        // Resume the game - we're getting focus again.
                        Time.timeScale = 1;
                    }
                });
            }
            else
            {
                global::Facebook.Unity.FB.ActivateApp();
                Now = State.Idle;
            }
        }

        public override void SignOut()
        {
            global::Facebook.Unity.FB.LogOut();
            Now = State.SignOuted;
            // Clearing and saving the flag makes the next Load return KeepSignIn false.
            KeepSignIn = false;
            Save();
        }

        public override void OnAuthenticate(bool result)
        {
            // KeepSignIn mirrors the latest result, and the toggle changes only when the
            // OptionPanel currently exists.
            KeepSignIn = result;

            OptionPanel optionPanel;
            if (UIManager.Instance.TryGetPanel<OptionPanel>(out optionPanel))
            {
                optionPanel.AuthFacebook.isOn = result;
            }
        }

        public override Platform.Type PlatformType()
        {
            return Platform.Type.Facebook;
        }
    }

    [Serializable]
    public class Google : AuthenticationManager.Platform
    {
        private UnityEngine.AndroidJavaObject m_Plugin;

        public Google()
        {
            // Google defaults to KeepSignIn true, and Load keeps true when the stored value is
            // missing or unparsable, unlike Facebook.
            KeepSignIn = true;
        }

        public override bool Linking()
        {
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override string GetUserId()
        {
            if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
            {
                return string.Empty;
            }
            else
            {
                var player = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player;
                return player.playerId;
            }
        }

        /// <summary>
        /// Reports Signing while a connect is pending; otherwise the state comes from the live
        /// connection rather than Now, so a connected session reads as SignIned even when Now is
        /// SignOuted.
        /// </summary>
        public override AuthenticationManager.Platform.State GetState()
        {
            if (Now == State.Signing)
            {
                return Now;
            }
            if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
            {
                return State.SignIned;
            }
            return State.SignOuted;
        }

        public override bool IsMainPlatform()
        {
            return true;
        }

        public override void Authenticate()
        {
            Now = State.Signing;
            Token = string.Empty;
            // The outcome arrives through the static ActionConnectionResultReceived handler that
            // Initialize subscribes.
            SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
        }

        public override void Save()
        {
            if (KeepSignIn)
            {
                Debug.Log("[Auth] Google+ " + bool.TrueString);
                PlayerPrefs.SetString("Google+", bool.TrueString);
            }
            else
            {
                Debug.Log("[Auth] Google+ " + bool.FalseString);
                PlayerPrefs.SetString("Google+", bool.FalseString);
            }
        }

        public static Google Load()
        {
            Google google = new Google();
            var text = PlayerPrefs.GetString("Google+");
            if (string.IsNullOrEmpty(text))
            {
                Debug.Log("[Auth] Google+ Parse Fail");
                google.KeepSignIn = true;
            }
            else
            {
                Debug.Log("[Auth] Google+ Parseed " + text);
                if (!bool.TryParse(text, out google.KeepSignIn))
                {
                    Debug.Log("[Auth] Google+ Try Parse Fail " + text);
                    google.KeepSignIn = true;
                }
                else
                {
                    Debug.Log("[Auth] Google+ Try Parse Success " + google.KeepSignIn);
                }
            }

            return google;
        }

        /// <summary>
        /// On success loads leaderboards and achievements, then forwards the result to
        /// AuthenticationManager.MainPlatform instead of to a particular Google instance.
        /// </summary>
        static void ActionConnectionResultReceived(GooglePlayConnectionResult obj)
        {
            if (obj.IsSuccess)
            {
                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadAchievements();
            }

            AuthenticationManager.MainPlatform.OnAuthenticate(obj.IsSuccess);
        }

        /// <summary>
        /// Each call adds another subscription of the same static handler, so one connection result
        /// is handled once per Initialize call.
        /// </summary>
        public override void Initialize()
        {
            GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        }

        /// <summary>
        /// Leaves Now and KeepSignIn unchanged; GetState still reports SignOuted once the
        /// connection drops.
        /// </summary>
        public override void SignOut()
        {
            SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Disconnect();
            SA.Common.Pattern.Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount();
        }

        public override void OnAuthenticate(bool result)
        {
            Debug.Log("[Auth] OnAuthentication " + result);

            if (result)
                Now = State.SignIned;
            else
            {
                // A failed connection clears and saves KeepSignIn, so the next Load returns false.
                Now = State.SignOuted;

                KeepSignIn = false;
                this.Save();
            }            

            OptionPanel optionPanel;
            if (UIManager.Instance != null && UIManager.Instance.TryGetPanel<OptionPanel>(out optionPanel))
            {
                OptionPanel.isRefresh = false;
                optionPanel.AuthMainPlatform.isOn = result;
                OptionPanel.isRefresh = true;
            }

            // After a successful Google sign-in in a session logged in through Device, sends a
            // LinkAccount message carrying the Google player id and platform type.
            if (result && AuthenticationManager.Instance != null && AuthenticationManager.Instance.LoginPlatform == Platform.Type.Device)
            {
                Network.Write(new LinkAccount()
                {
                    Id = GetUserId(),
                    Platform = PlatformType()
                }, true);
            }
        }

        public override Platform.Type PlatformType()
        {
            return Platform.Type.Google;
        }
    }
}
