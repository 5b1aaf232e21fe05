/*
 * Fills one chat line: shows the sender's nickname followed by " : ", picks a grade icon from the
 * guild grade, and replaces every banned word from the word metadata table with "***" before
 * showing the message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static UIManager;

    public class ChattingTextSlot : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] gradesSpriates;

        [SerializeField]
        private Image gradesImage;

        [SerializeField]
        private Text nickName;

        [SerializeField]
        private Text text;

        public void Init(string nick, string contents, Schema.Enums.GuildGrade.Type grade)
        {
            nickName.text = nick + " : ";

            // Leader, Officer and Commander map to sprites 0, 1 and 2; every other grade,
            // including None, uses sprite 3, so the array needs at least four entries.
            switch (grade)
            {
                case Schema.Enums.GuildGrade.Type.Leader:
                    gradesImage.sprite = gradesSpriates[0];
                    break;

                case Schema.Enums.GuildGrade.Type.Officer:
                    gradesImage.sprite = gradesSpriates[1];
                    break;

                case Schema.Enums.GuildGrade.Type.Commander:
                    gradesImage.sprite = gradesSpriates[2];
                    break;

                default:
                    gradesImage.sprite = gradesSpriates[3];
                    break;
            }

            var bannedWords = TableDataManager.GetMetadatas<Metadata.Akarolls>();
            
            // Replacements run in table order and match case-sensitively, and a banned word inside
            // a longer word is masked too.
            for (int i = 0; i < bannedWords.Count; i++)
            {
                contents = contents.Replace((bannedWords[i] as Metadata.Akarolls).TXT, "***");
            }
            

            text.text = contents;
        }
    }
