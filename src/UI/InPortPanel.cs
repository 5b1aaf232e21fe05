using UnityEngine;
using System;
using Data;
using Enums;

using Metadata;
using Scene;
using Category = Enums.TextCategory;

using UnityEngine.Advertisements;

namespace UI
{
	[UIManager.UIAtt ("InPortPanel")]
	public class InPortPanel : UI
	{
		[SerializeField]
		private GameObject trainigButton;
		[SerializeField]
		private GameObject colosseumButton;
		[SerializeField]
		private GameObject plunderButton;
		[SerializeField]
		private GameObject hgihkurdButton;
		[SerializeField]
		private GameObject guildButton;
		[SerializeField]
		private GameObject hireButton;
		[SerializeField]
		private GameObject shopButton;
		[SerializeField]
		private GameObject googleButton;


		[SerializeField]
		private GameObject communicationLock;

		[SerializeField]
		private UIImageText piratesNumText;
		[SerializeField]
		private UIImageText piratesStorageSizeText;

		[SerializeField]
		private GameObject cheatButtonParent;
		[SerializeField]
		private GameObject FirstPurchaseBtn;
		[SerializeField]
		private UnityEngine.UI.Text FirstPurchaseTime;

		[SerializeField]
		private GameObject Post_new;

		[SerializeField]
		private UIImageText ItemsNumText;
		[SerializeField]
		private UIImageText ItemsStorageSizeText;

		[SerializeField]
		private GameObject chattingNewMark;
		[SerializeField]
		private GameObject chattingButton;

		[SerializeField]
		public int SetCash = 1000000;
		public int SetHonor = 100;

		[SerializeField]
		private GameObject NaverSdk;

		[SerializeField]
		private GameObject Notice;

		[SerializeField]
		private GameObject google_Group;

		[SerializeField]
		private GameObject Achievement_New;

		[SerializeField]
		private GameObject planetArcadeButton;

		public override bool IsStackable ()
		{
			return true;
		}

		public override void OnClickEscape ()
		{
			UIManager.Instance.Show<QuitPopup> ();
		}

		void Awake ()
		{
			trainigButton.transform.parent.gameObject.SetActive (false);

			googleButton.SetActive (false);
			googleButton.SetActive (true);

			cheatButtonParent.SetActive (false);
			Notice.SetActive (true);

			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Guild) {
				guildButton.gameObject.SetActive (false);
			}

			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Hire) {
				hireButton.gameObject.SetActive (false);
				shopButton.gameObject.SetActive (false);
			}

			communicationLock.SetActive (!UserDataManager.Instance.IsGuildDataReceived);

			InPortPanelEventInit ();
		}

		void Update ()
		{
			chattingButton.SetActive ((UserDataManager.Instance.GuildData != null) && (UserDataManager.Instance.GuildData.No != 0));
			chattingNewMark.SetActive (ChattingPanel.HaveNewChatting);

			int myCount = UserDataManager.Instance.CharacterDatas.Count;

			piratesNumText.SetNum (myCount);
			piratesStorageSizeText.SetNum (UserDataManager.Instance.PirateStoageSize);

			ItemsNumText.SetNum (UserDataManager.Instance.ItemDatas.Count);
			ItemsStorageSizeText.SetNum (UserDataManager.Instance.PirateStoageSize);

			if (Post_new != null) {
				if (UserDataManager.Instance.NormalMailDatas != null) {
					bool checkMail = UserDataManager.Instance.NormalMailDatas.Count > 0;
					if (checkMail != Post_new.activeSelf)
						Post_new.SetActive (checkMail);
				}
			}

			if (GlobalSave.Instance.FirstPurchase) {
				FirstPurchaseBtn.SetActive (true);
				System.DateTime RemainingClocktime = GlobalSave.Instance.FirstPurchaseExpire.ToLocalTime ();
				System.TimeSpan mytimespan = RemainingClocktime - System.DateTime.Now;
				if (mytimespan.Days >= 1) {
					FirstPurchaseTime.text = TableDataManager.GetMetadata<Text> (new Text.Key (Category.System, 461)).GetSubstituteText (mytimespan.Days, mytimespan.Hours);
				} else {
					FirstPurchaseTime.text = TableDataManager.GetMetadata<Text> (new Text.Key (Category.System, 469)).GetSubstituteText (mytimespan.Hours, mytimespan.Minutes, mytimespan.Seconds);
					if (mytimespan.TotalSeconds < 0)
						GlobalSave.Instance.FirstPurchase = false;
				}
			} else {
				FirstPurchaseBtn.SetActive (false);
			}
		}

		public void OnBackButtonClick ()
		{
			UIManager.Instance.Show<StartSelectPanel> ();
		}


		public void OnTraningButtonClick ()
		{
			UIManager.Instance.Show<PirateTrainingPanel> ().Init ();
			UIManager.Instance.Hide<InPortPanel> ();
		}

		public void OnMapToolButtonClick ()
		{
			MapToolScene.Option option = new MapToolScene.Option ();
			MapToolScene.RunType = MapToolScene.ApllicationRunType.ClientMode;
			MapToolScene.PrevScene = SceneManager.Instance.CurrentScene.GetType ();
			SceneManager.Instance.LoadScene<MapToolScene> (option);
		}

		public void OnFirstPurcahseBtn ()
		{
			UIManager.Instance.Show<FirstCashEvent> ();
		}

		public void OnManageButtonClick ()
		{
			UIManager.Instance.Show<PiratesManage.PiratesManagePanel> ().Init (typeof(PiratesManage.PirateListState));
			UIManager.Instance.Hide<InPortPanel> ();
		}

		public void OnItemButtonClick ()
		{
			UIManager.Instance.Show<PiratesManage.PiratesManagePanel> ().Init (typeof(PiratesManage.ItemListState));
			UIManager.Instance.Hide<InPortPanel> ();
		}

		void FixedUpdate ()
		{
			if (GlobalSave.Instance.newAchievement) {
				Achievement_New.SetActive (true);
			} else {
				Achievement_New.SetActive (false);
			}
		}

		public void OnEmployButtonClick ()
		{
			PirateCoinShopPanel temp = UIManager.Instance.Show<PirateCoinShopPanel> ();
			temp.InitPirateCoinShop ((int)CardMeta.CardType.Pirate);
		}

		public void OnShopButtonClick ()
		{
			PirateCoinShopPanel temp = UIManager.Instance.Show<PirateCoinShopPanel> ();
			temp.InitNormalShop (0, 0);
		}

		public void OnClickOption ()
		{
			UIManager.Instance.Show<OptionPanel> ();
		}

		public void OnClickMail ()
		{
			UIManager.Instance.Show<Mail.MailPanel> ().Init (Mail.MailPanel.OpenType.Normal);
		}


		public void OnAchievement ()
		{
			AchievementsPanel temp = UIManager.Instance.Show<AchievementsPanel> ();
			temp.InitDaily();
		}

		public void OnReceiveGuildData ()
		{
			communicationLock.SetActive (false);
		}

		public void OnClickCommunication ()
		{
			Communication.CommunicationPanel cp = UIManager.Instance.Show<Communication.CommunicationPanel> ();
			cp.Init (Communication.CommunicationPanel.Initer.Communication, null);
		}

		public void OnClickCollectionButton ()
		{
			UIManager.Instance.Show<CollectionPanel> ().Init (Enums.CardMeta.CollectionType.Pirate);
		}

		public void OnNotice ()
		{
			UIManager.Instance.Show<PatchPanel> ();
		}

		public void OnChatting ()
		{
			UIManager.Instance.Show<ChattingPanel> ();
		}

		public void OnShipUpgradeButtonClick ()
		{
			UIManager.Instance.Show<ShipUpgradePopup> ();
			UIManager.Instance.Hide<InPortPanel> ();
		}	

		public void OnFreeAwardPanel ()
		{
			FreeAwardPanel FreeAward = UIManager.Instance.Show<FreeAwardPanel> ();
			FreeAward.Init ();
		}

		public void ToggleGoogleActive ()
		{
			google_Group.SetActive (!google_Group.activeSelf);
		}

		public void OnGoogleAchieve ()
		{
			#if UNITY_EDITOR
			#else
			if (AuthenticationManager.MainPlatform.GetState () != AuthenticationManager.Platform.State.SignIned) {
				AuthenticationManager.Instance.SignInMainPlatform (sucess => {
					if (sucess) {
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI ();
					}
				});
				return;
			}
		
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI ();
			#endif
		}

		public void OnGoogleRank ()
		{
			#if UNITY_EDITOR
			#else
			if (AuthenticationManager.MainPlatform.GetState () != AuthenticationManager.Platform.State.SignIned) {
				AuthenticationManager.Instance.SignInMainPlatform (sucess => {
					if (sucess) {
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI ();
					}
				});
				return;
			}
			
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI ();
			#endif          
		}

		public void OnCheatKey ()
		{
			UIPopup popup = UIManager.Instance.Create<UIPopup> ();
			Popup.DefualtPopupStyle temp = popup.Init (UIPopup.PopupStyle.CommonOkCancel);
			temp.SetText (0, TableDataManager.GetMetadata<Text> (new Text.Key (Category.System, 196)).GetText () + "\n");
			temp.AddButtonEvent (0, OnCheckKeyOk);
		}

		public void OnUserLevelUp ()
		{
			UIPopup popup = UIManager.Instance.Create<UIPopup> ();
			Popup.DefualtPopupStyle temp = popup.Init (UIPopup.PopupStyle.CommonOkCancel);
			temp.SetText (0, Category.System, 100);
			temp.AddButtonEvent (0, CallbackUserLvMax);
		}

		public void CallbackUserLvMax ()
		{
			Message.Module.Tool.SetUserLevelToMax request = new Message.Module.Tool.SetUserLevelToMax ();
			Galrolio.Network.Write (request);
		}

		public void OnCheckKeyOk ()
		{
			Message.Module.Tool.SetCash askCash = new Message.Module.Tool.SetCash {
				Cash = SetCash
			};	
			Galrolio.Network.Write (askCash);

			Message.Module.Tool.CreateCharacter request = new Message.Module.Tool.CreateCharacter {
				Id = 4014,
				Weapon = 0, 
				Exp = 0
			};
			Galrolio.Network.Write (request);

			Message.Module.Tool.SetHonor askMileage = new Message.Module.Tool.SetHonor {
				Honor = SetHonor
			};

			Galrolio.Network.Write (askMileage);
		}

		public void OnCheat ()
		{
			UIPopup popup = UIManager.Instance.Create<UIPopup> ();
			Popup.DefualtPopupStyle temp = popup.Init (UIPopup.PopupStyle.CommonOkCancel);
			temp.SetText (0, Category.System, 100);
			temp.AddButtonEvent (0, delegate {
				AuthenticationManager.Instance.DeleteAccount ();
			});
		}

		public void OnCheatOk ()
		{
		}

		void InPortPanelEventInit ()
		{
			if (Config.Event.PlanetArcade == 0) {
				return;
			}
		}

		public void OnClickPlanetArcadeButton ()
		{
		}

		public void OnDailyPopup ()
		{
			TodayReward temp = UIManager.Instance.Show<TodayReward> ();
			temp.InitDaily (GlobalSave.Instance.DailyId, GlobalSave.Instance.DailyDay);
		}

		public void OnEvent ()
		{
		}
	}
}
