/*
 * Shows a normal speech bubble with Dial text on the first character whose table id matches.
 * Unlike Dial, its Check reports completion immediately, whatever state the bubble is in.
 */
using UnityEngine;
using Enums;
using Metadata;
using UI;
using Util;

namespace StageEvent
{
    public class DialOverlap : StageEvent
    {
        UISpeechBubble speechBubble;
        Text metadata;
        int characterId;
        string bubbleImageName;

        public DialOverlap()
        {
        }

        public override void Init(string[] paramStrins)
        {
            characterId = int.Parse(paramStrins[1]);

            bubbleImageName = paramStrins[2];

            int textId = int.Parse(paramStrins[3]);
            string file = paramStrins[4];

            // Index 1 is the character id, 2 the bubble image and 3 the Dial text id.
            metadata = TableDataManager.GetMetadata<Text>(new Text.Key((TextCategory)TextCategory.Dial, textId));
        }

        public override void Start()
        {
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character.metadata.Id == characterId)
                {
                    speechBubble = UIManager.Instance.Create<UISpeechBubble>();

                    SyncPosition syncPos = speechBubble.gameObject.GetComponent<SyncPosition>();
                    syncPos.Init(character.gameObject, false);
                    speechBubble.Init(UISpeechBubble.BubbleType.Normal, bubbleImageName, metadata);
                    // The break stops the search at the first match, so at most one bubble is
                    // created.
                    break;
                }
            }
        }

        public override bool Check()
        {
            // Returns true whether or not a bubble was created or is still showing.
            return true;
        }
    }
}
