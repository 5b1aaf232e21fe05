/*
 * Shows the extension popup texts for one level, with that level shown in every level image.
 * SetLevel clamps the level to the ExtensionPopup MinLv..MaxLv range and redraws. RefreshUI sorts
 * that level's ExtensionPopup records into Top (main) and Bottom (sub) lists, then shows exactly
 * one of three layouts depending on how many sub entries there are. Awake starts at the user's
 * level and disables the component, so FixedUpdate runs only once something enables it. It then
 * redraws once after 2.5 seconds and disables itself again. Closing plays the shared close
 * animation before UIManager hides the panel.
 */
using Enums;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// 본편/ 팝업 보상 팝업
    /// </summary>
    [UIManager.UIAtt("UIExtensionClear")]
    public class UIExtensionClear : UI
    {
        /// <summary>
        /// Only touched by DontDisplayEffect, which hides it.
        /// </summary>
        [SerializeField]
        private Effect.BaseEffect ClearEffect;

        // 메인딸린 팝업
        [SerializeField]
        private GameObject mainPopup;
        // 메인만 있을때
        [SerializeField]
        private GameObject Popup0;
        /// <summary>
        /// Every entry shows the same clamped curLevel.
        /// </summary>
        [SerializeField]
        private UIImageText[] curLevelImageList;
        [SerializeField]
        private Text[] mainTextList0;
        // 보조팝업 3개 일때
        [SerializeField]
        private GameObject Popup3;
        [SerializeField]
        private Text[] mainTextList3;
        [SerializeField]
        private Text[] subTextList3;
        // 보조팝업 6개 일때
        [SerializeField]
        private GameObject Popup6;
        [SerializeField]
        private Text[] mainTextList6;
        [SerializeField]
        private Text[] subTextList6;

        /// <summary>
        /// Only ever increased, in FixedUpdate.
        /// </summary>
        private float timeCounter = 0.0f;
        /// <summary>
        /// Kept within MinLv..MaxLv by SetLevel.
        /// </summary>
        private int curLevel = 0;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            // Escape takes the same animated path as the close button.
            OnClickClose();
        }

        private void Awake()
        {
            // The first redraw happens here, before the component is disabled.
            SetLevel(UserDataManager.Instance.UserLevel);
            // A disabled MonoBehaviour gets no FixedUpdate calls, so the delayed redraw waits
            // until the component is enabled.
            enabled = false;
        }

        public void DontDisplayEffect()
        {
            ClearEffect.gameObject.SetActive(false);
        }

        void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step; with a 0.02 s step, 125
            // ticks reach 2.5.
            timeCounter += Time.deltaTime;
            if (timeCounter >= 2.5f)
            {
                RefreshUI();
                enabled = false;
            }
        }

        /// <summary>
        /// 레벨을 적당한걸로 맞추고 화면 갱신
        /// </summary>
        public void SetLevel(int level)
        {
            curLevel = level;
            // The upper clamp runs last, so if MinLv were 1 and MaxLv 10, SetLevel(0) gives 1 and
            // SetLevel(12) gives 10.
            curLevel = Mathf.Max(curLevel, Metadata.ExtensionPopup.MinLv);
            curLevel = Mathf.Min(curLevel, Metadata.ExtensionPopup.MaxLv);
            RefreshUI();
        }

        public override void RefreshUI()
        {
            {
                mainPopup.SetActive(true);
                for (int i = 0; i < curLevelImageList.Length; i++)
                {
                    curLevelImageList[i].SetNum(curLevel);
                }
            

                // 보조팝업 데이터를 리스트(main, sub)에 옮겨담기
                List<Metadata.ExtensionPopup> mainList = new List<Metadata.ExtensionPopup>();
                List<Metadata.ExtensionPopup> subList = new List<Metadata.ExtensionPopup>();

                // Records at other levels are skipped, and types other than Bottom and Top fall
                // through the switch and are dropped.
                ArrayList array = TableDataManager.GetMetadatas<Metadata.ExtensionPopup>();
                foreach (Metadata.ExtensionPopup a in array)
                {
                    if (a.Lv != curLevel)
                    {
                        continue;
                    }

                    switch (a.Type)
                    {
                        case ExtensionPopupType.Bottom:
                            subList.Add(a);
                            break;
                        case ExtensionPopupType.Top:
                            mainList.Add(a);
                            break;
                    }
                }

                // All three layouts are hidden first, so only the branch below turns one back on.
                Popup0.SetActive(false);
                Popup3.SetActive(false);
                Popup6.SetActive(false);

                // 메인팝업만 있을 때
                if (subList.Count == 0)
                {
                    Popup0.SetActive(true);
                    // Slots beyond the number of main entries are hidden, and main entries beyond
                    // the number of slots are not shown.
                    for (int i = 0; i < mainTextList0.Length; i++)
                    {
                        if (i < mainList.Count)
                        {
                            mainTextList0[i].gameObject.SetActive(true);
                            mainTextList0[i].text = mainList[i].TextMeta.GetText();
                        }
                        else
                        {
                            mainTextList0[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (subList.Count <= 3)
                {
                    // 보조팝업 3개일때
                    Popup3.SetActive(true);
                    // Chosen for one to three sub entries.
                    for (int i = 0; i < mainTextList3.Length; i++)
                    {
                        if (i < mainList.Count)
                        {
                            mainTextList3[i].gameObject.SetActive(true);
                            mainTextList3[i].text = mainList[i].TextMeta.GetText();
                        }
                        else
                        {
                            mainTextList3[i].gameObject.SetActive(false);
                        }
                    }
                    // The sub slots fill in the order the records appear in the table.
                    for (int i = 0; i < subTextList3.Length; i++)
                    {
                        if (i < subList.Count)
                        {
                            subTextList3[i].gameObject.SetActive(true);
                            subTextList3[i].text = subList[i].TextMeta.GetText();
                        }
                        else
                        {
                            subTextList3[i].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // 보조팝업 6개일때
                    Popup6.SetActive(true);
                    // Chosen for four or more sub entries; any beyond the length of subTextList6
                    // are not shown.
                    for (int i = 0; i < mainTextList6.Length; i++)
                    {
                        if (i < mainList.Count)
                        {
                            mainTextList6[i].gameObject.SetActive(true);
                            mainTextList6[i].text = mainList[i].TextMeta.GetText();
                        }
                        else
                        {
                            mainTextList6[i].gameObject.SetActive(false);
                        }
                    }
                    for (int i = 0; i < subTextList6.Length; i++)
                    {
                        if (i < subList.Count)
                        {
                            subTextList6[i].gameObject.SetActive(true);
                            subTextList6[i].text = subList[i].TextMeta.GetText();
                        }
                        else
                        {
                            subTextList6[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public void OnClickClose()
        {
            // Close runs as the callback once the close animation ends.
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        private void Close()
        {
            UIManager.Instance.Hide<UIExtensionClear>();
        }

        public void ChangeLevel(int value)
        {
            // With curLevel 5, ChangeLevel(-1) shows level 4; repeated steps stop at MinLv or
            // MaxLv because SetLevel clamps.
            SetLevel((curLevel + value));
        }
    }
}
