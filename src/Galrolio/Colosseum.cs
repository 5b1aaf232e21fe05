/*
 * Handles the server's colosseum replies. A successful search builds a new in-game scene option
 * with the opponent's deduplicated deck and loads the colosseum match. A clear reply shows the win
 * or loss panel and updates currency. The personal info reply, requested from
 * Authentication.OnUserInfo, stores score, record, rate, rank and season end, and the ranking
 * replies are forwarded to the communication panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Galrolio
{
	public class Colosseum : Schema.Module.Colosseum
	{
		/// <summary>
		/// Only a Success result builds a new option; on any other result the previous option and
		/// scene stay as they are.
		/// </summary>
		protected override void OnSearch(Engine.Framework.Notifier notifier, Message.Module.Colosseum.Search msg)
		{
			if(msg.Result != Message.Module.Colosseum.Search.ErrorCode.Success)
			{
				return;
			}

			Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
			Scene.InGameScene.SceneOption.colo = new Scene.InGameScene.Option.ColosseumOption();
			Scene.InGameScene.SceneOption.colo.colosseumDeck = new List<Schema.Data.Character>();

			Scene.InGameScene.SceneOption.colo.enemyNick = msg.Name;
			Scene.InGameScene.SceneOption.colo.isExhibition = false;

			// Characters are deduplicated by Id and the first occurrence is kept. Example: Ids 5,
			// 7, 5 give a deck of 5, 7.
			foreach (Schema.Data.Character character in msg.Characters)
			{
				bool find = false;
				
				foreach(Schema.Data.Character deckData in Scene.InGameScene.SceneOption.colo.colosseumDeck)
				{
					if(character.Id == deckData.Id)
					{
						find = true;
						break;
					}
				}
				
				if(find)
				{
					continue;
				}
				
				Scene.InGameScene.SceneOption.colo.colosseumDeck.Add(character);
			}

			// The option is complete before LoadScene is called, and the currency is updated after
			// the load has been started.
			Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.Colosseum;
			Scene.InGameScene.SceneOption.IniterType = typeof(Scene.InGameScene.ColosseumIniter);

			SceneManager.Instance.LoadScene<Scene.InGameScene>(null);
			UserDataManager.Instance.SetCurrency(msg.Currency);
		}
		
		/// <summary>
		/// On failure only an OK popup with a system text entry is shown; panels and currency stay
		/// unchanged.
		/// </summary>
		protected override void OnClear(Engine.Framework.Notifier notifier, Message.Module.Colosseum.Clear msg)
		{
			if (msg.Result != Message.Module.Colosseum.Clear.ErrorCode.Success)
			{
				UI.UIPopup confirmPanel = UIManager.Instance.Create<UI.UIPopup>( null );
				UI.Popup.DefualtPopupStyle confirmStyle = confirmPanel.Init(UI.UIPopup.PopupStyle.CommonOk);
				confirmStyle.SetText(0, Enums.TextCategory.System, 628);
			}
			else
			{	
				UIManager.Instance.Hide<UI.ControllPanel>();
				UIManager.Instance.Hide<UI.InGameDeckPanel>();
				
				// A win initializes the clear panel with Total and sends two achievement
				// increments, while a loss uses InitLose with Total.
				if (msg.Win)
				{
					var clearPanel = UIManager.Instance.Show<UI.Clear.ColoClearPanel>();
					clearPanel.Init (msg.Total);
					SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById("CgkIiomb1NgWEAIQCw", 1);
					SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.IncrementAchievementById("CgkIiomb1NgWEAIQDA", 1);
				}
				else
				{
					var clearPanel = UIManager.Instance.Show<UI.Clear.ColoClearPanel>();
					clearPanel.InitLose (msg.Total);
				}
				
				UserDataManager.Instance.SetCurrency(msg.Currency);
			}
		}

		/// <summary>
		/// ScoreInfo.Parse splits Total into score, win and lose counts, and EndSeason is read as
		/// DateTime ticks. The whole message is stored before the panels are notified.
		/// </summary>
		protected override void OnPersnalInfo(Engine.Framework.Notifier notifier, Message.Module.Colosseum.PersnalInfo msg)
		{
			int score = 0;
			ushort win = 0;
			ushort lose = 0;
			
			UserDataManager.ScoreInfo.Parse(msg.Total, out score, out win, out lose);
			UserDataManager.Instance.ColosseumScore = score;
			UserDataManager.Instance.ColosseumWin = win;
			UserDataManager.Instance.ColosseumLose = lose;
			UserDataManager.Instance.ColosseumRate = msg.Rate;
			UserDataManager.Instance.ColosseumRank = msg.Rank;
			UserDataManager.Instance.ColosseumPersnalInfo = msg;
			UserDataManager.Instance.ColosseumFinishTime = new DateTime(msg.EndSeason);
			
			UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);

			UI.ColosseumInfoPanel.ReciveMessege ();
		}
		
		protected override void OnPersnalRanking(Engine.Framework.Notifier notifier, Message.Module.Colosseum.PersnalRanking msg)
		{
			UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
		}
		
		protected override void OnGuildRanking(Engine.Framework.Notifier notifier, Message.Module.Colosseum.GuildRanking msg)
		{
			// Guild data is updated before the communication panel receives the message.
			UserDataManager.Instance.GuildData.Init(msg);
			UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
		}
		
		protected override void OnPreset(Engine.Framework.Notifier notifier, Message.Module.Colosseum.Preset msg)
		{
		}
	}
}
