/*
 * Pushes a cannon-block value onto the in-game deck panel and, when one exists, onto the cannon of
 * that panel's current ship.
 */
using UnityEngine;

namespace StageEvent
{
    public class BlockCannonChange : StageEvent
    {
        int block;

        public BlockCannonChange() { }

        public override void Init(string[] paramStrins)
        {
            block = int.Parse(paramStrins[1]);
        }

        public override void Start()
        {
            UI.InGameDeckPanel deckPanel = UIManager.Instance.Get<UI.InGameDeckPanel>();

            if (deckPanel == null)
                return;

            // This is stored on the panel before the ship checks, so the panel holds it even when
            // there is no ship or cannon to update.
            deckPanel.BlockCannonChange = block;

            if (deckPanel.CurrentShip == null 
                || deckPanel.CurrentShip.CharacterCannon == null)
                return;

            deckPanel.CurrentShip.CharacterCannon.BlockCannonChange = block;
        }
    }
}
