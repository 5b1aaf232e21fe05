/*
 * Collects the settings for a new guild, namely its name, public or private setting and minimum
 * join level, shows the gold cost, and on confirmation calls the callback given to Init.
 * OnClickConfirm checks the name against the text filter and asks for confirmation in a popup;
 * Confirm then checks gold and name length before calling the callback. Init must run before
 * confirming, since the callback is only set there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galrolio;

namespace UI.Communication
{
	[UIManager.UIAtt("CreateGuildPanel")]
	public class CreateGuildPanel : MonoBehaviour
	{
		//===== Delegate & Event =====//

		public delegate void ConfirmCalback();

		//===== Inspector =====//

		[SerializeField]
		private InputField guildNameText;

		[SerializeField]
		private Util.TableText guildOpenTypeTableText;

		[SerializeField]
		private Text guildLevelText; 
		
		[SerializeField]
		private UIImageText guildCreateCostText;

		//===== Public Variable =====//

		public bool IsPublic;

       
		public string GuildName = string.Empty;
		public int UserJoinLevel = 1;

		//===== Private Variable =====//

		private ConfirmCalback confirmCalback;

		//===== unity Event =====//

		//===== Event =====//

		//===== Public Method =====//

		private void Awake()
		{
			// Limits typing to MaxGuildName characters.
			guildNameText.characterLimit = Config.StringLength.MaxGuildName;
		}

		public void Init(ConfirmCalback confirmCalback)
		{
			this.confirmCalback = confirmCalback;

			// Chooses one of two system text ids from IsPublic; OnCilckChangePublic uses the same
			// pair.
			guildOpenTypeTableText.Init(Enums.TextCategory.System, this.IsPublic ? 386 : 387);
			guildLevelText.text = this.UserJoinLevel.ToString();
			guildCreateCostText.SetNum((int)Config.Guild.CreateGold);
		}

		/// <summary>
		/// 길드 개방 형태 변경
		/// </summary>
		public void OnCilckChangePublic(int amount)
		{
			// Zero is ignored; any other amount simply flips IsPublic, whatever its sign.
			if (amount == 0) { return; }

			IsPublic = !IsPublic;

			guildOpenTypeTableText.Init(Enums.TextCategory.System, IsPublic ? 386 : 387);
		}

		/// <summary>
		/// 길드 레벨 변경
		/// </summary>
		public void OnCilkChangeLevel(int amount)
		{
			// Clamped to 1 through the number of UserLevel metadata rows. Example: at 1 with
			// amount -5 the sum is -4, and the Max step brings it back to 1.
			UserJoinLevel += amount;
			UserJoinLevel = Mathf.Max(UserJoinLevel, 1);
			UserJoinLevel = Mathf.Min(UserJoinLevel, TableDataManager.GetMetadatas<Metadata.UserLevel>().Count);

			guildLevelText.text = UserJoinLevel.ToString();
		}


        /// <summary>
        /// 길드 생성버튼 클릭
        /// </summary>
		public void OnClickConfirm()
		{
			// A name that fails the filter returns without a message; GuildName is stored only
			// once the name passes.
			if (Metadata.Akarolls.IsFiltedText(guildNameText.text) == false) { return; }

			GuildName = guildNameText.text;
			
			var confirmPopup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
			confirmPopup.SetText(0, Enums.TextCategory.System, 521);
			confirmPopup.AddButtonEvent(0, Confirm);
		}

		private void Confirm()
		{
			// The gold check runs only when the popup's first button is pressed, so it uses the
			// balance at that moment.
			if ((int)UserDataManager.Instance.GameMoney < Config.Guild.CreateGold)
			{
				UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 4);
				return;
			}
			if (guildNameText.text.Length < Config.StringLength.MinGuildName
			|| guildNameText.text.Length > Config.StringLength.MaxGuildName)
			{
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				// Fills system text 530 with the minimum and maximum name lengths.
				popup.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 530)).GetSubstituteText(Config.StringLength.MinGuildName, Config.StringLength.MaxGuildName));
				return;
			}
			confirmCalback();
		}

        /// <summary>
        /// 패널 종료버튼 클릭
        /// </summary>
		public void OnClickCloseButton()
		{
			SyncAnimation.OnCloseAnim(this.gameObject, Close);
		}

        /// <summary>
        /// 패널 종료 함수
        /// </summary>
		public void Close()
		{
			UIManager.Instance.Hide<CreateGuildPanel>();
		}
		//===== Private Method =====//

		//==================================================//
		//==   Create and Destory Methods				  ==//
		//==================================================//

		//==================================================//
		//==   Event Callback Methods					  ==//
		//==================================================//
	}
}
