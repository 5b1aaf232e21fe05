/*
 * Attaches a normal speech bubble showing Dial text to the first character whose table id matches.
 * Check reports false for as long as that bubble exists.
 */
using UnityEngine;
using Enums;
using Metadata;
using UI;
using Util;

namespace StageEvent
{
    public class Dial : StageEvent
    {
        UISpeechBubble speechBubble;
        Text metadata;
        int characterId;
        string bubbleImageName;

        public Dial()
        {
        }

        public override void Init(string[] paramStrins)
        {
            characterId = int.Parse(paramStrins[1]);

            bubbleImageName = paramStrins[2];

            int textId = int.Parse(paramStrins[3]);
            string file = paramStrins[4];

            // Index 1 is the character table id, index 2 the bubble image name and index 3 the
            // Dial text id.
            metadata = TableDataManager.GetMetadata<Text>(new Text.Key((TextCategory)TextCategory.Dial, textId));
        }

        public override void Start()
        {
            // Null entries are skipped and only the first match gets a bubble. When nothing
            // matches, no bubble is made and Check returns true at once.
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character == null)
                    continue;

                if (character.metadata.Id == characterId)
                {
                    speechBubble = UIManager.Instance.Create<UISpeechBubble>();

                    // SyncPosition is bound to the character's GameObject, so the bubble follows
                    // that character.
                    SyncPosition syncPos = speechBubble.gameObject.GetComponent<SyncPosition>();
                    syncPos.Init(character.gameObject, false);
                    speechBubble.Init(UISpeechBubble.BubbleType.Normal, bubbleImageName, metadata);
                    return;
                }
            }
        }

        public override bool Check()
        {
            // A destroyed Unity object compares equal to null, so Check turns true once the bubble
            // has been destroyed.
            if (speechBubble != null)
            {
                return false;
            }
            return true;
        }
    }
}
