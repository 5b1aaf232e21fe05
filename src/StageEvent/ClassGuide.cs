/*
 * Shows the class tutorial panel for a class number, enlarges every character's gauge and turns
 * off the deck panel's gunpowder tip. A class number of 10000 hides the panel instead.
 */
using UnityEngine;

namespace StageEvent
{
    public class ClassGuide : StageEvent
    {
        int iClass;

        public ClassGuide()
        {
        }

        public override void Init(string[] paramStrins)
        {
            iClass = int.Parse(paramStrins[1]);
        }

        public override void Start()
        {
            // The 10000 case returns before any gauge or deck panel setting is touched.
            if (iClass == 10000)
            {
		        UIManager.Instance.Hide<UI.TutoClassPanel>();
                return;
            }

            UI.TutoClassPanel classPanel = UIManager.Instance.Show<UI.TutoClassPanel>();
            classPanel.ActiveClass(iClass);

            // Every character's gauge gets the same uniform 1.7 scale on all three axes.
            Vector3 guageScale = new Vector3(1.7f, 1.7f, 1.7f);
            foreach (var character in CharacterManager.Instance.CharacterList)
            {
                character.guage.SetScaleGuage(guageScale);
            }

            UI.InGameDeckPanel deckPanel = null;

            // The gunpowder tip is changed only when TryGetPanel finds a deck panel.
            if(UIManager.Instance.TryGetPanel<UI.InGameDeckPanel>(out deckPanel))
            {
                deckPanel.visibleGunpowderTip = false;
            }
        }
    }
}
