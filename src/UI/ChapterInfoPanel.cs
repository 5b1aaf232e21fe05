/*
 * Shows the state of a LogbookPanel's current chapter: Init stores that panel, and each RefreshUI
 * reads its clear flag, difficulty and chapter to set the clear marks and the chapter name.
 */
using UnityEngine;
using Util;
using UnityEngine.UI;
using Scene;

namespace UI
{
    /// <summary>
    /// 로그북 에픽 퀘스트의 정보를 출력해주는 UI 패널.
    /// </summary>
    public class ChapterInfoPanel : UI
    {
        [SerializeField]
        private TableText chapterNameText;

        [SerializeField]
        private GameObject normalClearMark;

        [SerializeField]
        private GameObject hardClearMark;

        [SerializeField]
        private Image image;

        /// <summary>
        /// Set only by Init; RefreshUI uses it without a null check, so Init must run before the
        /// first refresh.
        /// </summary>
        private LogbookPanel logPanel;

        public void Init(LogbookPanel logPanel)
        {
            this.logPanel = logPanel;
        }

        public override void RefreshUI()
        {
            //난이도에 대한 체크   
            normalClearMark.SetActive(false);
            hardClearMark.SetActive(false);

            // Both marks are hidden first so a mark from an earlier refresh does not stay;
            // difficulty 0 shows the normal mark, 1 the hard mark, and any other value leaves both
            // hidden.
            if (logPanel.IsClear == true)
            {
                switch (logPanel.CurrentDifficult)
                {
                    case 0:
                        {
                            normalClearMark.SetActive(true);
                        }
                        break;
                    case 1:
                        {
                            hardClearMark.SetActive(true);
                        }
                        break;
                }
            }

            //출력
            if (logPanel.CurrentChapter != null)
            {
                chapterNameText.Init(logPanel.CurrentChapter.Name);
            }        
        }      
    }   
}
