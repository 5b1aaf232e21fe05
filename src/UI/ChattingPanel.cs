/*
 * Guild chat window backed by a static cache that outlives the panel. OnChatList and OnChat fill
 * the cache from network messages; OnChat also appends the line to an open panel, or raises
 * HaveNewChatting when none is open. Start clears that flag and replays the cache into slots.
 * SendChatting sends the typed text behind a cooldown counted in FixedUpdate.
 */
using Message.Module.Guild;
using Message.Module.Synchronize;
using System;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using static UIManager;

namespace UI
{
    [UIAtt("ChattingPanel")]
    public class ChattingPanel : UI
    {
        [SerializeField]
        private ChattingTextSlot textPrefab;

        [SerializeField]
        protected Transform listParent;

        [SerializeField]
        private InputField enterText;

        [SerializeField]
        private Text GuildName;

        private List<ChattingTextSlot> listChatting = new List<ChattingTextSlot>();
        /// <summary>
        /// Starts at 1 so the first message can go out immediately; it is reset to 0 on each send.
        /// </summary>
        private float sendtime = 1.0f;

        /// <summary>
        /// Keyed by chat number, so iteration runs in ascending number order and index 0 holds the
        /// lowest number.
        /// </summary>
        public static SortedList<long, GuildChat.Data> chatDatas = new SortedList<long, GuildChat.Data>();
        public static bool HaveNewChatting = false;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            UIManager.Instance.Hide<ChattingPanel>();
        }

        private void Start()
        {
            HaveNewChatting = false;
            textPrefab.gameObject.SetActive(false);
            if (UserDataManager.Instance.GuildData != null)
            {
                GuildName.text = UserDataManager.Instance.GuildData.Name;
            }

            // Cached lines are replayed with timestamp 0, so no time is appended to them.
            foreach (var data in chatDatas)
            {
                AddChatting(data.Value.Nick, data.Value.Message, data.Value.Grade, 0);
            }
        }

        public static void OnChatList(GuildChat chatList)
        {
            foreach (var data in chatList.Chats)
            {
                if (chatDatas.ContainsKey(data.No))
                    continue;

                chatDatas.Add(data.No, data);
            }

            // Trims from the lowest chat numbers until 30 remain; e.g. with 32 cached entries
            // numbered 1 to 32, entries 1 and 2 are dropped.
            while (chatDatas.Count > 30)
            {
                chatDatas.RemoveAt(0);
            }
        }

        public static void OnChat(Chat chat)
        {
            // A chat number already cached is ignored, so a repeated message neither adds a line
            // nor raises the flag.
            if (chatDatas.ContainsKey(chat.ChatNo) == false)
            {
                chatDatas.Add(chat.ChatNo, new GuildChat.Data
                {
                    No = chat.ChatNo,
                    Nick = chat.Nick,
                    Grade = chat.Grade,
                    Message = chat.Message
                });

                ChattingPanel panel = null;
                if (UIManager.Instance.TryGetPanel(out panel))
                {
                    panel.AddChatting(chat.Nick, chat.Message, chat.Grade);
                }
                else
                {
                    HaveNewChatting = true;
                }
            }

            while (chatDatas.Count > 30)
            {
                chatDatas.RemoveAt(0);
            }
        }

        public void Refresh()
        {

        }

        void FixedUpdate()
        {
            // Adds 0.04 per fixed step, so after a send roughly 25 fixed steps must pass before
            // sendtime reaches 1 again.
            sendtime += 0.04f;
        }
		
        public void AddChatting(string nick, string text, Schema.Enums.GuildGrade.Type grade = Schema.Enums.GuildGrade.Type.None, long timestamp = 0)
        {
            if (string.IsNullOrEmpty(nick))
            {
                nick = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText();
            }

            var curChatting = Instantiate(textPrefab);

            if (curChatting == null)
                return;

            curChatting.transform.SetParent(listParent, false);

            string now = string.Empty;
            if (timestamp != 0)
            {
                // The timestamp is read as DateTime ticks and converted to local time before it is
                // compared with the current time.
                DateTime NowTime = new DateTime(timestamp).ToLocalTime();
                DateTime EndTime = DateTime.Now;

                double diff = (EndTime - NowTime).TotalDays;

                // A line more than one day old shows month and day, exactly one day uses a day
                // prefix, and anything else shows only the time; the result is appended after the
                // message.
                if (diff > 1)
                {
                    now = NowTime.ToString("MM/dd HH:mm:ss");
                }
                else if (diff == 1)
                {
                    now = "어제 " + NowTime.ToString("HH:mm:ss");
                }
                else
                {
                    now = NowTime.ToString("HH:mm:ss");
                }

               
                text = string.Format("{0} {1}", text, now);
            }
            
            curChatting.Init(nick, text, grade);
            curChatting.gameObject.SetActive(true);

            listChatting.Add(curChatting);
        }

        public void SendChatting()
        {
            if (string.IsNullOrEmpty(enterText.text) || enterText.text == "\n")
            {
                return;
            }

            // Inside the cooldown a local System line is shown instead of sending, and the typed
            // input is kept.
            if (sendtime < 1.0f)
            {
                AddChatting("System", "잠시후에 채팅을 입력하세요");
                return;
            }

            sendtime = 0.0f;
            var sendProtocol = new Message.Module.Guild.Chat()
            {
                Message = enterText.text
            };

            Galrolio.Network.Write(sendProtocol, false);
            // The input is cleared after writing; nothing is added to the local list here.
            enterText.text = string.Empty;
        }
    }
}
