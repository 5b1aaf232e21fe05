/*
 * Handles the server's replies to port actions, such as saving ship presets, equipping and
 * unequipping crew gear, training, combining, evolving, enhancing and upgrading spells, traps and
 * cannons. Each override first checks the reply's Result code. On failure it returns, sometimes
 * after showing a popup or closing the panel that sent the request. On success it writes the
 * reply's values into the SchemaDataMatch entries held by the UserDataManager singleton and calls
 * Refresh on them. Only then does it refresh whichever UI panels UIManager reports as open, so the
 * panels read the new values. OnSaveShips also relies on the static CashedPresets list being
 * filled before its reply arrives.
 */
using System;
using System.Collections.Generic;
using Engine.Framework;
using Message.Module.Port;
using Schema;
using Schema.Enums;
using UI;
using UI.Popup;
using Data;
using UI.PiratesManage;
using UnityEngine;

namespace Galrolio
{
    /// <summary>
    /// Overrides the message handlers declared by Schema.Module.Port. Every handler here takes a
    /// Notifier and a message, but none of them reads the Notifier; all the work depends on the
    /// message fields and the UserDataManager and UIManager singletons.
    /// </summary>
    public class Port : Schema.Module.Port
    {
        /// <summary>
        /// Presets staged outside this class before a SaveShips request is sent. OnSaveShips reads
        /// them back once the server confirms the save, so the list must be assigned before a
        /// successful SaveShips reply arrives. The setter is internal, so only code in the same
        /// assembly can replace the list.
        /// </summary>
        public static List<Schema.Data.Preset> CashedPresets { get; internal set; }

        #region 배 관련
        /// <summary>
        /// Applies a confirmed multi-preset save. The reply carries only the result and the
        /// selected slot, so the preset contents come from CashedPresets. After the data is stored,
        /// this may also take the player out of the map tool scene.
        /// </summary>
        protected override void OnSaveShips(Notifier notifier, SaveShips msg)
        {
            if (msg.Result != SaveShips.ErrorCode.None)
                return;
            
            // Each cached preset is written to its own slot. If several presets share the selected
            // slot, the last one in the list becomes the deployed ship. If none matches,
            // ShipDeployData keeps its previous value.
            foreach (var cashedPreset in CashedPresets)
            {
                UserDataManager.Instance.SetPreset(cashedPreset.Slot, cashedPreset);

                //선택한 거면
                if (cashedPreset.Slot == msg.SelectSlot)
                {
                    UserDataManager.Instance.ShipDeployData = cashedPreset;
                }
            }
            // The refresh event fires once, after the loop, so listeners see every preset and the
            // final deployed ship together.
            UserDataManager.Instance.OnRefreshShipDeployData();

            // With no active scene, the preset data stays updated and no scene change is
            // attempted.
            if (SceneManager.Instance.CurrentScene == null)
            {
                return;
            }

            // Leaves the current scene only when it is neither the port nor the world map and the
            // map tool flags a pending scene change. Because of short-circuit evaluation,
            // MapToolScene.Instance is only read when the first two checks pass.
            if (SceneManager.Instance.CurrentScene.GetType() != typeof(Scene.PortScene) &&
                SceneManager.Instance.CurrentScene.GetType() != typeof(Scene.WorldmapScene) &&
                Scene.MapToolScene.Instance.IsSceneChange)
            {
                
                // Returns to the scene recorded in PrevScene. PortScene is chosen only for that
                // exact type; any other previous scene leads to the world map.
                if (Scene.MapToolScene.PrevScene == typeof(Scene.PortScene))
                {
                    // PortScene takes its option as a LoadScene argument, and here it is a
                    // default-constructed Option.
                    Scene.PortScene.Option portOption = new Scene.PortScene.Option();

                    SceneManager.Instance.LoadScene<Scene.PortScene>(portOption);    
                }
                else
                {
                    // WorldmapScene takes its option through a static field instead, so this
                    // assignment must come before LoadScene for the new scene to see it.
                    Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option();
                    SceneManager.Instance.LoadScene<Scene.WorldmapScene>();    
                }
            }
      }

        /// <summary>
        /// Applies a confirmed save of a single preset, whose full data arrives in the reply
        /// itself.
        /// </summary>
        protected override void OnSaveShip(Notifier notifier, SaveShip msg)
        {
            if (msg.Result != SaveShip.ErrorCode.None)
                return;
            
            // The preset is stored in its slot for every slot type, including the two auto-battle
            // slots that the next check excludes.
            UserDataManager.Instance.SetPreset(msg.Preset.Slot, msg.Preset);

            //선택한 거면
            if (msg.Preset.Slot != Enums.PresetType.ColosseumAutoBattle && msg.Preset.Slot != Enums.PresetType.ArenaAutoBattle)
            {
                //현재 사용중인 배
                UserDataManager.Instance.ShipDeployData = msg.Preset;
                // Reached only for slots other than ColosseumAutoBattle and ArenaAutoBattle. Those
                // two are saved but never become the deployed ship, and no deploy refresh event
                // fires for them.
                UserDataManager.Instance.OnRefreshShipDeployData();
            }
        }
        #endregion

        #region [선원 장비] 무기, 방어구, 악세사리
        /// <summary>
        /// Equips a weapon on a crew member after the server accepts the request.
        /// </summary>
        protected override void OnEquipWeapon(Notifier notifier, EquipWeapon msg)
        {
            // The five listed codes end the handler silently. The switch has no default, so None
            // and any code not listed fall through to the equip step below.
            switch (msg.Result)
            {
                case EquipWeapon.ErrorCode.InvalidWeapon:
                    //무기 정보 잘못됨
                    return;
                case EquipWeapon.ErrorCode.InvalidCharacter:
                    //캐릭터 정보 잘못됨
                    return;
                case EquipWeapon.ErrorCode.SmallRank:
                    //캐릭터의 레벨이 무기의 등급보다 낮음
                    return;
                case EquipWeapon.ErrorCode.DifferentCharType:
                    //캐릭터의 타입과 무기의 타입이 다름
                    return;
                case EquipWeapon.ErrorCode.WeaponUsed:
                    //무기 장비중임
                    return;
            }

            // UserDataManager attaches the weapon to the character. The equip panel is then told,
            // through its static OnReciveMsg, that the reply has been applied.
            var item = UserDataManager.Instance.EquipItem(msg.CharacterUID, msg.WeaponUID);
            UI.PirateItemEquipPanel_New.OnReciveMsg();
        }

        /// <summary>
        /// Same flow as OnEquipWeapon, using the armor error codes and ArmorUID.
        /// </summary>
        protected override void OnEquipArmor(Notifier notifier, EquipArmor msg)
        {
            switch (msg.Result)
            {
                case EquipArmor.ErrorCode.InvalidArmor:
                    //방어구 정보 잘못됨
                    return;
                case EquipArmor.ErrorCode.InvalidCharacter:
                    //캐릭터 정보 잘못됨
                    return;
                case EquipArmor.ErrorCode.SmallRank:
                    //캐릭터의 레벨이 방어구의 등급보다 낮음
                    return;
                case EquipArmor.ErrorCode.DifferentCharType:
                    //캐릭터의 타입과 방어구의 타입이 다름
                    return;
                case EquipArmor.ErrorCode.ArmorUsed:
                    //방어구 장비중임
                    return;
            }

            // Armor is attached through the same EquipItem call that weapons use; only the item
            // UID differs.
            var item = UserDataManager.Instance.EquipItem(msg.CharacterUID, msg.ArmorUID);
            UI.PirateItemEquipPanel_New.OnReciveMsg();
        }

        /// <summary>
        /// Same flow as OnEquipWeapon, using the accessory error codes and AccessoryUID.
        /// </summary>
        protected override void OnEquipAccessory(Notifier notifier, EquipAccessory msg)
        {
            switch (msg.Result)
            {
                case EquipAccessory.ErrorCode.InvalidAccessory:
                    //악세사리 정보 잘못됨
                    return;
                case EquipAccessory.ErrorCode.InvalidCharacter:
                    //캐릭터 정보 잘못됨
                    return;
                case EquipAccessory.ErrorCode.SmallRank:
                    //캐릭터의 레벨이 악세사리의 등급보다 낮음
                    return;
                case EquipAccessory.ErrorCode.DifferentCharType:
                    //캐릭터의 타입과 악세사리의 타입이 다름
                    return;
                case EquipAccessory.ErrorCode.AccUsed:
                    //악세사리 장비중임
                    return;
            }

            var item = UserDataManager.Instance.EquipItem(msg.CharacterUID, msg.AccessoryUID);
            UI.PirateItemEquipPanel_New.OnReciveMsg();
        }

        /// <summary>
        /// Removes one piece of gear from a crew member. It clears that gear's id and level on the
        /// cached character, returns the item to the inventory and applies the charged cost.
        /// </summary>
        protected override void OnUnequipItem(Notifier notifier, UnequipItem msg)
        {
            if (msg.Result != UnequipItem.ErrorCode.None)
                return;

            SchemaDataMatch<Schema.Data.Character, Card> match = null;
            // 장비를 해지한 선원을 찾아 스키마 데이터를 재갱신한다.
            if (UserDataManager.Instance.CharacterDatas.TryGetValue(msg.UID, out match))
            {
                // msg.Type chooses which pair of fields to reset. For example, Armor sets both
                // Armor and ArmorLv to default(int), which is 0. Any other type changes no field,
                // but Refresh still runs.
                switch(msg.Type)
                {
                    case CharType.Type.Weapon:
                        match.SchemaData.Weapon = default(int);
                        match.SchemaData.WeaponLv = default(int);
                        break;

                    case CharType.Type.Armor:
                        match.SchemaData.Armor = default(int);
                        match.SchemaData.ArmorLv = default(int);
                        break;

                    case CharType.Type.Accessory:
                        match.SchemaData.Accessory = default(int);
                        match.SchemaData.AccLv = default(int);
                        break;
                    default:
                        break;
                }

                match.Refresh();
            }

            // This step runs even when msg.UID is not in CharacterDatas, so the returned item and
            // the new currency are applied either way.
            UserDataManager.Instance.AddCard(msg.UnequipedItem);
            UserDataManager.Instance.SetCurrency(msg.Currency); // 비용 차감

            // A null argument asks the management panel for a general refresh, with no specific
            // card attached.
            PiratesManagePanel.RefreshByUserMessege(null);
        }
        #endregion

        #region 해적 훈련
        /// <summary>
        /// Updates a crew member who is training, together with the training slot that holds them.
        /// </summary>
        protected override void OnUpdateTrainingPirate(Notifier notifier, UpdateTrainingPirate msg)
        {
            // InvalidCommand logs and returns, while TrainedPirate and RestPirate return silently.
            // Any other code continues.
            switch (msg.Result)
            {
                case UpdateTrainingPirate.ErrorCode.InvalidCommand:
                    Util.Debug.Log("OnUpdateTrainingPirate Fail");
                    return;
                case UpdateTrainingPirate.ErrorCode.TrainedPirate:
                    return;
                case UpdateTrainingPirate.ErrorCode.RestPirate:
                    return;
            }

            SchemaDataMatch<Schema.Data.Character, Card> characterDataMatch = null;
            // Both lookups run before anything is written. If either the character or the slot is
            // missing, neither one is changed.
            if (!UserDataManager.Instance.CharacterDatas.TryGetValue(msg.Character.UID, out characterDataMatch))
            {
                return;
            }

            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> trainingDataMatch = null;
            if (!UserDataManager.Instance.TraningSlotDatas.TryGetValue(msg.SlotUID, out trainingDataMatch))
            {
                return;
            }

            // The whole character schema object is replaced by the one in the reply, not merged
            // field by field.
            characterDataMatch.SchemaData = msg.Character;
            characterDataMatch.Refresh();

            // Only UpdateTime changes on the slot; its character, begin time and expire time stay
            // as they were.
            trainingDataMatch.SchemaData.UpdateTime = msg.UpdateTime;
            trainingDataMatch.Refresh();

            // 데이터 갱신을 알림.
            UserDataManager.Instance.OnRefreshCharacterData();
            // Both refresh events fire after both records are updated, so listeners never see one
            // record updated without the other.
            UserDataManager.Instance.OnRefreshTrainingSlotData();
        }

        // 경험치 아이템 사용.
        protected override void OnUseExpItem(Notifier notifier, UseExpItem msg)
        {
            // Any code other than None ends the handler without feedback.
            if (msg.Result != UseExpItem.ErrorCode.None)
                return;
            
            // This general panel refresh runs before the item count and experience below are
            // changed. The later steps refresh the affected slots one by one.
            PiratesManagePanel.RefreshByUserMessege(null);

            PiratesManagePanel piratesManagePanel = null;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            SchemaDataMatch<Schema.Data.Character, Item> itemSchemaDataMatch = null;
            // The experience item is looked up by msg.UID. If it is missing, the handler returns
            // before the target's experience is touched.
            if (!UserDataManager.Instance.ItemDatas.TryGetValue(msg.UID, out itemSchemaDataMatch))
            {
                return;
            }

            Item item = itemSchemaDataMatch.Data;
            int Count = msg.Count;

            // msg.Count is the number left after use, not the amount used. For example, with 3
            // items and a reply Count of 2, the schema count becomes 2 and the slot is refreshed.
            // With a reply Count of 0, the item and its list slot are removed.
            if (item != null && Count <= 0)
            {
                UserDataManager.Instance.RemoveCard(item.schemadata.UID);
                piratesManagePanel.rightItemListTap.RemoveSlot(msg.UID);
            }
            else
            {                
                item.schemadata.Count = Count;
                item.Refresh();
                piratesManagePanel.rightItemListTap.RefreshSlot(msg.UID);
            }

            SchemaDataMatch<Schema.Data.Character, Card> cardSchemaDataMatch = null;
            // The character that received the experience is looked up by msg.TargetUID, which is
            // separate from the item UID.
            if (!UserDataManager.Instance.CharacterDatas.TryGetValue(msg.TargetUID, out cardSchemaDataMatch))
            {
                return;
            }

            var schemaData = cardSchemaDataMatch.SchemaData;
            // Experience is set to the server's total, not incremented. If the server says 1500,
            // the schema holds 1500 whatever it held before.
            schemaData.Exp = msg.Exp;

            cardSchemaDataMatch.Refresh();
            piratesManagePanel.rightCharacterListTap.RefreshSlot(msg.TargetUID);
        }

        #endregion

        #region 어학 서적 사용
        /// <summary>
        /// Applies a skill book to a crew member. The five listed codes return silently, and None
        /// together with any unlisted code runs the default branch.
        /// </summary>
        protected override void OnUseSkillBook(Notifier notifier, UseSkillBook msg)
        {        
            switch (msg.Result)
            {
                case UseSkillBook.ErrorCode.InvalidSkillBook:
                    return;
                case UseSkillBook.ErrorCode.LimitedUseCount:
                    return;
                case UseSkillBook.ErrorCode.LimitedLevel:
                    return;
                case UseSkillBook.ErrorCode.LimitedSkillCount:
                    return;
                case UseSkillBook.ErrorCode.CannotUsed:
                    return;
                default:
                    PiratesManagePanel piratesManagePanel = null;
                    UIManager.Instance.TryGetPanel(out piratesManagePanel);

                    SchemaDataMatch<Schema.Data.Character, Item> itemSchemaDataMatch = null;
                    // The book is looked up by msg.UID. If it is missing, the target character is
                    // left unchanged.
                    if (!UserDataManager.Instance.ItemDatas.TryGetValue(msg.UID, out itemSchemaDataMatch))
                    {
                        return;
                    }

                    Item item = itemSchemaDataMatch.Data;
                    int Count = msg.Count;

                    // As in OnUseExpItem, Count is the server's remaining stack size. A stack of 0
                    // or less removes the book; otherwise the stack count is overwritten.
                    if(item != null && Count <= 0)
                    {
                        UserDataManager.Instance.RemoveCard(item.schemadata.UID);
                        piratesManagePanel.rightItemListTap.RemoveSlot(msg.UID);
                    }
                    else
                    {                        
                        item.schemadata.Count = Count;
                        item.Refresh();
                        piratesManagePanel.rightItemListTap.RefreshSlot(msg.UID);
                    }


                    SchemaDataMatch<Schema.Data.Character, Card> cardSchemaDataMatch = null;
                    if (!UserDataManager.Instance.CharacterDatas.TryGetValue(msg.TargetUID, out cardSchemaDataMatch))
                    {
                        return;
                    }

                    var schemaData = cardSchemaDataMatch.SchemaData;
                    // The character stores the book item's schema Id, meaning its kind, not the
                    // item's UID.
                    schemaData.SkillBook = itemSchemaDataMatch.SchemaData.Id ;
                    
                    cardSchemaDataMatch.Refresh();
                    piratesManagePanel.rightCharacterListTap.RefreshSlot(msg.TargetUID);
                    
                    // A final general panel refresh follows the per-slot refreshes, so views that
                    // are not slot lists also pick up the change.
                    PiratesManagePanel.RefreshByUserMessege(null);
                    break;
            }
        }
        #endregion

        #region [훈련소] 훈련 슬롯 추가
        // 훈련소 추가
        protected override void OnAddTrainingSlot(Notifier notifier, AddTrainingSlot msg)
        {
            // MaxSlot and Short_Cost each show an OK popup with a different system text.
            // InvalidCommand only logs, and StatePort returns silently.
            switch (msg.Result)
            {
                case AddTrainingSlot.ErrorCode.InvalidCommand:
                    Util.Debug.Log("OnAddTrainingSlot Fail");
                    return;
                case AddTrainingSlot.ErrorCode.StatePort:
                    return;
                case AddTrainingSlot.ErrorCode.MaxSlot:
                    UIPopup popup_Max = UIManager.Instance.Create<UIPopup>();
                    var result_Max = popup_Max.Init(UIPopup.PopupStyle.CommonOk);
                    result_Max.SetText(0, Enums.TextCategory.System, 120);
                    return;
                case AddTrainingSlot.ErrorCode.Short_Cost:
                    UIPopup popup_Cost = UIManager.Instance.Create<UIPopup>();
                    var result_Cost = popup_Cost.Init(UIPopup.PopupStyle.CommonOk);
                    result_Cost.SetText(0, Enums.TextCategory.System, 4);
                    return;
            }

            // The new slot schema is filled with just the reply's UID and Metadata. All other
            // fields keep their defaults until a training starts.
            var schemaData = new Schema.Data.TrainingSlot();
            schemaData.SlotUID = msg.UID;
            schemaData.Metadata = msg.Metadata;

            // AddTraningSlot registers the new slot, and the currency is then set from the reply.
            UserDataManager.Instance.AddTraningSlot(schemaData);

            // Gold and cash are set through two separate setters instead of SetCurrency, so only
            // these two balances are taken from msg.Currency.
            UserDataManager.Instance.SetGameMoney(msg.Currency.Gold);
            UserDataManager.Instance.SetCashMoney(msg.Currency.Cash);
        }
        #endregion

        #region [훈련소] 훈련 슬롯 업그레이드
        // 훈련소 업그레이드
        protected override void OnUpgradeTrainingSlot(Notifier notifier, UpgradeTrainingSlot msg)
        {
            // Applies a confirmed upgrade of a training slot. Every listed failure returns, and
            // only InvalidCommand is logged.
            switch (msg.Result)
            {
                case UpgradeTrainingSlot.ErrorCode.InvalidCommand:
                    Util.Debug.Log("OnUpgradeTrainingSlot Fail");
                    return;
                case UpgradeTrainingSlot.ErrorCode.TrainedPirate:
                    return;
                case UpgradeTrainingSlot.ErrorCode.Short_Metadata:
                    return;
                case UpgradeTrainingSlot.ErrorCode.Short_Cost:
                    return;
            }

            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> schemaDataMatch = null;
            // If the slot UID is unknown, the metadata update is skipped. The currency below is
            // still applied and the effect still plays.
            if(UserDataManager.Instance.TraningSlotDatas.TryGetValue(msg.UID, out schemaDataMatch))
            {
                schemaDataMatch.SchemaData.Metadata = msg.Metadata;
                schemaDataMatch.Refresh();
            }

            UserDataManager.Instance.SetGameMoney(msg.Currency.Gold);
            UserDataManager.Instance.SetCashMoney(msg.Currency.Cash);

            // Get returns null when the training panel is not open, in which case no upgrade
            // effect is played.
            PirateTrainingPanel panel = UIManager.Instance.Get< PirateTrainingPanel>();
            if (panel != null)
            {
                panel.UpgradeTrainigSlotEffect(msg.UID);
            }
        }
        #endregion

        #region 훈련 연결
        // 해적 훈련 연결.
        protected override void OnTrainingPirate(Notifier notifier, TrainingPirate msg)
        {
            // Starts a crew member's training in a slot. All six listed failures return, and only
            // InvalidCommand is logged.
            switch (msg.Result)
            {
                case TrainingPirate.ErrorCode.InvalidCommand:
                    Util.Debug.Log("OnTrainingPirate Fail");
                    return;
                case TrainingPirate.ErrorCode.InvalidSlot:
                    return;
                case TrainingPirate.ErrorCode.TrainedPirate:
                    return;
                case TrainingPirate.ErrorCode.InvalidPirate:
                    return;
                case TrainingPirate.ErrorCode.RestPirate:
                    return;
                case TrainingPirate.ErrorCode.LimitedPeroid:
                    return;
            }

            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> schemaDataMatch = null;
            if (UserDataManager.Instance.TraningSlotDatas.TryGetValue(msg.SlotUID, out schemaDataMatch))
            {
                // The slot records who is training and the time window. UpdateTime starts equal to
                // BeginTime, so progress is measured from the start of training.
                schemaDataMatch.SchemaData.CharacterUID = msg.CharacterUID;
                schemaDataMatch.SchemaData.ExpireTime = msg.ExpireTime;
                schemaDataMatch.SchemaData.BeginTime = msg.BeginTime;
                schemaDataMatch.SchemaData.UpdateTime = msg.BeginTime;

                System.DateTime LocalTme = new System.DateTime(schemaDataMatch.SchemaData.ExpireTime).ToLocalTime();
                System.DateTime beginLocalTme = new System.DateTime(schemaDataMatch.SchemaData.BeginTime).ToLocalTime();

                schemaDataMatch.Refresh();

                // A reverse index from character UID to slot, so code holding a character can find
                // its slot. The cancel and complete handlers remove this entry again.
                UserDataManager.Instance.TraningSlotDatasByCharacterId.Add(msg.CharacterUID, schemaDataMatch);
            }
            // The refresh event fires even when the slot UID was not found.
            UserDataManager.Instance.OnRefreshTrainingSlotData();
        }
        #endregion

        #region 훈련 완료, 훈련 강제 취소
        // 훈련 종료, 해천
        protected override void OnCancelTrainingPirate(Notifier notifier, CancelTrainingPirate msg)
        {
            // Ends a training early. It carries over the experience the server granted and frees
            // the slot.
            switch (msg.Result)
            {
                case CancelTrainingPirate.ErrorCode.InvalidCommand:
                    Util.Debug.Log("OnCancelTrainingPirate Fail");
                    return;
                case CancelTrainingPirate.ErrorCode.ProhibitedCancel:
                    return;
            }

            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> schemaDataMatch = null;
            if (UserDataManager.Instance.TraningSlotDatas.TryGetValue(msg.SlotUID, out schemaDataMatch))
            {
                // The character is reached through the slot's CharacterMatch, not through
                // CharacterDatas. Its experience is set to the server's total.
                schemaDataMatch.Data.CharacterMatch.SchemaData.Exp = msg.Character.Exp;
                schemaDataMatch.Data.CharacterMatch.Refresh();

                // The reverse index entry is removed with the UID from the reply's character, and
                // CharacterUID 0 then marks the slot as empty.
                UserDataManager.Instance.TraningSlotDatasByCharacterId.Remove(msg.Character.UID);
                //캐릭터X
                schemaDataMatch.SchemaData.CharacterUID = 0;
                schemaDataMatch.Refresh();

            }
            UserDataManager.Instance.OnRefreshTrainingSlotData();
        }

        /// <summary>
        /// Finishes a training normally, with the same steps as the cancel handler. Only the
        /// accepted error codes differ.
        /// </summary>
        protected override void OnCompleteTrainingPirate(Notifier notifier, CompleteTrainingPirate msg)
        {
            switch (msg.Result)
            {
                case CompleteTrainingPirate.ErrorCode.InvalidCommand:
                    Util.Debug.Log("OnCompleteTrainingPirate Fail");
                    return;
                case CompleteTrainingPirate.ErrorCode.QuitPirate:
                    return;
                case CompleteTrainingPirate.ErrorCode.LimitedPeroid:
                    return;
            }

            SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> schemaDataMatch = null;
            if (UserDataManager.Instance.TraningSlotDatas.TryGetValue(msg.SlotUID, out schemaDataMatch))
            {
                // As in the cancel case, experience is set to the server's total through the
                // slot's own character link.
                schemaDataMatch.Data.CharacterMatch.SchemaData.Exp = msg.Character.Exp;
                schemaDataMatch.Data.CharacterMatch.Refresh();

                UserDataManager.Instance.TraningSlotDatasByCharacterId.Remove(msg.Character.UID);
                //캐릭터X
                schemaDataMatch.SchemaData.CharacterUID = 0;
                schemaDataMatch.Refresh();
            }
            UserDataManager.Instance.OnRefreshTrainingSlotData();
        }
        #endregion

        #region [해적 관리] 선원 방출
        // 선원 방출.
protected override void OnFirePirates(Notifier notifier, FirePirates msg)
{
    // Only InvalidCommand stops this handler. Every other Result, success or not, goes on to
    // remove the listed UIDs.
    if (msg.Result == FirePirates.ErrorCode.InvalidCommand)
        return;
    // The management panel may be closed, so each slot removal below checks it for null.
    PiratesManagePanel instance = null;
    UIManager.Instance.TryGetPanel(out instance);
    
    // Each UID is tried as an item first and then as a character. A UID found in neither
    // collection is skipped. The list slot is removed before the data it shows.
    foreach (int id in msg.UIDs)
    {
        if(UserDataManager.Instance.ItemDatas.ContainsKey(id))
        {            
            if (instance != null)
            {
                instance.rightItemListTap.RemoveSlot(id);
            }
            UserDataManager.Instance.RemoveItem(id);                        
        }
        else if(UserDataManager.Instance.CharacterDatas.ContainsKey(id))
        {            
            if (instance != null)
            {                
                instance.rightCharacterListTap.RemoveSlot(id);
            }
            UserDataManager.Instance.RemoveCharacter(id);            
        }
    }

    // The single-card info panel is closed, since the card it may be showing could have just been
    // removed.
    SimpleCardInfoPanel.Close();

    // The removal event fires once for the whole batch rather than once per UID.
    UserDataManager.Instance.OnRefreshRemoveCharacterData();

    UI.PiratesManage.PiratesManagePanel.RefreshByUserMessege(null);
    
    // The cost is applied last, after all removals.
    UserDataManager.Instance.SetCurrency(msg.Currency); // 비용 차감
}
        #endregion

        #region 선원 즐겨찾기 설정
        // 즐겨찾기 설정
        protected override void OnToggleFavorite(Notifier notifier, ToggleFavorite msg)
        {
            // Sets or clears a crew member's favorite flag. This reply has no Result check; an
            // unknown character is only logged.
            SchemaDataMatch<Schema.Data.Character, Card> match = null;
            if (!UserDataManager.Instance.CharacterDatas.TryGetValue(msg.CharacterUID, out match))
            {
                Util.Debug.LogError("Could Not Found" + msg.CharacterUID + "OnToggleFavorite");
                return;
            }
            
            // A reply that matches the current flag changes nothing and triggers no refresh.
            if(match.SchemaData.Favorite == msg.Favorite)
            {
                return;
            }

            //즐겨 찾기 추가
            if (msg.Favorite)
            {
                
                // The ContainsKey guard keeps Add from running for a UID that is already in the
                // favorites collection.
                if(!UserDataManager.Instance.FavoriteCharacterDatas.ContainsKey(msg.CharacterUID))
                {
                    UserDataManager.Instance.FavoriteCharacterDatas.Add(msg.CharacterUID, match); 
                }
            }
            else
            {
                // Removing a UID that is not listed as a favorite is tolerated here, since no
                // check precedes it.
                UserDataManager.Instance.FavoriteCharacterDatas.Remove(msg.CharacterUID);
            }

            // The flag is written only after the favorites collection is updated, and Refresh then
            // republishes the character.
            match.SchemaData.Favorite = msg.Favorite;
            match.Refresh();

            // The refresh receives the changed card's Data, so the panel can target that card.
            UI.PiratesManage.PiratesManagePanel.RefreshByUserMessege(match.Data);
        }
        #endregion

        #region 박스 아이템 사용
        // 박스 아이템 사용.
        protected override void OnUseBoxItem(Notifier notifier, UseBoxItem msg)
        {
            // MetadataNotExist shows a popup and then also reaches the general failure check
            // below, which logs it and returns.
            if(msg.Result == UseBoxItem.ErrorCode.MetadataNotExist)
            {
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 330);
            }

            if (msg.Result != UseBoxItem.ErrorCode.None)
            {
                Util.Debug.LogWarning(msg.Result);
                return;
            }
    

            // The currency from the reply is applied before the opening animation is shown.
            UserDataManager.Instance.SetCurrency(msg.Currency);

            //아이템 삭제
            PiratesManagePanel piratesManagePanel;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            // The opening panel is shown with the characters the box produced.
            PirateCoinOpenPanel pirateCoinOpenPanel = UIManager.Instance.Show<PirateCoinOpenPanel>();
            pirateCoinOpenPanel.Init(msg.Characters, true, false, true);

            // The info panel for the used box is hidden before the box is removed.
            UIManager.Instance.Hide<SimpleCardInfoPanel>();

            // The box is removed outright, with no count check, unlike the random box handler
            // below.
            UserDataManager.Instance.RemoveCard(msg.UID);

            // The slot is removed only when the management panel is open.
            if (piratesManagePanel != null)
            {
                piratesManagePanel.rightItemListTap.RemoveSlot(msg.UID);
            }


        }
        #endregion

        #region 랜덤 박스 아이템 사용
        // 랜덤 박스 아이템 사용.
        protected override void OnUseRandomBoxItem(Notifier notifier, Message.Module.Port.UseRandomBoxItem msg)
        {
            // Same opening as OnUseBoxItem. The popup is shown for missing metadata, and every
            // non-None result is then logged and ends the handler.
            if(msg.Result == UseRandomBoxItem.ErrorCode.MetadataNotExist)
            {
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 330);
            }

            if(msg.Result != UseRandomBoxItem.ErrorCode.None)
            {
                Util.Debug.LogWarning(msg.Result);
                return;
            }
           
            UserDataManager.Instance.SetCurrency(msg.Currency);

            //아이템 삭제
            PiratesManagePanel piratesManagePanel;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            PirateCoinOpenPanel pirateCoinOpenPanel = UIManager.Instance.Show<PirateCoinOpenPanel>();
            pirateCoinOpenPanel.Init(msg.Characters, true, false, true);

            UIManager.Instance.Hide<SimpleCardInfoPanel>();

            // msg.Count is the number of boxes left. For example, a reply Count of 4 sets the
            // stack to 4 and refreshes the slot, while 0 removes both the item and its slot.
            if (msg.Count <= 0)
            {
                UserDataManager.Instance.RemoveCard(msg.UID);
                piratesManagePanel.rightItemListTap.RemoveSlot(msg.UID);
            }
            else
            {
                SchemaDataMatch<Schema.Data.Character, Item> itemSchemaDataMatch = null;
                // If the item is missing when boxes remain, the handler returns without refreshing
                // the slot.
                if (!UserDataManager.Instance.ItemDatas.TryGetValue(msg.UID, out itemSchemaDataMatch))
                {
                    return;
                }

                itemSchemaDataMatch.SchemaData.Count = msg.Count;
                itemSchemaDataMatch.Refresh();

                piratesManagePanel.rightItemListTap.RefreshSlot(msg.UID);
            }
        }
        #endregion

        #region [아이템 진화]
        /// <summary>
        /// Evolves a crew card by consuming material cards or items, then raises the card's rank.
        /// </summary>
        protected override void OnEvolutionEx(Notifier notifier, EvolutionEx msg)
        {
            switch (msg.Result)
            {
                case EvolutionEx.ErrorCode.InvalidCommand:
                    break;
                case EvolutionEx.ErrorCode.InvalidCharacter:
                    break;
                case EvolutionEx.ErrorCode.InvalidItem:
                    break;
                case EvolutionEx.ErrorCode.SmallRank:
                    break;
                case EvolutionEx.ErrorCode.NotUsableItem:
                    break;
            }

            // Any failure closes the evolution panel if it is open, logs the code and hides the
            // panel.
            if (msg.Result != EvolutionEx.ErrorCode.None)
            {
                PirateEvolutionPanel panel = null;

                if (UIManager.Instance.TryGetPanel(out panel))
                {
                    panel.OnClickClose();
                }

                Util.Debug.LogWarning(msg.Result);
                UIManager.Instance.Hide<PirateEvolutionPanel>();
                return;
            }

            //아이템 삭제
            PiratesManagePanel piratesManagePanel;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            // Materials are removed item first, then character, the same way as in OnFirePirates.
            // A UID in neither collection is skipped.
            foreach (int id in msg.Materials)
            {
                if (UserDataManager.Instance.ItemDatas.ContainsKey(id))
                {
                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightItemListTap.RemoveSlot(id);
                    }
                    UserDataManager.Instance.RemoveItem(id);
                }
                else if (UserDataManager.Instance.CharacterDatas.ContainsKey(id))
                {
                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightCharacterListTap.RemoveSlot(id);
                    }
                    UserDataManager.Instance.RemoveCharacter(id);
                }
            }

            SchemaDataMatch<Schema.Data.Character, Card> cardMatch = null;
            if (UserDataManager.Instance.CharacterDatas.TryGetValue(msg.UID, out cardMatch))
            {
                // The rank is raised locally by exactly one; the reply carries no new rank. A
                // rank-2 card becomes rank 3.
                cardMatch.SchemaData.Rank += 1;
                cardMatch.Refresh();
            }

            // The removal event fires after every material is gone and the evolved card is
            // refreshed.
            UserDataManager.Instance.OnRefreshRemoveCharacterData();
            UserDataManager.Instance.SetCurrency(msg.Currency);

            if (piratesManagePanel != null)
            {
                piratesManagePanel.rightCharacterListTap.RefreshSlot(msg.UID);                
            }
            // The evolution panel is notified last, after the data and the list slots are already
            // updated.
            PirateEvolutionPanel_New.OnReciveMsg();
        }
        #endregion
       

        #region [아이템 조합]
        /// <summary>
        /// Combines materials into a new crew card. On any failure it closes the combine panel if
        /// it is open.
        /// </summary>
        protected override void OnCombine(Notifier notifier, Combine msg)
        {
            if (msg.Result != Combine.ErrorCode.None)
            {
                PirateCombinePanel panel = null;

                if (UIManager.Instance.TryGetPanel(out panel))
                {
                    panel.OnClickClose();
                }

                return;
            }

            PiratesManagePanel piratesManagePanel;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            // Consumed materials are removed from the UI and the data in the same
            // item-then-character order used by the evolve handler.
            foreach (int id in msg.Materials)
            {
                if (UserDataManager.Instance.ItemDatas.ContainsKey(id))
                {
                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightItemListTap.RemoveSlot(id);
                    }

                    UserDataManager.Instance.RemoveItem(id);
                }
                else if (UserDataManager.Instance.CharacterDatas.ContainsKey(id))
                {
                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightCharacterListTap.RemoveSlot(id);
                    }
                    UserDataManager.Instance.RemoveCharacter(id);
                }
            }

            UserDataManager.Instance.SetCurrency(msg.Currency);

            // AddCharacter registers the reply's character and returns its match, whose Data feeds
            // both the success notice and the new list slot.
            var cardMatch = UserDataManager.Instance.AddCharacter(msg.Character);

            // The combine panel is told about the new card before the list slot is added.
            PirateCombinePanel.PiratesCombieSucceed(cardMatch.Data);

            
            //ListSlot를 새로 만드는 과정에서 State를 새로만들어서 새로온 Character데이터가 적용안됨
            if (piratesManagePanel)
            {
                piratesManagePanel.rightCharacterListTap.AddSlot(cardMatch.Data, false);
            }
        }

        /// <summary>
        /// Same material and currency handling as OnCombine, but the new-style combine panel is
        /// notified at the end instead of through PiratesCombieSucceed.
        /// </summary>
        protected override void OnCombineEx(Notifier notifier, CombineEx msg)
        {
            if(msg.Result != CombineEx.ErrorCode.None)
            {
                PirateCombinePanel panel = null;

                if (UIManager.Instance.TryGetPanel(out panel))
                {
                    panel.OnClickClose();
                }
                return;
            }

            PiratesManagePanel piratesManagePanel;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            foreach (int id in msg.Materials)
            {
                if (UserDataManager.Instance.ItemDatas.ContainsKey(id))
                {
                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightItemListTap.RemoveSlot(id);
                    }

                    UserDataManager.Instance.RemoveItem(id);
                }
                else if (UserDataManager.Instance.CharacterDatas.ContainsKey(id))
                {
                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightCharacterListTap.RemoveSlot(id);
                    }
                    UserDataManager.Instance.RemoveCharacter(id);
                }
            }

            UserDataManager.Instance.SetCurrency(msg.Currency);

            // The new character's match supplies the Data for the list slot added below.
            var cardMatch = UserDataManager.Instance.AddCharacter(msg.Character);
            

            //ListSlot를 새로 만드는 과정에서 State를 새로만들어서 새로온 Character데이터가 적용안됨
            if (piratesManagePanel)
            {
                piratesManagePanel.rightCharacterListTap.AddSlot(cardMatch.Data, false);
            }

            // 조합 결과 알려주면서 창 프리즈되어 있던 처리를 해제시킴.
            PirateCombinePanel_New.OnReciveMsg(msg.Character.UID);
        }
        #endregion

        #region [선원 각성]
        /// <summary>
        /// Awakens a crew card. On failure the awake panel is closed if it is open.
        /// </summary>
        protected override void OnAwake(Notifier notifier, Awake msg)
        {
            if (msg.Result != Awake.ErrorCode.None)
            {
                PirateAwakePanel panel = null;

                if (UIManager.Instance.TryGetPanel(out panel))
                {
                    panel.OnClickClose();
                }

                return;
            }
            SchemaDataMatch<Schema.Data.Character, Card> cardMatch = null;
            if (UserDataManager.Instance.CharacterDatas.TryGetValue(msg.UID, out cardMatch))
            {
                // The awake level is set to the server's CurAwake value, not incremented.
                cardMatch.SchemaData.Awake = msg.CurAwake;
                cardMatch.Refresh();
            }

            // The currency is updated before the new awake panel is notified.
            UserDataManager.Instance.SetCurrency(msg.Currency);

            // 새로운 각성 패널때문에 호출 함수 추가.
            PirateAwakePanel_New.OnReciveAwakeMsg();
        }
        /// <summary>
        /// Reverses an awakening. Unlike OnAwake, a failure returns without closing any panel, and
        /// success applies no currency change.
        /// </summary>
        protected override void OnRollbackAwake(Notifier notifier, RollbackAwake msg)
        {
            if (msg.Result != RollbackAwake.ErrorCode.None)
            {
                return;
            }
            SchemaDataMatch<Schema.Data.Character, Card> cardMatch = null;
            if (UserDataManager.Instance.CharacterDatas.TryGetValue(msg.UID, out cardMatch))
            {
                // The awake level is again set to the server's value, whatever the previous level
                // was.
                cardMatch.SchemaData.Awake = msg.CurAwake;
                cardMatch.Refresh();
            }

            PirateAwakePanel_New.OnReciveRollbackMsg();
        }
        #endregion

        #region [장비 진화]
        /// <summary>
        /// Evolves a piece of gear by consuming a material item. On failure the static
        /// ItemEvolutionPanel.Err handles the error display.
        /// </summary>
        protected override void OnEquipEvolution(Notifier notifier, EquipEvolution msg)
        {
            if (msg.Result != EquipEvolution.ErrorCode.None)
            {
                ItemEvolutionPanel.Err();

                return;
            }

            UserDataManager.Instance.SetCurrency(msg.Currency);

            PiratesManagePanel piratesManagePanel;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            SchemaDataMatch<Schema.Data.Character, Card> cardMatch = null;
            SchemaDataMatch<Schema.Data.Character, Item> itemMatch = null, materialMatch;

            // The material is looked up before it is removed below. Its card type later decides
            // which item on a character is evolved.
            UserDataManager.Instance.ItemDatas.TryGetValue(msg.MaterialUID, out materialMatch);

            // The source is first treated as a standalone item, whose rank goes up by one through
            // GetRank and SetRank, for example from 3 to 4.
            if (UserDataManager.Instance.ItemDatas.TryGetValue(msg.SourceUID, out itemMatch))
            {
                itemMatch.Data.SetRank(itemMatch.Data.GetRank() + 1);

                itemMatch.Refresh();

                //아이템 갱신
                if (piratesManagePanel != null)
                {
                    piratesManagePanel.rightItemListTap.RefreshSlot(msg.SourceUID);
                }
            }
            else if (UserDataManager.Instance.CharacterDatas.TryGetValue(msg.SourceUID, out cardMatch))
            {
                // When the source is a character, the material's card type picks the equipped
                // weapon or armor, which then gains one rank. The Accessory case changes no rank,
                // and a missing weapon or armor is skipped.
                switch (materialMatch.Data.metadata.CharType)
                {
                    case Enums.CardMeta.CardType.Weapon:
                        Item weapon = cardMatch.Data.Weaphon;
                        if (weapon != null)
                        {
                            weapon.SetRank(weapon.GetRank() + 1);
                        }
                       
                        break;
                    case Enums.CardMeta.CardType.Armor:
                        Item armor = cardMatch.Data.Armor;
                        if (armor != null)
                        {
                            armor.SetRank(armor.GetRank() + 1);
                        }
                        break;
                    case Enums.CardMeta.CardType.Accessory:
                        break;
                }

                cardMatch.Refresh();
            }

            // The material is always consumed. Its list slot is removed before its data.
            if (piratesManagePanel != null)
            {
                piratesManagePanel.rightItemListTap.RemoveSlot(msg.MaterialUID);
            }
            UserDataManager.Instance.RemoveItem(msg.MaterialUID);
           

            ItemEvolutionPanel.OnReciveMsg();
        }
        #endregion
        #region [아이템 강화]

        /// <summary>
        /// Enhances a weapon or armor with scrolls. On failure it cancels the enhance panel's
        /// pending state and shows the server error through PopUpServerErrorCode.
        /// </summary>
        protected override void OnEnhanceItem(Notifier notifier, EnhanceItem msg)
        {
            if (msg.Result != Schema.Enums.ErrorCode.Type.None)
            {
                ItemEnhancePanel panel = null;
                if (UIManager.Instance.TryGetPanel(out panel))
                {
                    panel.EnhanceCancel();
                }
                UserDataManager.PopUpServerErrorCode(msg.Result);
                
                return;
            }
            PiratesManagePanel piratesManagePanel = null;
            UIManager.Instance.TryGetPanel(out piratesManagePanel);

            SchemaDataMatch<Schema.Data.Character, Item> itemMatch;
            // The scroll stack is set to the server's ScrollCount. Only a count of exactly 0
            // removes it, from both the data and the two scroll lists.
            if (UserDataManager.Instance.ItemDatas.TryGetValue(msg.ScrollUID, out itemMatch))
            {
                itemMatch.SchemaData.Count = msg.ScrollCount;
                itemMatch.Refresh();

                ItemSelectScrollPanel selectScrollPanel = null;
                UIManager.Instance.TryGetPanel(out selectScrollPanel);

                if (msg.ScrollCount == 0)
                {
                    UserDataManager.Instance.RemoveItem(msg.ScrollUID, true);

                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightItemListTap.RemoveSlot(msg.ScrollUID);
                    }
                    if (selectScrollPanel != null)
                    {
                        selectScrollPanel.RemoveSlot(msg.ScrollUID);
                    }

                }
                else
                {
                    if (piratesManagePanel != null)
                    {
                        piratesManagePanel.rightItemListTap.RefreshSlot(msg.ScrollUID);
                    }
                    if (selectScrollPanel != null)
                    {
                        selectScrollPanel.RefreshSlot(msg.ScrollUID);
                    }
                }
                
                
            }


            SchemaDataMatch<Schema.Data.Character, Card> sourceCharacterMatch;
            // The target can be a crew member, whose equipped item of type msg.Type gets
            // ResultLevel, or a standalone item, handled below. The two lookups are independent,
            // so both run whenever the UID is found in each collection.
            if (UserDataManager.Instance.CharacterDatas.TryGetValue(msg.TargetUID, out sourceCharacterMatch))
            {
                // Only Weapon and Armor are handled. Any other type still refreshes the character
                // without changing a level.
                switch (msg.Type)
                {
                    case CharType.Type.Weapon:
                        sourceCharacterMatch.Data.Weaphon.SetLevel(msg.ResultLevel);
                        break;

                    case CharType.Type.Armor:
                        sourceCharacterMatch.Data.Armor.SetLevel(msg.ResultLevel);
                        break;
                }
                sourceCharacterMatch.Refresh();

                if (piratesManagePanel != null)
                {
                    piratesManagePanel.rightCharacterInfoTap.RefreshUI();
                    piratesManagePanel.rightCharacterListTap.RefreshSlot(msg.TargetUID);
                }
            }

            // For a standalone item, both the schema field WeaponLv and the item's Data level are
            // set to ResultLevel before Refresh.
            if (UserDataManager.Instance.ItemDatas.TryGetValue(msg.TargetUID, out itemMatch))
            {
                itemMatch.SchemaData.WeaponLv = msg.ResultLevel;
                itemMatch.Data.SetLevel(msg.ResultLevel);
                itemMatch.Refresh();

                if (piratesManagePanel != null)
                {
                    piratesManagePanel.rightItemListTap.RefreshSlot(msg.TargetUID);
                }
            }

            // The info panel is refreshed only if it is open, so it shows the new level.
            SimpleCardInfoPanel simpleCardInfoPanel = null;
            if (UIManager.Instance.TryGetPanel(out simpleCardInfoPanel))
            {
                simpleCardInfoPanel.RefreshUI();
            }

            UserDataManager.Instance.SetCurrency(msg.Currency);

            // The enhance panel receives the reply's Premium flag and EnhanceLevel after all the
            // data has been updated.
            ItemEnhancePanel.RecieveMessege(msg.Premium, msg.EnhanceLevel);
        }
        #endregion

        #region [캐논 강화]
        /// <summary>
        /// Upgrades the current ship's cannon stats. Short_Cost and Invalid_MetaData show OK
        /// popups, and any other failure returns silently.
        /// </summary>
        protected override void OnUpgradeCannon(Notifier notifier, UpgradeCannon msg)
        {
            if (msg.Result != UpgradeCannon.ErrorCode.None)
            {
                if (msg.Result == UpgradeCannon.ErrorCode.Short_Cost)
                {
                    UIPopup popup = UIManager.Instance.Create<UIPopup>();
                    var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                    setup.SetText(0, Enums.TextCategory.System, 120);
                }
                else if (msg.Result == UpgradeCannon.ErrorCode.Invalid_MetaData)
                {
                    UIPopup popup = UIManager.Instance.Create<UIPopup>();
                    var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                    setup.SetText(0, Enums.TextCategory.System, 4);
                }

                return;
            }

            // The three stat levels are taken directly from the reply and written to the current
            // ship's schema, followed by one Refresh.
            UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.AccuracyLevel = msg.Accuracy;
            UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.ImpactLevel = msg.Impact;
            UserDataManager.Instance.CurrentShipMatchDatas.SchemaData.PowerLevel = msg.Power;
            UserDataManager.Instance.CurrentShipMatchDatas.Refresh();

            // Gold and cash are written as ints straight to the properties. The money refresh
            // event is then fired explicitly.
            UserDataManager.Instance.GameMoney = (int)msg.Currency.Gold;
            UserDataManager.Instance.CashMoney = (int)msg.Currency.Cash;
            UserDataManager.Instance.OnRefreshGameMoney();


            // The upgrade panel is reset only after the new levels and money are in place.
            UIManager.Instance.Get<CannonUpgradePanel>().OnReset();

            // A fading confirmation text is looked up in the text table by the System category and
            // key 185.
            FadeTextPanel panel = UIManager.Instance.Show<FadeTextPanel>();
            panel.Init(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 185)));
        }
        #endregion

        #region [PvP 리플레이]
        protected override void OnLoadWorldPvPReplay(Notifier notifier, LoadWorldPvPReplay msg)
        {
        }
        #endregion



        /// <summary>
        /// Clears a trap's cooldown. Three failure paths each show a popup, with the default
        /// covering every code not listed.
        /// </summary>
        protected override void OnTrapCoolDownDecrease(Notifier notifier, TrapCoolDownDecrease msg)
        {
            if (msg.Result != Schema.Enums.ErrorCode.Type.None)
            {
                switch (msg.Result)
                {
                    case Schema.Enums.ErrorCode.Type.Invalid_MetaData:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 4);
                        }
                        break;
                    case Schema.Enums.ErrorCode.Type.Short_Cost:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 120);
                        }
                        break;

                    default:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 628);
                        }
                        break;
                }

                return;
            }

            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                // A success popup is shown before the data is updated.
                setup.SetText(0, Enums.TextCategory.System, 566);
            }

            // 갱신을 위한 메시지 처리
            UserDataManager.Instance.SetCurrency(msg.Currency);
            // The trap keeps its current level and only its cooldown becomes 0. For example, a
            // level 5 trap is written back as SetTrapLv(id, 5, 0).
            int lv = UserDataManager.Instance.GetTrapLv(msg.Id);

            UserDataManager.Instance.SetTrapLv(msg.Id, lv, 0);

            // 함정 창을 닫을 수 있으니 예외처리
            ObjUpgradePanel trapUI;
            // Either upgrade panel may be closed, so each is refreshed only when TryGetPanel finds
            // it.
            if (UIManager.Instance.TryGetPanel<ObjUpgradePanel>(out trapUI))
            {
                trapUI.RefreshUI();
            }

            MapToolMapObjectPanel mapObjectUI;
            if (UIManager.Instance.TryGetPanel<MapToolMapObjectPanel>(out mapObjectUI))
            {
                mapObjectUI.RefreshUI();
            }

        }


        #region 주술 강화 쿨탐감소
        /// <summary>
        /// 주술 강화 쿨탐감소
        /// </summary>
        protected override void OnSpellCoolDownDecrease(Notifier notifier, SpellCoolDownDecrease msg)
        {
            // Same flow as OnTrapCoolDownDecrease, applied to spells through GetSpellLv and
            // SetSpellLv.
            if (msg.Result != Schema.Enums.ErrorCode.Type.None)
            {
                switch (msg.Result)
                {
                    case Schema.Enums.ErrorCode.Type.Invalid_MetaData:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 4);
                        }
                        break;
                    case Schema.Enums.ErrorCode.Type.Short_Cost:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 120);
                        }
                        break;

                    default:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 628);
                        }
                        break;
                }

                return;
            }

            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                setup.SetText(0, Enums.TextCategory.System, 566);
            }

            // 갱신을 위한 메시지 처리
            UserDataManager.Instance.SetCurrency(msg.Currency);
            // The current spell level is kept and only the cooldown is reset. For example, a level
            // 3 spell becomes SetSpellLv(id, 3, 0).
            int lv = UserDataManager.Instance.GetSpellLv(msg.Id);

            UserDataManager.Instance.SetSpellLv(msg.Id, lv, 0);

            // 주술 강화 창을 닫을 수 있으니 예외처리
            SpellUpgradePanel spellUI;
            if (UIManager.Instance.TryGetPanel<SpellUpgradePanel>(out spellUI))
            {
                spellUI.RefreshUI();
            }

            MapToolSpellPanel mapSpellUI;
            if (UIManager.Instance.TryGetPanel<MapToolSpellPanel>(out mapSpellUI))
            {
                mapSpellUI.RefreshUI();
            }

        }
        #endregion



        #region [주술 강화]
        /// <summary>
        /// 주술 강화
        /// </summary>
        /// <param name="notifier"></param>
        /// <param name="msg"></param>
        protected override void OnUpgradeSpell(Notifier notifier, UpgradeSpell msg)
        {
            // InvalidMetaData and SpellIsInCoolDown return silently. The three NotEnough codes
            // first apply the reply's currency, so the displayed balances match the server, and
            // then show a popup. Any other code shows a generic popup.
            if (msg.Result != UpgradeSpell.ErrorCode.None)
            {
                switch (msg.Result)
                {
                    case UpgradeSpell.ErrorCode.InvalidMetaData:
                        break;
                    case UpgradeSpell.ErrorCode.NotEnoughGold:
                        {
                            UserDataManager.Instance.SetCurrency(msg.Currency); //갱신을 위해 재화를 바꿈

                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 4);
                        }
                        break;
                    case UpgradeSpell.ErrorCode.NotEnoughCash:
                        {
                            UserDataManager.Instance.SetCurrency(msg.Currency); //갱신을 위해 재화를 바꿈

                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 120);
                        }
                        break;
                    case UpgradeSpell.ErrorCode.NotEnoughSoul:
                        {
                            UserDataManager.Instance.SetCurrency(msg.Currency); //갱신을 위해 재화를 바꿈

                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 256);
                        }
                        break;
                    case UpgradeSpell.ErrorCode.SpellIsInCoolDown:
                        break;

                    default:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 628);
                        }
                        break;
                }

                return;
            }

            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                setup.SetText(0, Enums.TextCategory.System, 566);
            }

            // 갱신을 위한 메시지 처리
            UserDataManager.Instance.SetCurrency(msg.Currency);
            // Unlike the cooldown handler, the new level and cooldown both come from the reply.
            UserDataManager.Instance.SetSpellLv(msg.Id, msg.Level, msg.CoolDown);

            // 주술 강화 창을 닫을 수 있으니 예외처리
            SpellUpgradePanel spellUI;
            if (UIManager.Instance.TryGetPanel<SpellUpgradePanel>(out spellUI))
            {
                // OnUpgrade runs before RefreshUI, and only when the spell panel is open.
                spellUI.OnUpgrade();
                spellUI.RefreshUI();
            }

            MapToolSpellPanel mapSpellUI;
            if (UIManager.Instance.TryGetPanel<MapToolSpellPanel>(out mapSpellUI))
            {
                mapSpellUI.RefreshUI();
            }
        }
        #endregion

        /// <summary>
        /// 함정 강화
        /// </summary>
        /// <param name="notifier"></param>
        /// <param name="msg"></param>
        protected override void OnUpgradeTrap(Notifier notifier, UpgradeTrap msg)
        {
            // Same error handling as OnUpgradeSpell, using the trap error codes.
            if (msg.Result != UpgradeTrap.ErrorCode.None)
            {
                switch (msg.Result)
                {
                    case UpgradeTrap.ErrorCode.InvalidMetaData:
                        break;
                    case UpgradeTrap.ErrorCode.NotEnoughGold:
                        {
                            UserDataManager.Instance.SetCurrency(msg.Currency); //갱신을 위해 재화를 바꿈

                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 4);
                        }
                        break;
                    case UpgradeTrap.ErrorCode.NotEnoughCash:
                        {
                            UserDataManager.Instance.SetCurrency(msg.Currency); //갱신을 위해 재화를 바꿈

                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 120);
                        }
                        break;
                    case UpgradeTrap.ErrorCode.NotEnoughSoul:
                        {
                            UserDataManager.Instance.SetCurrency(msg.Currency); //갱신을 위해 재화를 바꿈

                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 256);
                        }
                        break;
                    case UpgradeTrap.ErrorCode.TrapIsInCoolDown:
                        break;

                    default:
                        {
                            UIPopup popup = UIManager.Instance.Create<UIPopup>();
                            var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                            setup.SetText(0, Enums.TextCategory.System, 628);
                        }
                        break;
                }

                return;
            }

            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                var setup = popup.Init(UIPopup.PopupStyle.CommonOk);
                setup.SetText(0, Enums.TextCategory.System, 566);
            }

            // 갱신을 위한 메시지 처리
            UserDataManager.Instance.SetCurrency(msg.Currency);
            // The new trap level and its cooldown come from the reply.
            UserDataManager.Instance.SetTrapLv(msg.Id, msg.Level, msg.CoolDown);

            // When the map tool scene exists, trap objects placed with this id are updated to the
            // new level there as well.
            if (Scene.MapToolScene.Instance != null)
            {
                Scene.MapToolScene.Instance.MapObjectChangeLv(msg.Id, msg.Level);
            }

            // 함정 창을 닫을 수 있으니 예외처리
            ObjUpgradePanel objUI;
            if (UIManager.Instance.TryGetPanel<ObjUpgradePanel>(out objUI))
            {
                objUI.RefreshUI();
            }

            MapToolMapObjectPanel mapObjectUI;
            if (UIManager.Instance.TryGetPanel<MapToolMapObjectPanel>(out mapObjectUI))
            {
                mapObjectUI.RefreshUI();
            }
        }

        // 함정 슬롯 갱신
        protected override void OnRefreshTrapSlot(Notifier notifier, RefreshTrapSlot msg)
        {
            // Every failure code returns without any feedback to the player.
            if (msg.Result != RefreshTrapSlot.ErrorCode.None)
            {
                switch (msg.Result)
                {
                    case RefreshTrapSlot.ErrorCode.LackGold:
                        break;

                    case RefreshTrapSlot.ErrorCode.InvalidTrapSlotUID:
                        break;
                }

                return;
            }

            Schema.Data.TrapSlot slot = msg.Slot;
        }

        // 함정 슬롯 추가
        protected override void OnAddTrapSlot(Notifier notifier, AddTrapSlot msg)
        {

        }

        // 프리셋 선택.
        protected override void OnSelectPreset(Notifier notifier, SelectPreset msg)
        {
            // This reply has no Result check. The selected slot is applied directly, and the map
            // tool's preset view is updated if that scene exists.
            UserDataManager.Instance.SeletPreset(msg.SelectSlot);

            if (Scene.MapToolScene.Instance != null)
            {
                Scene.MapToolScene.Instance.PresetChange();
            }
        }

        #region [조각 조합]

        /// <summary>
        /// Assembles a crew card from pieces. The card is added first, then the piece stack is
        /// reduced by the assembly cost.
        /// </summary>
        protected override void OnAssembleCard(Notifier notifier, AssembleCard msg)
        {
            if (msg.Result != AssembleCard.ErrorCode.None)
            {
                return;
            }
            // The new card is registered before the piece item is searched for, so it exists even
            // if the search below finds nothing.
            var match = UserDataManager.Instance.AddCard(msg.Character,true);
            
            Data.Item pieceItem = null;
            // The piece is found by its schema Id, meaning its kind, not its UID. The first entry
            // in ItemDatas enumeration order with that Id is used.
            foreach(var d in UserDataManager.Instance.ItemDatas)
            {
                if (d.Value.SchemaData.Id != msg.Id)
                    continue;

                pieceItem = d.Value.Data;
                break;
            }

            // When no piece stack is found, the new card stays added but no panel is shown and no
            // count changes.
            if (pieceItem == null)
                return;

            // The reward panel is opened before the piece count is reduced.
            UIManager.Instance.Show<OneCoinGetPanel>().Init(pieceItem, match);
            // The remaining count is computed locally from the piece metadata's Cost, not read
            // from the reply. For example, 25 pieces with a cost of 20 leaves 5, which refreshes
            // the stack, while 20 minus 20 removes it.
            int count = pieceItem.schemadata.Count - pieceItem.pieceMetadata.Cost;
            pieceItem.schemadata.Count = count;
            if (count <= 0)
            {
                UserDataManager.Instance.RemoveCard(pieceItem.schemadata.UID, true);
            }
            else
            {
                // Refresh runs only when pieces remain. At 0 or below the stack was removed above.
                pieceItem.Refresh();
            }

            // 해당 행사를 위한 메시징.
            PiratesManagePanel.RefreshByUserMessege(new UI.PiratesManage.ItemAssembleState.Result()
            {
                AddedCard = match,
                PieceItem = pieceItem,
            });
        }
        #endregion

        // 아이템 사용.
        protected override void OnUseBoostItem(Notifier notifier, UseBoostItem msg)
        {
            // Missing metadata shows a popup and returns without logging. Other failures are only
            // logged.
            if(msg.Result == UseBoostItem.ErrorCode.MetadataNotExist)
            {
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 330);
                return;
            }
            if (msg.Result != UseBoostItem.ErrorCode.None)
            {
                Util.Debug.Log(msg.Result);
                return;
            }

            PiratesManagePanel piratesManagePanel = null;

            // The item's list slot is removed only when the management panel is open.
            if (UIManager.Instance.TryGetPanel(out piratesManagePanel))
            {
                piratesManagePanel.rightItemListTap.RemoveSlot(msg.UID);                
            }

            UIManager.Instance.Hide<SimpleCardInfoPanel>();

            // The used boost item is removed after its info panel has been hidden.
            UserDataManager.Instance.RemoveItem(msg.UID, true);
        }

        protected override void OnEquipSkin(Notifier notifier, EquipSkin msg)
        {

        }
    }
}
