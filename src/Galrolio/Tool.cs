/*
 * Applies server messages that directly set the player's values: gold, cash, user level, rudder,
 * magic beer and honor each go straight into UserDataManager. One handler builds a new card, and
 * another sends the player back to the title scene.
 */
using Scene;

namespace Galrolio
{
    public class Tool : Schema.Module.Tool
    {
        public Tool()
        {

        }
        protected override void OnSetGold(Engine.Framework.Notifier notifier, Message.Module.Tool.SetGold msg)
        {
            UserDataManager.Instance.SetGameMoney(msg.Gold);
        }
        protected override void OnSetCash(Engine.Framework.Notifier notifier, Message.Module.Tool.SetCash msg)
        {
            UserDataManager.Instance.SetCashMoney(msg.Cash);
        }
        protected override void OnSetUserLevelToMax(Engine.Framework.Notifier notifier, Message.Module.Tool.SetUserLevelToMax msg)
        {
            UserDataManager.Instance.UserLevel = msg.UserLevel;
        }

        /// <summary>
        /// Non-success results are dropped. The character is built from the message fields, and its
        /// Rank is taken from the card table. If the id has no table row, an error is logged and no
        /// card is added, so AddCard only ever receives a ranked character.
        /// </summary>
        protected override void OnCreateCharacter(Engine.Framework.Notifier notifier, Message.Module.Tool.CreateCharacter msg)
        {
            if (msg.Result != Message.Module.Tool.CreateCharacter.ErrorCode.Success)
            {
                return;
            }
            var character = new Schema.Data.Character();
            character.Id = msg.Id;
            character.Exp = msg.Exp;
            character.Weapon = msg.Weapon;
            character.UID = msg.UID;
            Metadata.Card data = TableDataManager.GetMetadata<Metadata.Card>(msg.Id);
            if (data == null)
            {
                Util.Debug.LogError("Could not find table. | id : " + msg.Id);
                return;
            }
            character.Rank = data.Rank;
            UserDataManager.Instance.AddCard(character, true);
        }
        /// <summary>
        /// Deleting the account only loads the title scene; no local data is touched in this
        /// handler.
        /// </summary>
        protected override void OnDeleteAccount(Engine.Framework.Notifier notifier, Message.Module.Tool.DeleteAccount msg)
        {
            AuthenticationManager.Instance.ToTitleScene();
        }

        protected override void OnSetRudder(Engine.Framework.Notifier notifier, Message.Module.Tool.SetRudder msg)
        {
            UserDataManager.Instance.Rudder = msg.Rudder;
        }

        protected override void OnSetMagicBeer(Engine.Framework.Notifier notifier, Message.Module.Tool.SetMagicBeer msg)
        {
            UserDataManager.Instance.SetMagicBeer(msg.MagicBeer);
        }

        protected override void OnSetHonor(Engine.Framework.Notifier notifier, Message.Module.Tool.SetHonor msg)
        {
            UserDataManager.Instance.Honor = msg.Honor;
        }
    }
}
