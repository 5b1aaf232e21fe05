/*
 * One grade entry of the merge picker. Init counts owned characters usable as material for that
 * grade and colors the count and cost red when short. Onclick either explains the shortfall in a
 * popup or starts the manage panel's combine state for that grade, then hides the picker.
 */
using Data;
using Metadata;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class PirateCombineSelectPanelSlot : MonoBehaviour
    {
        [SerializeField]
        Transform coinSpot;

        [SerializeField]
        UnityEngine.UI.Text needMaterialNum;
        [SerializeField]
        UnityEngine.UI.Text haveMaterialNum;
        [SerializeField]
        UIImageText cost;

        Combine combineMeta;
        /// <summary>
        /// Accumulated in Init and compared with the table's Material count in Onclick.
        /// </summary>
        int haveMaterialCount;

        public void Init(Combine combineMeta)
        {
            this.combineMeta = combineMeta;
            foreach (var iter in UserDataManager.Instance.CharacterDatas)
            {
                // A counted card matches the grade and is neither a favorite nor in a preset. For
                // example, with Material 3 and two such cards, the count shows 2 in red.
                if (iter.Value.Data.Rank.Grade != combineMeta.Rank)
                {
                    continue;
                }
                if (iter.Value.SchemaData.Favorite)
                {
                    continue;
                }
                if (UserDataManager.Instance.IsInPreset(iter.Key))
                {
                    continue;
                }

                ++haveMaterialCount;
            }
            if (haveMaterialCount < combineMeta.Material)
            {
                haveMaterialNum.color = Color.red;
            }
            haveMaterialNum.text = haveMaterialCount.ToString();
            needMaterialNum.text = combineMeta.Material.ToString();

            if ((int)UserDataManager.Instance.GameMoney < combineMeta.Gold)
            {
                cost.FontColor = Color.red;
            }
            cost.SetNum(combineMeta.Gold);

            UICoin2D coin = UIManager.Instance.Create<UICoin2D>();
            // The coin shows only the grade, not a specific character.
            coin.InitGrade(combineMeta.Rank);
            coin.transform.SetParent(coinSpot, false);
        }

        public void Onclick()
        {
            // Either shortage opens the same popup, showing both rows.
            if ((int)UserDataManager.Instance.GameMoney < combineMeta.Gold || haveMaterialCount < combineMeta.Material)
            {
                // 재료 또는 골드 부족
                Popup.NeedMaterial popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.NeedMaterial) as Popup.NeedMaterial;
                if (popup == null)
                {
                    return;
                }
                // {0} 등급 세력이 |n개 이상 필요합니다.
                Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 634));
                if (text == null)
                {
                    return;
                }
                popup.SetText(0, Enums.TextCategory.System, 639);
                // Row 0 shows held against needed materials, labeled with text 634 filled in with
                // the grade. Row 1 shows current gold against the cost.
                popup.SetPrice(0, text.GetSubstituteText(combineMeta.Rank), haveMaterialCount, combineMeta.Material);
                popup.SetPrice(1, Enums.Common.Currency.Gold, (int)UserDataManager.Instance.GameMoney, combineMeta.Gold);
            }
            else
            {
                // If the manage panel is already in the combine state, that state is restarted
                // with this row; otherwise the panel is switched into it. The manage panel must be
                // open.
                PiratesManage.PiratesManagePanel panel = UIManager.Instance.Get<PiratesManage.PiratesManagePanel>();

                // 초기화
                if (panel.CurState.GetType() == typeof(PiratesManage.PirateCombineState))
                {
                    (panel.CurState as PiratesManage.PirateCombineState).OnStartState(combineMeta);
                }
                else
                {
                    panel.ChangeState(typeof(PiratesManage.PirateCombineState), combineMeta, true);
                }

                UIManager.Instance.Hide<PirateCombineSelectPanel>();
            }
        }
    }
}
