/*
 * Shows a cloud speech bubble over the first character with a matching table id and destroys it
 * after a delay. The string-array Init reads the delay from the parameters and leaves Check
 * returning true at once. The int Init sizes the delay from the text length and makes Check count
 * that delay down every frame. TalkPopup is a static one-shot helper that shows a bubble for a
 * fixed three seconds.
 */
using UnityEngine;
using Enums;
using Metadata;
using UI;
using Util;

namespace StageEvent
{
    public class DialCloud : StageEvent
    {
        UISpeechBubble speechBubble;
        Text metadata;
        int characterId;
        string bubbleImageName;

        float tick;
        
        bool TimeCheck;

        public DialCloud()
        {
        }

        public override void Init(string[] paramStrins)
        {
            characterId = int.Parse(paramStrins[1]);

            bubbleImageName = paramStrins[2];

            int textId = int.Parse(paramStrins[3]);
            // Index 4 is in hundredths of a second, so 150 gives a bubble lifetime of 1.5 seconds.
            tick = 0.01f * int.Parse(paramStrins[4]);
            string file = paramStrins[5];

            metadata = TableDataManager.GetMetadata<Text>(new Text.Key((TextCategory)TextCategory.Dial, textId));
        }

        public void Init(int charId, int tableId, int t)
        {
            characterId = charId;

            tick = 0.01f * t;

            metadata = TableDataManager.GetMetadata<Text>(new Text.Key((TextCategory)TextCategory.Dial, tableId));

			int strLen = metadata.GetText().Length;
			// This replaces the tick derived from t. A 12-character text gives 0.08 × (12 + 18) =
			// 2.4 seconds, and even an empty text gives 1.44 seconds.
			tick = 0.08f * (strLen + 18);

            // Only this overload sets TimeCheck, so only this setup makes Check wait out tick.
            TimeCheck = true;
        }

        public override void Start()
        {
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character == null)
                    continue;

                if (character.metadata.Id == characterId)
                {
                    speechBubble = UIManager.Instance.Create<UISpeechBubble>();

                    SyncPosition syncPos = speechBubble.gameObject.GetComponent<SyncPosition>();
                    syncPos.Init(character.gameObject, false);
                    speechBubble.Init(UISpeechBubble.BubbleType.Cloud, bubbleImageName, metadata);

                    // Destroy takes tick's current value, so Check's later countdown of tick does
                    // not change this timer.
                    GameObject.Destroy(speechBubble.gameObject, tick);
                    break;
                }
            }

        }

        public static void TalkPopup(int charId, int talkId)
        {
            Text metaInfo = TableDataManager.GetMetadata<Text>(new Text.Key((TextCategory)TextCategory.Dial, talkId));

            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character == null)
                    continue;

                if (character.metadata.Id == charId)
                {
                    UISpeechBubble speechBubble = UIManager.Instance.Create<UISpeechBubble>();

                    SyncPosition syncPos = speechBubble.gameObject.GetComponent<SyncPosition>();
                    syncPos.Init(character.gameObject, false);
                    // The bubble is given an empty image name and a fixed lifetime of 3 seconds.
                    speechBubble.Init(UISpeechBubble.BubbleType.Cloud,"" , metaInfo);

                    GameObject.Destroy(speechBubble.gameObject, 3f);
                    return;
                }
            }
        }

        public override bool Check()
        {
            if (TimeCheck == false)
                return true;

            // Time.deltaTime is the duration of the last frame, so tick tracks real seconds only
            // when Check is called once per frame.
            tick -= Time.deltaTime;

            if (tick < 0)
            {
                return true;
            }

            return false;
        }
    }
}
