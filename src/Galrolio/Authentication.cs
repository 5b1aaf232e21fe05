/*
 * Handles the server's replies in the login sequence and keeps the session identity in static
 * fields and in the manager singletons. The encryption reply installs the key and IV, picks the
 * CDN address and compares the server and client versions for the patch scene. The login reply
 * checks the result and user number, saves the sign-in for the platform and sends a handshake. The
 * handshake reply either finishes authentication for a session that is already loaded or asks for
 * user info, and the user info reply fills UserDataManager and marks the session as logged in.
 * Each failure path zeroes UserNo, clears OnLogin and the cached data, then loads the title scene.
 */
using System;
using UnityEngine;

namespace Galrolio
{
	public class Authentication : Schema.Module.Authentication 
	{
		/// <summary>
		/// Idx and GUID hold the user number and GUID from the last accepted login. Both are
		/// cleared together on the empty-GUID path and on the user-mismatch path.
		/// </summary>
		public static int Idx = 0;
		public static string GUID = string.Empty;
		/// <summary>
		/// Default CDN base address. OnEncript replaces it with the fourth entry of the server's
		/// version list when that entry yields a non-empty string.
		/// </summary>
		public static string CDN = "http://cdn.example/Client/TTP";
		protected override void OnLogin(Engine.Framework.Notifier notifier, Message.Module.Authentication.Login msg)
		{
			Debug.Log("[Login] " + msg.Result);
            Debug.Log("[Login] GUID : " + msg.GUID);
			Debug.Log("[Login] Id : " + msg.Id);
			Debug.Log("[Login] UserNo : " + msg.UserNo);
			// Withdraw is cleared first, so it ends up true only for a reply that carries the
			// withdrawal error code. That case keeps the current scene and session.
			UserDataManager.Instance.Withdraw = false;

            if (msg.Result == Message.Module.Authentication.Login.ErrorCode.ErrorCode_Withdrawal)
            {
                UserDataManager.Instance.Withdraw = true;
            }
            else if ((int)msg.Result != 0)
            {
                AuthenticationManager.Instance.UserNo = 0;
                UserDataManager.Instance.OnLogin = false;
                UserDataManager.Instance.DataClear();
                AuthenticationManager.Instance.ToTitleScene();
            }
            else
            {
                // A successful result without a GUID is treated like a failure, and the stored
                // GUID and Idx are cleared as well.
                if (string.IsNullOrEmpty(msg.GUID))
                {
                    GUID = string.Empty;
                    Idx = 0;

                    AuthenticationManager.Instance.UserNo = 0;
                    UserDataManager.Instance.OnLogin = false;
                    UserDataManager.Instance.DataClear();
                    AuthenticationManager.Instance.ToTitleScene();
                }
                else
                {
                    GUID = msg.GUID;
                    Idx = msg.UserNo;
                    AuthenticationManager.Instance.SetAuth();
                    Util.Debug.Log("-- OnLogin Device : " + msg.Id);
                    Util.Debug.Log("-- OnLogin Device : " + msg.Platform);
                    Util.Debug.Log("-- OnLogin Device : " + msg.Result);
                    // A device login stores the server id on the current device platform object,
                    // then replaces that object with a fresh Device.Load(). The logs before and
                    // after show the id on each object.
                    if (msg.Platform == Schema.Enums.Platform.Type.DEVICE)
                    {
                        Util.Debug.Log("OnLogin Device : " + msg.Id);
                        AuthenticationManager.DevicePlatform.SetUserId(msg.Id);
                        Util.Debug.Log("OnLogin Device : " + AuthenticationManager.DevicePlatform.GetUserId());
                        AuthenticationManager.DevicePlatform = global::Authentication.Device.Load();
                        Util.Debug.Log("OnLogin Device : " + AuthenticationManager.DevicePlatform.GetUserId());
                    }
                    else if (msg.Platform != Schema.Enums.Platform.Type.FACEBOOK)
                    {
                        AuthenticationManager.MainPlatform.KeepSignIn = true;
                        AuthenticationManager.MainPlatform.Save();
                    }

                    if (msg.Platform == Schema.Enums.Platform.Type.FACEBOOK)
                    {
                        AuthenticationManager.FacebookPlatform.KeepSignIn = true;
                        AuthenticationManager.FacebookPlatform.Save();
                    }

                    AuthenticationManager.Instance.LoginPlatform = msg.Platform;

                    // UserNo 0 means no user is bound yet, so the first login adopts the server's
                    // number. A later reply with a different number is rejected below. Example:
                    // the session holds 100, the reply says 200, so the session is reset and the
                    // title scene loads.
                    if (AuthenticationManager.Instance.UserNo == 0)
                    {
                        AuthenticationManager.Instance.UserNo = msg.UserNo;
                    }

                    if (AuthenticationManager.Instance.UserNo != msg.UserNo)
                    {
                        GUID = string.Empty;
                        Idx = 0;

                        AuthenticationManager.Instance.UserNo = 0;
                        UserDataManager.Instance.OnLogin = false;
                        UserDataManager.Instance.DataClear();
                        AuthenticationManager.Instance.ToTitleScene();
                    }
                    else
                    {
                        Debug.Log("[Login] Try HandShake ");
                        // The handshake carries the id list filled by Network.GetHandShakeList,
                        // and its reply arrives in OnHandShake.
                        Message.Module.Authentication.HandShake req = new Message.Module.Authentication.HandShake();
                        Network.GetHandShakeList(req.Ids);
                        Network.HandShake(req);
                    }
                }
            }

		}

		/// <summary>
		/// OnLogin becomes true only once OnUserInfo has run to its end. So a handshake in a loaded
		/// session completes authentication at once, while a fresh session first requests UserInfo.
		/// </summary>
		protected override void OnHandShake(Engine.Framework.Notifier notifier, Message.Module.Authentication.HandShake msg)
		{
			Debug.Log("[Login] OnHandShake ");
			if (UserDataManager.Instance.OnLogin)
			{
				Network.OnAuthComplete(true);
			}
			else
			{
				Message.Module.Authentication.UserInfo req = new Message.Module.Authentication.UserInfo();
				Network.Write(req);
			}
		}

		/// <summary>
		/// The key and IV must be set before the AesDecrypt and AesEncript calls below, which go
		/// through Network.
		/// </summary>
		protected override void OnEncript(Engine.Framework.Notifier notifier, Message.Module.Authentication.Encript msg)
		{
			Debug.Log("[Login] OnEncript");
			Network.SetEncript(msg.Key, msg.IV);
            // Versions[3] holds the CDN address. If that entry is empty, AesDecrypt of it is
            // tried, and a result that is still empty falls back to the default. With three or
            // fewer entries the default is used.
            if (msg.Versions.Count > 3)
            {
                CDN = msg.Versions[3];
                if(string.IsNullOrEmpty(CDN))
                {
                    CDN = Network.AesDecrypt(msg.Versions[3]);
                }
                if (string.IsNullOrEmpty(CDN))
                {
                    CDN = "http://cdn.example/Client/TTP";
                }
            }
            else
            {
                CDN = "http://cdn.example/Client/TTP";
            }

            Debug.Log("[CDN] " + CDN);
			// Until is read as DateTime ticks for the maintenance notice, and closing the notice
			// quits the application. No version check runs in this case.
			if (msg.IsBlock)
			{
				IOSMessage iosMessage = IOSMessage.Create("Notice", string.Format("Server is under maintenance until {0}", new DateTime(msg.Until)));
				iosMessage.OnComplete += delegate
				{
					Application.Quit();
				};
			}
			else
			{
                // With zero entries, the padding makes Versions[0] an encrypted "0.0.0", so the
                // decrypt below yields "0.0.0". With one or two entries, index 0 keeps the
                // server's value.
                if (msg.Versions.Count < 3)
                {
                    string versionString = Network.AesEncript("0.0.0");
                    msg.Versions.Add(versionString);
                    msg.Versions.Add(versionString);
                    msg.Versions.Add(versionString);
                }
                Config.Version.ServerVersion = msg.Versions[0];
                Config.Version.ServerVersion = Network.AesDecrypt(Config.Version.ServerVersion);

                Debug.Log("[Version] Server : " + Config.Version.ServerVersion);
				Debug.Log("[Version] Client : " + Application.version);

                // Parts that fail int.TryParse count as 0, and only the first three dot-separated
                // parts are compared.
                string[] vers = Config.Version.ServerVersion.Split(new char[] { '.' });
                if (vers != null && vers.Length >= 3)
                {

                    int cM = 0;
                    int cm = 0;
                    int cp = 0;

                    int sM = 0;
                    int sm = 0;
                    int sp = 0;

                    int.TryParse(vers[0], out sM);
                    int.TryParse(vers[1], out sm);
                    int.TryParse(vers[2], out sp);

                    vers = Application.version.Split(new char[] { '.' });
                    if (vers != null && vers.Length >= 3)
                    {
                        int.TryParse(vers[0], out cM);
                        int.TryParse(vers[1], out cm);
                        int.TryParse(vers[2], out cp);

                        // VersionPassed is 2 when the client's major or minor part is behind the
                        // server's, 3 when only the patch part is behind, and 1 otherwise: ahead,
                        // equal, or either string with fewer than three parts. Examples: client
                        // 1.2.3 against server 1.2.5 gives 3; against 1.3.0 gives 2; client 2.0.0
                        // against server 1.9.9 gives 1.
                        if (cM < sM)
                        {
                            Scene.PatchScene.VersionPassed = 2;
                            Debug.Log("[Version] Encript Passed = " + Scene.PatchScene.VersionPassed);
                        }
                        else if (cM > sM)
                        {
                            Scene.PatchScene.VersionPassed = 1;
                            Debug.Log("[Version] Encript Passed = " + Scene.PatchScene.VersionPassed);
                        }
                        else if (cm < sm)
                        {
                            Scene.PatchScene.VersionPassed = 2;
                            Debug.Log("[Version] Encript Passed = " + Scene.PatchScene.VersionPassed);
                        }
                        else if (cm > sm)
                        {
                            Scene.PatchScene.VersionPassed = 1;
                            Debug.Log("[Version] Encript Passed = " + Scene.PatchScene.VersionPassed);
                        }
                        else if (cp < sp)
                        {
                            Scene.PatchScene.VersionPassed = 3;
                            Debug.Log("[Version] Encript Passed = " + Scene.PatchScene.VersionPassed);
                        }
                        else
                        {
                            Scene.PatchScene.VersionPassed = 1;
                        }
                    }
                    else
                    {
                        Scene.PatchScene.VersionPassed = 1;
                        Debug.Log("[Version] Encript Passed = " + Scene.PatchScene.VersionPassed);
                    }
                }
                else
                {
                    Scene.PatchScene.VersionPassed = 1;
                    Debug.Log("[Version] Encript Passed = " + Scene.PatchScene.VersionPassed);
                }
			}
		}

		/// <summary>
		/// Authentication is completed and the colosseum personal info request is sent on every
		/// reply; Colosseum.OnPersnalInfo handles the answer. The rest loads user data only once
		/// per session, because OnLogin is set true at the end.
		/// </summary>
		protected override void OnUserInfo(Engine.Framework.Notifier notifier, Message.Module.Authentication.UserInfo msg)
		{
			Debug.Log("OnUserInfo");
			Network.OnAuthComplete(true);

            Message.Module.Colosseum.PersnalInfo req = new Message.Module.Colosseum.PersnalInfo();
            Network.Write(req);

            if (UserDataManager.Instance.OnLogin)
			{
				return;
			}

			// These achievement increments are sent each time a session loads while the thresholds
			// hold: level 5 or higher, and tutorial step above 20.
			if( msg.UserLevel >= 5 )
			{
				SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById("CgkIiomb1NgWEAIQCg", 1);
			}

			if (msg.TutorialStep > 20) 
			{
				SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById ("CgkIiomb1NgWEAIQCQ", 1);
			}

			if( msg.PurchaseCount == 0 )
			{
				// 구글브릿지 거절 초기화
				AdsManager.Instance.DisableGoogleMobileAds = false;
			}

			UserDataManager.Instance.UserName = msg.Name;
			UserDataManager.Instance.ItemStoageSize = msg.Inventory.Item;
			UserDataManager.Instance.PirateStoageSize = msg.Inventory.Pirate;

			UserDataManager.Instance.SetCurrency(msg.Currency);
			UserDataManager.Instance.SetUserLevel(msg.UserLevel);
			
			// The selected region is one below UserLevel, and the first at level 1.
			UserDataManager.Instance.SetCurSelecetLevel(Mathf.Max(1, msg.UserLevel - 1));
			UserDataManager.Instance.ExtensionCount = msg.ExtensionCount;
			// ExtensionRegion stays 0 when the WorldMap table has no row for the user level.
			UserDataManager.Instance.ExtensionRegion = 0;
			Metadata.WorldMap worldMapData = TableDataManager.GetMetadata<Metadata.WorldMap>(UserDataManager.Instance.UserLevel);
			if (worldMapData != null)
			{
				UserDataManager.Instance.ExtensionRegion = worldMapData.Region;
			}

			UserDataManager.Instance.TutorialStep = msg.TutorialStep;
			UserDataManager.Instance.TutorialStepCheck(msg.TutorialStep);
			// The maximum values come from the config start values, not from the message.
			UserDataManager.Instance.MaxRudder = Config.Key.StartMax;
			UserDataManager.Instance.MaxTicket = Config.Ticket.StartMax;
			UserDataManager.Instance.MaxPlunderRudder = Config.PlunderRudder.StartMax;
			UserDataManager.Instance.ListTrap = msg.Traps;
			UserDataManager.Instance.ListSpell = msg.Spells;

			foreach (Schema.Data.Character character in msg.Characters)
			{
				UserDataManager.Instance.AddCard(character);
			}

			foreach(Schema.Data.TrainingSlot trainingSlot in msg.TrainingSlots)
			{
				UserDataManager.Instance.AddTraningSlot(trainingSlot);
			}
			UserDataManager.Instance.OnRefreshTrainingSlotData();
			
			UserDataManager.Instance.ShipDeployData = null;

			// A slot of 0 or less becomes 1, but the preset match below compares against the raw
			// message slot. When no preset matches and presets exist, the first preset is deployed
			// and a SelectPreset request tells the server. Example: slot 0 with presets in slots 2
			// and 3 means slot 2 is deployed and sent.
			UserDataManager.Instance.SelectedPresetSlot = msg.SelectedPresetSlot;
			if (UserDataManager.Instance.SelectedPresetSlot <= 0)
			{
				UserDataManager.Instance.SelectedPresetSlot = 1;
			}

            foreach (Schema.Data.Preset preset in msg.Presets)
            {
                UserDataManager.Instance.SetPreset(preset.Slot, preset);
                if(msg.SelectedPresetSlot == preset.Slot)
                {
                    UserDataManager.Instance.ShipDeployData = preset;
                }
            }

			if(UserDataManager.Instance.ShipDeployData == null && msg.Presets.Count > 0)
            {
                UserDataManager.Instance.ShipDeployData = msg.Presets[0];

                Message.Module.Port.SelectPreset selectReq = new Message.Module.Port.SelectPreset();
                selectReq.SelectSlot = msg.Presets[0].Slot;
                Network.Write(selectReq, true);
                
			}
			UserDataManager.Instance.OnRefreshShipDeployData();

			foreach(Schema.Data.Decoration deco in msg.Decorations)
			{
				UserDataManager.Instance.SetDecoData(deco.Id, deco.Total);
			}

			foreach (int shipId in msg.Ships)
			{
				UserDataManager.Instance.haveShips.Add(shipId);
			}
			
			foreach (int canId in msg.Cannons)
			{
				UserDataManager.Instance.haveCannons.Add(canId);
			}
			
			foreach (int themeId in msg.Themes)
			{
				UserDataManager.Instance.haveThemes.Add(themeId);
			}

            // Mails flagged Expire whose Timestamp is earlier than the current UTC ticks are
            // dropped. Mails without the flag are always kept.
            DateTime utcdateTime = DateTime.UtcNow;
            long utctime = utcdateTime.Ticks;
            foreach (Schema.Data.Mail mail in msg.Mails)
			{
                if (mail.Expire && mail.Timestamp < utctime)
                    continue;
				UserDataManager.Instance.AddMail(mail);
			}

			// The cannon levels are written into the current match data, and Refresh recomputes
			// from them.
			UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.AccuracyLevel = msg.CannonAccuracy;
			UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.ImpactLevel = msg.CannonImpact;
			UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.PowerLevel = msg.CannonPower;
			UserDataManager.Instance.CurrentShipMatchDatas.Refresh();

			// HighKurdClear is only ever raised; a smaller server value leaves it unchanged.
			if (ClientOption.Instance.HighKurdClear < msg.HgihkrudLevel)
			{
				ClientOption.Instance.HighKurdClear = msg.HgihkrudLevel;
			}
			
			Util.Debug.Log("OnUserInfo_End");
            // Setting OnLogin here makes later handshake and user info replies take their
            // already-logged-in branches.
            UserDataManager.Instance.OnLogin = true;
			
			
			// The live-ops plugin gets the user number as its id and is initialized. Two
			// particular user numbers also get the "Developer" targeting flag.
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(AuthenticationManager.Instance.UserNo.ToString());
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.initialize();
			if (AuthenticationManager.Instance.UserNo == 822933){
				IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setTargetingData("Developer", true);
			}else if (AuthenticationManager.Instance.UserNo == 822926){
				IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setTargetingData("Developer", true);
			}

			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNotificationIconStyle("ic_small_tonton","ic_large_tonton","ff9d261c");
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
		}

		protected override void OnCreateAccount(Engine.Framework.Notifier notifier, Message.Module.Authentication.CreateAccount msg)
		{
		}

		/// <summary>
		/// Only a Success result signs out of Facebook, resets the session, clears CurrentScene and
		/// returns to the title scene. Other results leave all state unchanged.
		/// </summary>
		protected override void OnWithdraw(Engine.Framework.Notifier notifier, Message.Module.Authentication.Withdraw msg)
		{
			if (msg.Result == Schema.Enums.ErrorCode.Type.Success)
			{
				AuthenticationManager.Instance.SignOutFacebook();
				AuthenticationManager.Instance.UserNo = 0;
				UserDataManager.Instance.OnLogin = false;
				UserDataManager.Instance.Withdraw = false;
				SceneManager.Instance.CurrentScene = null;
				AuthenticationManager.Instance.ToTitleScene();
			}
		}

        /// <summary>
        /// For any reply, this resets the same session fields and returns to the title scene,
        /// without signing out of Facebook.
        /// </summary>
        protected override void OnCancelWithdraw(Engine.Framework.Notifier notifier, Message.Module.Authentication.CancelWithdraw msg)
        {
            AuthenticationManager.Instance.UserNo = 0;
            UserDataManager.Instance.OnLogin = false;
            UserDataManager.Instance.Withdraw = false;
            SceneManager.Instance.CurrentScene = null;
            AuthenticationManager.Instance.ToTitleScene();
        }
	}
}
