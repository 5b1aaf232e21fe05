/*
 * Loading screen that also shows one tip image with matching texts, while keeping itself on top
 * with the FadePanel just below it. SettingTip picks a tip, either at random or from a saved
 * tutorial tip, and SetTipImg activates that image and fills the texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("LoadingTipPanel")]
    public class LoadingTipPanel : UI
    {
        private FadePanel fade;

        [SerializeField]
        private GameObject[] TipImgList;

        [SerializeField]
        private Util.TableText Tiptext_Main;

        [SerializeField]
        private Util.TableText Tiptext_Sub;

        [SerializeField]
        public Text textLoadingProgress;

        private void Awake()
        {
            if (UIManager.Instance.TryGetPanel<FadePanel>(out fade))
            {
                fade.enabled = fade != null;
            }
        }

        private void Update()
        {
            if (fade != null)
            {
                //fade transform
                fade.transform.SetSiblingIndex(transform.parent.childCount - 1);
            }
            transform.SetSiblingIndex(transform.parent.childCount);
        }

        public void SettingTip()
        {
            // The integer Range excludes its upper bound, giving 0 to Length-1; with an empty list
            // it returns 0, which SetTipImg then ignores.
            int rand = UnityEngine.Random.Range(0, TipImgList.Length);

            // A saved value other than -1 replaces the random pick.
            if (GlobalSave.Instance.TutorialTip != -1)
            {
                rand = GlobalSave.Instance.TutorialTip;
            }

            SetTipImg(rand); ;
        }

        public void SetTipImg(int tipId)
        {
            // Ids at or past the list length are ignored.
            if (TipImgList.Length <= tipId)
            {
                return;
            }
            // Only activates the chosen image; the other images keep their current state.
            TipImgList[tipId].SetActive(true);

            // Text ids are one-based: tip 0 uses entry 1 for both texts.
            Tiptext_Main.Init(Enums.TextCategory.LoadingTipMain, tipId + 1);
            Tiptext_Sub.Init(Enums.TextCategory.LoadingTipSub, tipId + 1);

        }
    }
}
