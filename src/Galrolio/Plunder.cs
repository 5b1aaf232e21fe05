/*
 * Reacts to plunder server messages. Handlers whose message carries a result code do nothing
 * unless it is SUCCESS. On success they either build a fresh InGameScene.SceneOption and load
 * InGameScene, or fill the search panel. Taking treasure and clearing a battle both load free
 * plunder mode, while starting a battle loads search mode with the saved PvP ship data and the
 * message's NPC id. Info, ranking and arrival messages are passed without a result check to the
 * plunder panel when it is open, and some also go to CommunicationPanel.
 */
using Engine.Framework;
using static Enums.Ingame;
using Message.Module.Plunder;
using Metadata;
using Scene;
using Schema.Module;
using UI;

namespace Galrolio
{
    public class Plunder : Schema.Module.Plunder
    {
        public Plunder()
            : base()
        {

        }

        protected override void OnTakeTreasure(Notifier notifier, TakeTreasure msg)
        {
            if(msg.Result != TakeTreasure.ErrorCode.SUCCESS)
            {
                return;
            }
            // A new Option replaces the previous one so no settings from an earlier mode carry
            // over, and every field is set before LoadScene is called.
            InGameScene.SceneOption = new InGameScene.Option();
            InGameScene.SceneOption.PlunderFree = new InGameScene.Option.PlunderFreeOption();
            InGameScene.SceneOption.Mode = GameMode.PlunderFree;
            // Only this path sets EffectStart; the PlunderClear path builds the same free-mode
            // option without it.
            InGameScene.SceneOption.PlunderFree.EffectStart = true;
            InGameScene.SceneOption.IniterType = typeof(InGameScene.PlunderFreeInietr);
            SceneManager.Instance.LoadScene<InGameScene>();
        }

        /// <summary>
        /// Plunder/search
        /// 약탈 UI에서 되는 검색
        /// NPC와 플레이어 2종류 검색됨
        /// </summary>
        protected override void OnSearch(Notifier notifier, Search msg)
        {
            // Currency is applied before the result check, so even a failed search updates the
            // user's currency whenever the server sends one.
            if (msg.Currency != null)
            {
                UserDataManager.Instance.SetCurrency(msg.Currency);
            }

            if (msg.Result != Search.ErrorCode.SUCCESS)
            {
                return;
            }

            var panel = UIManager.Instance.Show<PlunderSearchPanel>();
            panel.SetCenterText(476);
            // Player ships from Infos are added first, then each NPC id is looked up as PlunderNpc
            // metadata and added after them.
            foreach (var user in msg.Infos)
            {
                panel.AddShip(user);
            }
            foreach (var npcId in msg.NPCs)
            {
                var metaData = TableDataManager.GetMetadata<PlunderNpc>(npcId);
                panel.AddShip(metaData);
            }   
        }

        /// <summary>
        /// PlunderStart
        /// 약탈 전투시작할때 서버에서 오는것
        /// NPC PVP구분
        /// </summary>
        protected override void OnPlunderStart(Notifier notifier, PlunderStart msg)
        {
            if (msg.Result != PlunderStart.ErrorCode.SUCCESS)
            {
                return;
            }
            InGameScene.SceneOption = new InGameScene.Option();
            InGameScene.SceneOption.PlunderSearch = new InGameScene.Option.PlunderSearchOption();
            // The enemy preset comes from GlobalSave rather than from the message; the message
            // supplies only the NPC id.
            InGameScene.SceneOption.PlunderSearch.plunderEnemyPreset = GlobalSave.Instance.pvpShipData;
            InGameScene.SceneOption.PlunderSearch.npcId = msg.NPC;
            InGameScene.SceneOption.Mode = GameMode.PlunderSearch;
            InGameScene.SceneOption.IniterType = typeof(InGameScene.PlunderSearchIniter);
            SceneManager.Instance.LoadScene<InGameScene>();
        }

        /// <summary>
        /// plunger/Clear
        /// 약탈전투 끝났을때
        /// </summary>
        protected override void OnPlunderClear(Notifier notifier, PlunderClear msg)
        {
            if (msg.Result != PlunderClear.ErrorCode.SUCCESS)
            {
                return;
            }
            // Same free-mode setup as OnTakeTreasure, but EffectStart is left at its default.
            InGameScene.SceneOption = new InGameScene.Option();
            InGameScene.SceneOption.PlunderFree = new InGameScene.Option.PlunderFreeOption();
            InGameScene.SceneOption.Mode = GameMode.PlunderFree;
            InGameScene.SceneOption.IniterType = typeof(InGameScene.PlunderFreeInietr);
            SceneManager.Instance.LoadScene<InGameScene>();
        }
        
        /// <summary>
        /// plunger/UnderAttcak
        /// 누군가가 침입해 오는거
        /// </summary>
        protected override void OnUnderAttack(Notifier notifier, UnderAttack msg)
        {
        }

        protected override void OnPersnalInfo(Notifier notifier, PersnalInfo msg)
        {
            PlunderPanel panel;
            // The plunder panel is updated only when it is already open, while CommunicationPanel
            // receives the message either way.
            if(UIManager.Instance.TryGetPanel<PlunderPanel>(out panel) == true)
            {
                panel.OnPersnalInfo(msg);
            }
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }

        protected override void OnPersnalRanking(Notifier notifier, PersnalRanking msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }

        protected override void OnGuildRanking(Notifier notifier, GuildRanking msg)
        {
			// Guild data is rebuilt from the ranking message before the message is forwarded.
			UserDataManager.Instance.GuildData.Init(msg);
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }

        protected override void OnPlunderArrive(Notifier notifier, PlunderArrive msg)
        {
            PlunderPanel panel;
            // Arrival updates only an open PlunderPanel; when none is open the message has no
            // effect.
            if (UIManager.Instance.TryGetPanel<PlunderPanel>(out panel) == true)
            {
                panel.OnArrive(msg);
            }
        }
    }
}
