/*
 * Each handler here takes one server reply for a play action, checks its Result code, and either
 * shows a common OK popup or applies the server's values to the local singletons. Start handlers
 * replace the static Scene.InGameScene.SceneOption with a fresh Option, fill in one mode-specific
 * sub-option and an initializer type, then call LoadScene. Clear handlers add rewards, work out
 * gains by comparing server values with local ones before overwriting them, and fill a ClearPanel.
 * Some state passes between handlers: GlobalSave.pvpShipData is set by the revenge start and read
 * by the world PvP start, and the local ExtensionRegion and ExtensionCount are read by the
 * extension start and advanced by the extension clear.
 */
using System.Collections.Generic;
using Engine.Framework;
using Schema;
using Schema.Data;
using UI;
using Message.Module.Play;

namespace Galrolio
{
    /// <summary>
    /// Overrides of the base module's per-message hooks; the handlers keep no instance state and
    /// share data only through UserDataManager, GlobalSave, ClientOption and the static scene
    /// option.
    /// </summary>
    public class Play : Schema.Module.Play
    {
        public Play() { }

        protected override void OnDeleteCharacter(Notifier notifier, DeleteCharacter msg)
        {
            // Only CanNotDeleteState keeps the character; every other result, including any other
            // error code, removes the character with msg.UID from the local data.
            if (msg.Result == DeleteCharacter.ErrorCode.CanNotDeleteState)
                return;

            UserDataManager.Instance.RemoveCharacter(msg.UID, true);
        }
        protected override void OnWorldPvPActive(Notifier notifier, WorldPvPActive msg)
        {
        }
        static UIPopup.EventDelegate joinEvent;
        static UIPopup.EventDelegate joinLeaveEvent;
        static UIPopup.EventDelegate leaveEvent;
        static UIPopup.EventDelegate confirmEvent;
        protected override void OnCoinModeStart(Notifier notifier, CoinModeStart msg)
        {
            // Only ResourceException is shown to the player; other failure codes return silently,
            // leaving the scene option, exp and currency unchanged.
            if (msg.Result != CoinModeStart.ErrorCode.Success)
            {
                if (msg.Result == CoinModeStart.ErrorCode.ResourceException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 319);
                }
                return;
            }

            // A new Option replaces any earlier SceneOption, so settings left from another mode
            // such as PVP or arena don't carry into this battle; the enemy is the RegionEnemy
            // table row keyed by msg.Id.
            var meta = TableDataManager.GetMetadata<Metadata.RegionEnemy>(msg.Id);
            Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
            Scene.InGameScene.SceneOption.RegionBattleNormal = new Scene.InGameScene.Option.RegionBattleOption();
            Scene.InGameScene.SceneOption.RegionBattleNormal.CurrentRegionEnemy = meta;
            Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattleNormal;
            Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.RegionEnemyIniter);
            SceneManager.Instance.LoadScene<Scene.InGameScene>();

            // Copies the server's exp onto each character held locally and refreshes its derived
            // data with the training exp; entries whose character UID isn't found locally are
            // skipped.
            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
            UserDataManager.Instance.Rudder = msg.Currency.Rudder;

            // The coin mode score is reset only after a successful start, so a failed start keeps
            // the previous score.
            GlobalSave.Instance.ResetCoinModeScore();
        }
        protected override void OnCoinModeClear(Notifier notifier, CoinModeClear msg)
        {
            if (msg.Result != CoinModeClear.ErrorCode.Success)
            {
                return;
            }

            Util.Debug.Log("OnCoinClear");

            // Currency is applied in one call here; the amount shown on the panel later comes from
            // msg.Score, not from a gold difference.
            UserDataManager.Instance.SetCurrency(msg.Currency);

            // save holds only the last reward's data, because each pass overwrites it. With
            // rewards A and B, where AddCard(A) returns data and AddCard(B) returns null for a
            // Pirate card, the panel gets the card generated for B.
            object save = null;
            for (int i = 0; i < msg.Rewards.Count; ++i)
            {
                save = UserDataManager.Instance.AddCard(msg.Rewards[i]);

                // When AddCard returns null, display data is built from the card table instead; a
                // missing card row or an inventory type other than Pirate or Item leaves save null
                // for that reward.
                if (save == null)
                {
                    var meta = TableDataManager.GetMetadata<Metadata.Card>(msg.Rewards[i].Id);

                    if (meta == null)
                        continue;

                    switch (meta.Inventory)
                    {
                        case Enums.CardMeta.InventoryType.Pirate:
                            {
                                save = Data.Card.GenerateDataWithSchemaData(msg.Rewards[i].Id, 1);
                            }
                            break;
                        case Enums.CardMeta.InventoryType.Item:
                            {
                                save = Data.Item.GenerateDataWithSchemaData(msg.Rewards[i].Id, -1, -1, null);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            // Largest exp gained by any one character, as server exp minus local exp: local 100 to
            // server 160 and local 40 to 70 give 60 and 30, so 60. It starts at 0, so drops never
            // make it negative.
            int getExp = 0;

            // This pass must run before the sync loop below writes the server exp into the local
            // data, otherwise every difference would be 0.
            for (int i = 0; i < msg.SyncExps.Count; ++i)
            {
                var lvExp = msg.SyncExps[i];

                if (lvExp == null)
                    continue;

                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);

                if (data == null)
                    continue;

                getExp = UnityEngine.Mathf.Max(getExp, lvExp.CharacterExp - data.SchemaData.Exp);
            }

            var meta_result = TableDataManager.GetMetadata<Metadata.RegionEnemy>(msg.Id);

            var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();

            panel.Init(meta_result, save, getExp, 0, 0);
            // msg.Score is converted to int and set as the gold amount after Init has filled the
            // panel.
            int tempscore = (int)msg.Score;
            panel.SetGold(tempscore);
            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            } 
        }
        protected override void OnRegionStart(Notifier notifier, RegionStart msg)
        {
            // Any failure ends here; only ResourceException shows a popup.
            if (msg.Result != RegionStart.ErrorCode.Success)
            {
                if(msg.Result == RegionStart.ErrorCode.ResourceException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 319);
                }

                // For every failure code, super auto-play is switched off and its panel hidden.
                if(GlobalSave.Instance.SuperAutoPlay)
                {
                    GlobalSave.Instance.SuperAutoPlay = false;
                    UIManager.Instance.Hide<UI.AutoPlayPanel>();
                }
                //전투 시작 전 오류
                return;
            }

            // Same scene setup as OnCoinModeStart: a fresh Option with the RegionEnemy row for
            // msg.Id in normal region battle mode.
            var meta = TableDataManager.GetMetadata<Metadata.RegionEnemy>(msg.Id);
            Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
            Scene.InGameScene.SceneOption.RegionBattleNormal = new Scene.InGameScene.Option.RegionBattleOption();
            Scene.InGameScene.SceneOption.RegionBattleNormal.CurrentRegionEnemy = meta;
            Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattleNormal;
            Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.RegionEnemyIniter);
            SceneManager.Instance.LoadScene<Scene.InGameScene>();

            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
            UserDataManager.Instance.Rudder = msg.Currency.Rudder;

            // The fire count is reset only after a successful start.
            GlobalSave.Instance.ResetFireCharacterCnt();
        }
        protected override void OnRegionClear(Notifier notifier, RegionClear msg)
        {
            if (msg.Result != RegionClear.ErrorCode.Success)
            {
                Util.Debug.Log("OnRegionClear - fail");
                // Already returns with no popup, ClearFailException shows a popup, and any other
                // failure only logs and returns.
                if (msg.Result == RegionClear.ErrorCode.Already)
                {
                    return;
                }
                else if (msg.Result == RegionClear.ErrorCode.ClearFailException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 628);
                }
                return;
            }

            Util.Debug.Log("OnRegionClear");

            object save = null;
            for (int i = 0; i < msg.Rewards.Count; i += 1)
            {
                var reward = msg.Rewards[i];

                // save keeps only the last reward's data, since each pass overwrites it.
                save = UserDataManager.Instance.AddCard(reward);

                if (save == null)
                {
                    var meta = TableDataManager.GetMetadata<Metadata.Card>(reward.Id);

                    if (meta == null)
                        continue;

                    switch (meta.Inventory)
                    {
                        case Enums.CardMeta.InventoryType.Pirate:
                            {
                                save = Data.Card.GenerateDataWithSchemaData(reward.Id, 1);
                            }
                            break;
                        case Enums.CardMeta.InventoryType.Item:
                            {
                                // Item rewards here are built with a new Data.Item initialized
                                // from the reward itself, not by GenerateDataWithSchemaData; the
                                // switch has no default, so other inventory types leave save null.
                                save = new Data.Item();
                                (save as Data.Item).Init(reward, null);
                            }
                            break;
                    }
                }
            }

            // Gold gain is server gold minus local GameMoney, read before SetCurrency overwrites
            // it: 1000 locally and 1250 from the server give 250. With a null Currency the gain
            // stays 0 and local currency is left as it was.
            int getGold = 0;
            if (msg.Currency != null)
            {
                getGold = msg.Currency.Gold - UserDataManager.Instance.GameMoney;
                UserDataManager.Instance.SetCurrency(msg.Currency);
            }

            // Max exp gain over all characters, computed before the final loop copies the server
            // exp into the local data.
            int getExpMax = 0;

            for (int i = 0; i < msg.SyncExps.Count; ++i)
            {
                var lvExp = msg.SyncExps[i];

                if (lvExp == null)
                    continue;

                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);

                if (data == null)
                    continue;

                getExpMax = UnityEngine.Mathf.Max(getExpMax, lvExp.CharacterExp - data.SchemaData.Exp);
            }

            var meta_result = TableDataManager.GetMetadata<Metadata.RegionEnemy>(msg.Id);

            var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();

            panel.Init(meta_result, save as object, getExpMax, getGold, 0);
            // Star display is set after Init, from the stage id and star count in the message.
            panel.StarSetting(msg.Id, msg.Stars);

            // Sync happens last, so the gain computed above still saw the old local exp.
            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
        }

        protected override void OnRegionExtensionStart(Notifier notifier, RegionExtensionStart msg)
        {
            // Only ResourceException shows a popup; any failure returns before the scene option is
            // touched.
            if (msg.Result != RegionExtensionStart.ErrorCode.Success)
            {
                if (msg.Result == RegionExtensionStart.ErrorCode.ResourceException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 319);
                }
                //전투 시작 전 오류
                return;
            }
            // The stage comes from the locally stored ExtensionRegion and ExtensionCount, not from
            // the message; they index Metadata.Extension.Extensions first by region and then by
            // count, so they must name an existing stage. OnRegionExtensionClear advances them.
            int region = UserDataManager.Instance.ExtensionRegion;
            int extensionCount = UserDataManager.Instance.ExtensionCount;
            var container = Metadata.Extension.Extensions[region];
            var meta = container[extensionCount];
            Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
            Scene.InGameScene.SceneOption.RegionBattleExtension = new Scene.InGameScene.Option.RegionBattleExtensionOption();
            Scene.InGameScene.SceneOption.RegionBattleExtension.CurrentExtension = meta;
            Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattleExtension;
            Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.RegionExtensionIniter);
            SceneManager.Instance.LoadScene<Scene.InGameScene>();

            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
            // Rudder is updated after the scene load has been requested.
            UserDataManager.Instance.Rudder = msg.Currency.Rudder;
        }
        protected override void OnRegionExtensionClear(Notifier notifier, RegionExtensionClear msg)
        {
            // Every failure returns silently, so the local region and count stay as they were.
            if (msg.Result != RegionExtensionClear.ErrorCode.Success)
            {
                return;
            }
            // The stage row is read from the region and count before they are overwritten below,
            // so the clear panel shows the stage just finished, not the next one.
            int region = UserDataManager.Instance.ExtensionRegion;
            int extensionCount = UserDataManager.Instance.ExtensionCount;
            var container = Metadata.Extension.Extensions[region];
            var meta = container[extensionCount];
            UserDataManager.Instance.SetUserLevel(msg.UserLevel);
            // The achievement call runs on every clear once the returned level is 5 or higher, not
            // only when the level is first reached.
            if (msg.UserLevel >= 5)
            {
                GooglePlayManager.Instance.IncrementAchievementById("CggI9LPcsXEQAhAL", 1);
            }
            // The server's count and region replace the local ones. When the count comes back 0
            // and the region is nonzero, the region is moved on by one locally: region 2 with
            // count 0 becomes region 3. Region 0 stays 0.
            UserDataManager.Instance.ExtensionCount = msg.ExtensionCount;
            UserDataManager.Instance.ExtensionRegion = msg.ExtensionRegion;
            if (msg.ExtensionCount == 0 && UserDataManager.Instance.ExtensionRegion != 0)
            {
                UserDataManager.Instance.ExtensionRegion += 1;
            }

            object save = null;
            for (int i = 0; i < msg.Rewards.Count; ++i)
            {
                // With a full inventory the rewards aren't added; GenerateDataFromSchemaData only
                // builds data to display. In both cases save keeps the last reward.
                if (msg.InventoryFull == false)
                {
                    save = UserDataManager.Instance.AddCard(msg.Rewards[i]);
                }
                else
                {
                    save = Metadata.Card.GenerateDataFromSchemaData(msg.Rewards[i]);
                }
            }
            // The full-inventory popup is created before the clear panel is shown.
            if (msg.InventoryFull)
            {
                var popup = UIManager.Instance.Create<UIPopup>(null);
                var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                content.SetText(0, Enums.TextCategory.System, 330);
            }
            var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();

            // The extension panel gets the stage row with no exp, gold or point amounts.
            panel.Init(meta, save as object, 0, 0, 0);

            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
            // Currency fields are copied one by one after the panel is shown, rather than through
            // SetCurrency.
            UserDataManager.Instance.GameMoney = msg.Currency.Gold;
            UserDataManager.Instance.CashMoney = msg.Currency.Cash;
            UserDataManager.Instance.Rudder = msg.Currency.Rudder;
        }
        protected override void OnTutorialStep(Notifier notifier, TutorialStep msg)
        {
            // The step is stored for any value; every message with a step above 20 increments the
            // achievement again.
            UserDataManager.Instance.TutorialStep = msg.Step;

            if (msg.Step > 20)
            {
                GooglePlayManager.Instance.IncrementAchievementById("CggI9LPcsXEQAhAJ", 1);
            }
        }

        protected override void OnWorldPvPStart(Notifier notifier, WorldPvPStart msg)
        {
            if (msg.Result != WorldPvPStart.ErrorCode.Success)
            {
                if (msg.Result == WorldPvPStart.ErrorCode.ResourceException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 319);
                }
                //전투 시작 전 오류
                return;
            }

            // Rudder is updated before the scene option is built.
            UserDataManager.Instance.Rudder = msg.Currency.Rudder;

            Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
            Scene.InGameScene.SceneOption.PVP = new Scene.InGameScene.Option.PVPOption();
            // The opponent comes from GlobalSave.pvpShipData, which must already be set, as
            // OnWorldPvPRevengeStart does; this handler reads no preset from the message.
            Scene.InGameScene.SceneOption.PVP.pvpEnemyPreset = GlobalSave.Instance.pvpShipData;
            Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattlePVP;
            Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.PVPSchemaIniter);
            SceneManager.Instance.LoadScene<Scene.InGameScene>();
        }

        protected override void OnWorldPvPClearEx(Notifier notifier, WorldPvPClearEx msg)
        {
            // Every failure shows the same popup, and both button 0 and button 1 load the world
            // map scene.
            if (msg.Result != WorldPvPClearEx.ErrorCode.Success)
            {
                var popup = UIManager.Instance.Create<UIPopup>(null);
                var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                content.SetText(0, Enums.TextCategory.System, 628);
                content.AddButtonEvent(0, () =>
                {
                    SceneManager.Instance.LoadScene<Scene.WorldmapScene>();

                }, true);
                content.AddButtonEvent(1, () =>
                {
                    SceneManager.Instance.LoadScene<Scene.WorldmapScene>();

                }, true);
                return;
            }
            // The achievement is incremented on every successful reply, win or loss.
            GooglePlayManager.Instance.IncrementAchievementById("CgkIiomb1NgWEAIQDQ", 1);
            int getGold = 0;
            // Gold gain is taken before the local values are overwritten; here the three currency
            // fields are assigned one by one.
            if (msg.Currency != null)
            {
                getGold = msg.Currency.Gold - UserDataManager.Instance.GameMoney;
                UserDataManager.Instance.GameMoney = msg.Currency.Gold;
                UserDataManager.Instance.CashMoney = msg.Currency.Cash;
                UserDataManager.Instance.Rudder = msg.Currency.Rudder;
            }

            int getExpMax = 0;

            for (int i = 0; i < msg.SyncExps.Count; ++i)
            {
                var lvExp = msg.SyncExps[i];

                if (lvExp == null)
                    continue;

                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);

                if (data == null)
                    continue;

                // Largest per-character exp gain, as in the region clear; it must run before the
                // sync loop at the end.
                getExpMax = UnityEngine.Mathf.Max(getExpMax, lvExp.CharacterExp - data.SchemaData.Exp);
            }

            UserDataManager.ScoreInfo info;
            // ScoreInfo.Parse splits msg.WantedPoint into score, creation value and owner hash;
            // only the score is kept, replacing the local WantedPoint.
            UserDataManager.ScoreInfo.Parse(msg.WantedPoint, out info.score, out info.creatAt, out info.ownerHash);
            UserDataManager.Instance.WantedPoint = info.score;

            // A win adds rewards and passes msg.IntervalPoint as the panel's last argument; a loss
            // shows the lose panel with the Fail type.
            if (msg.Win)
            {
                object save = null;
                // save keeps only the last reward's data; a null AddCard result falls back to data
                // built from the card table.
                for (int i = 0; i < msg.Rewards.Count; ++i)
                {
                    save = UserDataManager.Instance.AddCard(msg.Rewards[i]);

                    if (save == null)
                    {
                        var meta = TableDataManager.GetMetadata<Metadata.Card>(msg.Rewards[i].Id);

                        if (meta == null)
                            continue;

                        switch (meta.Inventory)
                        {
                            case Enums.CardMeta.InventoryType.Pirate:
                                {
                                    save = Data.Card.GenerateDataWithSchemaData(msg.Rewards[i].Id, 1);
                                }
                                break;
                            case Enums.CardMeta.InventoryType.Item:
                                {
                                    save = Data.Item.GenerateDataWithSchemaData(msg.Rewards[i].Id, -1, -1, null);
                                }
                                break;
                        }
                    }
                }

                var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();

                panel.Init(null, save as object, getExpMax, getGold, (int)msg.IntervalPoint);
            }
            else
            {
                var loser = UIManager.Instance.Show<UI.UILose>();
                loser.InitFail(Enums.Ingame.FailType.Fail);
            }

            // Server exp is copied to the local characters after the result panel is shown; null
            // entries and unknown characters are skipped.
            for (int i = 0; i < msg.SyncExps.Count; ++i)
            {
                var lvExp = msg.SyncExps[i];

                if (lvExp == null)
                    continue;

                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);

                if (data == null)
                    continue;

                data.SchemaData.Exp = lvExp.CharacterExp;
                data.Data.Refresh(lvExp.TrainingExp);
            }
        }
        protected override void OnWorldPvPClear(Notifier notifier, WorldPvPClear msg)
        {
            if (msg.Result != WorldPvPClear.ErrorCode.Success)
            {
                var popup = UIManager.Instance.Create<UIPopup>(null);
                var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                content.SetText(0, Enums.TextCategory.System, 628);
                content.AddButtonEvent(0, () =>
                {
                    SceneManager.Instance.LoadScene<Scene.WorldmapScene>();

                }, true);
                content.AddButtonEvent(1, () =>
                {
                    SceneManager.Instance.LoadScene<Scene.WorldmapScene>();

                }, true);
                return;
            }
            GooglePlayManager.Instance.IncrementAchievementById("CgkIiomb1NgWEAIQDQ", 1);
            int getGold = 0;
            if (msg.Currency != null)
            {
                getGold = msg.Currency.Gold - UserDataManager.Instance.GameMoney;
                UserDataManager.Instance.GameMoney = msg.Currency.Gold;
                UserDataManager.Instance.CashMoney = msg.Currency.Cash;
                UserDataManager.Instance.Rudder = msg.Currency.Rudder;
            }

            int getExpMax = 0;

            for (int i = 0; i < msg.SyncExps.Count; ++i)
            {
                var lvExp = msg.SyncExps[i];

                if (lvExp == null)
                    continue;

                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);

                if (data == null)
                    continue;

                getExpMax = UnityEngine.Mathf.Max(getExpMax, lvExp.CharacterExp - data.SchemaData.Exp);
            }
            // Wanted point change is the parsed score minus the local value before it is
            // overwritten: local 1200 and server 1180 give -20.
            int getWanted = 0;
           UserDataManager.ScoreInfo info;
            UserDataManager.ScoreInfo.Parse(msg.WantedPoint, out info.score, out info.creatAt, out info.ownerHash);
            getWanted = info.score - UserDataManager.Instance.WantedPoint;
            UserDataManager.Instance.WantedPoint = info.score;

            if (msg.Win)
            {
                object save = null;
                // save keeps only the last reward's data, with the same card-table fallback as the
                // other clear handlers.
                for (int i = 0; i < msg.Rewards.Count; ++i)
                {
                    save = UserDataManager.Instance.AddCard(msg.Rewards[i]);

                    if (save == null)
                    {
                        var meta = TableDataManager.GetMetadata<Metadata.Card>(msg.Rewards[i].Id);

                        if (meta == null)
                            continue;

                        switch (meta.Inventory)
                        {
                            case Enums.CardMeta.InventoryType.Pirate:
                                {
                                    save = Data.Card.GenerateDataWithSchemaData(msg.Rewards[i].Id, 1);
                                }
                                break;
                            case Enums.CardMeta.InventoryType.Item:
                                {
                                    save = Data.Item.GenerateDataWithSchemaData(msg.Rewards[i].Id, -1, -1, null);
                                }
                                break;
                        }
                    }
                }

                var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();

                // Unlike OnWorldPvPClearEx, the panel's last argument is the wanted point change,
                // not an interval point.
                panel.Init(null, save as object, getExpMax, getGold, getWanted);
            }
            else if(UIManager.Instance.TryGetPanel<UI.UILose>(out var ulose))
            {
                ulose.SetTargetWantedPoint();
            }
            for (int i = 0; i < msg.SyncExps.Count; ++i)
            {
                var lvExp = msg.SyncExps[i];

                if (lvExp == null)
                    continue;

                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);

                if (data == null)
                    continue;

                data.SchemaData.Exp = lvExp.CharacterExp;
                data.Data.Refresh(lvExp.TrainingExp);
            }
        }

        protected override void OnGunpowerRecharge(Notifier notifier, GunpowerRecharge msg)
        {
            // Only NoCash shows a popup; other failure codes return silently.
            if (msg.Result != GunpowerRecharge.ErrorCode.Success)
            {
                if (msg.Result == GunpowerRecharge.ErrorCode.NoCash)
                {
                    UIPopup popup = UIManager.Instance.Create<UIPopup>(null);
                    UI.Popup.DefualtPopupStyle content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 4);
                }
                return;
            }

            // Gold and cash are taken from the server; rudder is not touched here.
            UserDataManager.Instance.GameMoney = msg.Currency.Gold;
            UserDataManager.Instance.CashMoney = msg.Currency.Cash;

            // Called through the static InGameScene instance, so this reply is expected while the
            // in-game scene is active.
            Scene.InGameScene.Instance.ResetMissionFail();

            // A fixed 100 gunpowder is added locally; the amount doesn't come from the message.
            UserDataManager.Instance.IncGunpowder(100);

            // Closes the lose panel once the recharge has gone through.
            UIManager.Instance.Hide<UI.UILose>();
        }
        protected override void OnTutorialNickName(Notifier notifier, TutorialNickName msg)
        {
            // Only AlreadyExist is rejected; any other result stores msg.Name and runs the name
            // refresh.
            if (msg.Result == TutorialNickName.ErrorCode.AlreadyExist)
            {
                return;
            }

            UserDataManager.Instance.UserName = msg.Name;
            UserDataManager.Instance.OnRefreshUserName();
        }

        protected override void OnHgihkurdStart(Notifier notifier, HgihkurdStart msg)
        {
            // Error returns silently and ResourceException shows a popup; every other result is
            // handled as a success.
            if (msg.Result == HgihkurdStart.ErrorCode.Error)
            {
                return;
            }
            else if (msg.Result == HgihkurdStart.ErrorCode.ResourceException)
            {
                var popup = UIManager.Instance.Create<UIPopup>(null);
                var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                content.SetText(0, Enums.TextCategory.System, 319);
                return;
            }
            // Exp is synced before the scene option is built, unlike the region handlers, which
            // sync after the load call.
            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
            {
                // The started id is recorded as the last played one and saved at once.
                ClientOption.Instance.LastPlayedHgihkurd = msg.Id;
                ClientOption.Instance.Save();
            }
            // The option is filled in a local variable and assigned to SceneOption whole, just
            // before the scene load.
            var o = new Scene.InGameScene.Option();
            o.Mode = Enums.Ingame.GameMode.Hgihkurd;
            o.IniterType = typeof(global::Scene.InGameScene.HgihkurdEnemyIniter);
            o.HgihkurdEnemy = new Scene.InGameScene.Option.HgihkurdEnemyOption();
            o.HgihkurdEnemy.CurLevel = TableDataManager.GetMetadata<Metadata.HgihkurdLevel>(msg.Id);
            // The stage ids come from the message, not from the level's table row.
            o.HgihkurdEnemy.StageIDs = msg.Stages;
            Scene.InGameScene.SceneOption = o;
            SceneManager.Instance.LoadScene<Scene.InGameScene>();

            // Currency is applied after the scene load has been requested.
            UserDataManager.Instance.SetCurrency(msg.Currency);
        }

        protected override void OnHgihkurdClear(Notifier notifier, HgihkurdClear msg)
        {
            // Only Error stops the handler; every other result goes on as a clear.
            if (msg.Result == HgihkurdClear.ErrorCode.Error)
            {
                return;
            }

            // Progress only moves forward: with HighKurdClear 4 and a clear of 5, HighKurdClear
            // becomes 5 and LastPlayedHgihkurd 6. Replaying 3 changes neither, and nothing is
            // saved.
            if (ClientOption.Instance.HighKurdClear < msg.Id)
            {
                ClientOption.Instance.HighKurdClear = msg.Id;
                ClientOption.Instance.LastPlayedHgihkurd = msg.Id + 1;
                ClientOption.Instance.Save();
            }

            // The coin open panel is shown with msg.Character and then passed to ClearPanel as its
            // reward object, with no meta and zero amounts.
            var popen = UIManager.Instance.Show<UI.PirateCoinOpenPanel>();
            popen.Init(msg.Character, true, false, false);
            var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();
            panel.Init(null, popen, 0, 0, 0);

            UserDataManager.Instance.SetCurrency(msg.Currency);
        }

        protected override void OnExhibitionMatchStart(Notifier notifier, ExhibitionMatchStart msg)
        {
            // No Result check is made. Type Pvc starts a colosseum match from the preset's
            // characters; any other type starts a friendly PVP match against the preset itself.
            if (msg.Type == Schema.Enums.PvP.Type.Pvc)
            {
                Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
                Scene.InGameScene.SceneOption.colo = new Scene.InGameScene.Option.ColosseumOption();
                // The deck is a new list filled from msg.Preset.AllCharacters, so later changes to
                // it don't touch the preset's own collection object.
                Scene.InGameScene.SceneOption.colo.colosseumDeck = new List<Schema.Data.Character>();
                Scene.InGameScene.SceneOption.colo.enemyNick = GlobalSave.Instance.friendExhibitionName;
                Scene.InGameScene.SceneOption.colo.isExhibition = true;
                foreach (var item in msg.Preset.AllCharacters)
                {
                    Scene.InGameScene.SceneOption.colo.colosseumDeck.Add(item);
                }
                Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.Colosseum;
                Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.ColosseumIniter);
                SceneManager.Instance.LoadScene<Scene.InGameScene>();
            }
            else
            {
                Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
                Scene.InGameScene.SceneOption.PVP = new Scene.InGameScene.Option.PVPOption();
                Scene.InGameScene.SceneOption.PVP.pvpEnemyPreset = msg.Preset;

                // The friendly type is set only here; the other PVP start handlers leave pvpType
                // at whatever the new PVPOption holds.
                Scene.InGameScene.SceneOption.PVP.pvpType = Enums.Ingame.PvpType.Friendly;
                Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattlePVP;
                Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.PVPSchemaIniter);
                SceneManager.Instance.LoadScene<Scene.InGameScene>();
            }
        }
        protected override void OnWorldPvPRevengeStart(Notifier notifier, WorldPvPRevengeStart msg)
        {
            // Failures return with no popup; a success with a null preset shows a popup and
            // doesn't start a battle.
            if (msg.Result != WorldPvPRevengeStart.ErrorCode.Success)
            {
                // 전투 시작 오류
                return;
            }
            if(msg.Preset == null)
            {
                var popup = UIManager.Instance.Create<UIPopup>(null);
                var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                content.SetText(0, Enums.TextCategory.System, 628);
                return;
            }
            Schema.Data.Mail data;
            // The matching PVP mail's Attach is made non-positive: 3 becomes -3, while 0 or -3 are
            // left as they are. Mail not found under msg.UID is ignored.
            if (UserDataManager.Instance.PVPMailDatas.TryGetValue(msg.UID, out data))
            {
                data.Attach = data.Attach > 0 ? -data.Attach : data.Attach;
            }


            // The preset is stored in GlobalSave first, so OnWorldPvPStart, which reads
            // pvpShipData, works against this same opponent.
            GlobalSave.Instance.pvpShipData = msg.Preset;

            Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
            Scene.InGameScene.SceneOption.PVP = new Scene.InGameScene.Option.PVPOption();
            Scene.InGameScene.SceneOption.PVP.pvpEnemyPreset = GlobalSave.Instance.pvpShipData;
            Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattlePVP;
            Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.PVPSchemaIniter);
            SceneManager.Instance.LoadScene<Scene.InGameScene>();
        }

        /// <summary>
        /// 황금항로
        /// </summary>
        protected override void OnGoldenRegionStart(Notifier notifier, GoldenRegionStart msg)
        {
            // Same flow as OnRegionStart: popup only for ResourceException, and super auto-play is
            // switched off on any failure.
            if (msg.Result != GoldenRegionStart.ErrorCode.Success)
            {
                if (msg.Result == GoldenRegionStart.ErrorCode.ResourceException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 319);
                }

                if (GlobalSave.Instance.SuperAutoPlay)
                {
                    GlobalSave.Instance.SuperAutoPlay = false;
                    UIManager.Instance.Hide<UI.AutoPlayPanel>();
                }
                //전투 시작 전 오류
                return;
            }

            var meta = TableDataManager.GetMetadata<Metadata.RegionEnemy>(msg.Id);
            Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
            Scene.InGameScene.SceneOption.RegionBattleNormal = new Scene.InGameScene.Option.RegionBattleOption();
            Scene.InGameScene.SceneOption.RegionBattleNormal.CurrentRegionEnemy = meta;
            Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattleNormal;
            // The only difference from the region start's scene setup is the golden region flag.
            Scene.InGameScene.SceneOption.IsGoldenRegion = true;
            Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.RegionEnemyIniter);
            SceneManager.Instance.LoadScene<Scene.InGameScene>();

            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
            UserDataManager.Instance.Rudder = msg.Currency.Rudder;

            GlobalSave.Instance.ResetFireCharacterCnt();
        }

        protected override void OnGoldenRegionClear(Notifier notifier, GoldenRegionClear msg)
        {
            // Unlike OnRegionClear there is no Already case: ClearFailException shows a popup and
            // every other failure returns after the log. The log text is the same as in
            // OnRegionClear.
            if (msg.Result != GoldenRegionClear.ErrorCode.Success)
            {
                Util.Debug.Log("OnRegionClear - fail");
                if (msg.Result == GoldenRegionClear.ErrorCode.ClearFailException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 628);
                }
                return;
            }

            Util.Debug.Log("OnRegionClear");

            // Reward handling matches OnRegionClear: save keeps the last reward, and items are
            // built with new Data.Item and Init.
            object save = null;
            for (int i = 0; i < msg.Rewards.Count; i += 1)
            {
                var reward = msg.Rewards[i];

                save = UserDataManager.Instance.AddCard(reward);

                if (save == null)
                {
                    var meta = TableDataManager.GetMetadata<Metadata.Card>(reward.Id);

                    if (meta == null)
                        continue;

                    switch (meta.Inventory)
                    {
                        case Enums.CardMeta.InventoryType.Pirate:
                            {
                                save = Data.Card.GenerateDataWithSchemaData(reward.Id, 1);
                            }
                            break;
                        case Enums.CardMeta.InventoryType.Item:
                            {
                                save = new Data.Item();
                                (save as Data.Item).Init(reward, null);
                            }
                            break;
                    }
                }
            }

            // Gold gain is taken before SetCurrency overwrites GameMoney; a null Currency leaves
            // it 0.
            int getGold = 0;
            if (msg.Currency != null)
            {
                getGold = msg.Currency.Gold - UserDataManager.Instance.GameMoney;
                UserDataManager.Instance.SetCurrency(msg.Currency);
            }

            int getExpMax = 0;

            for (int i = 0; i < msg.SyncExps.Count; ++i)
            {
                var lvExp = msg.SyncExps[i];

                if (lvExp == null)
                    continue;

                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);

                if (data == null)
                    continue;

                // Max per-character exp gain, computed before the last loop copies the server exp
                // into the local data.
                getExpMax = UnityEngine.Mathf.Max(getExpMax, lvExp.CharacterExp - data.SchemaData.Exp);
            }

            var meta_result = TableDataManager.GetMetadata<Metadata.RegionEnemy>(msg.Id);

            var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();

            panel.Init(meta_result, save as object, getExpMax, getGold, 0);
            panel.StarSetting(msg.Id, msg.Stars);

            foreach (var lvExp in msg.SyncExps)
            {
                var data = UserDataManager.Instance.GetCharacterData(lvExp.CharacterUID);
                if (data != null)
                {
                    data.SchemaData.Exp = lvExp.CharacterExp;
                    data.Data.Refresh(lvExp.TrainingExp);
                }
            }
        }

        protected override void OnArenaClear(Notifier notifier, ArenaClear msg)
        {
            // Every failure code shows the same popup and returns.
            if (msg.Result != ArenaClear.ErrorCode.Success)
            {
                var popup = UIManager.Instance.Create<UIPopup>(null);
                var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                content.SetText(0, Enums.TextCategory.System, 628);
                return;
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
            var panel = UIManager.Instance.Show<UI.Clear.ClearPanel>();
            // The panel is filled with no meta, no reward and zero amounts; the gold is then set
            // from msg.Gold converted to int.
            panel.Init(null, null, 0, 0, 0);
            int tempgold = (int)msg.Gold;
            panel.SetGold(tempgold);
        }

        protected override void OnArenaStart(Notifier notifier, ArenaStart msg)
        {
            // Only ResourceException shows a popup; other failures return silently.
            if (msg.Result != ArenaStart.ErrorCode.Success)
            {
                if (msg.Result == ArenaStart.ErrorCode.ResourceException)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null);
                    var content = popup.Init(UIPopup.PopupStyle.CommonOk);
                    content.SetText(0, Enums.TextCategory.System, 319);
                }
                return;
            }

            // Currency is applied before the scene option is built; the arena option is created
            // with no fields set.
            UserDataManager.Instance.SetCurrency(msg.Currency);
            Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
            Scene.InGameScene.SceneOption.arena = new Scene.InGameScene.Option.ArenaOption();
            Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.Arena;
            Scene.InGameScene.SceneOption.IniterType = typeof(global::Scene.InGameScene.ArenaIniter);
            SceneManager.Instance.LoadScene<Scene.InGameScene>();
        }
    }
}
