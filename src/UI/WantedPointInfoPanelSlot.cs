/*
 * Fills one rank row from a WantedRank entry: border sprite and name colour chosen by rank id,
 * then the name, icon and required points, plus a rate line when the rate is below 100.
 */
using Schema;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class WantedPointInfoPanelSlot : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] rankBordSprites;

        [SerializeField]
        private Color[] rankNameColors;

        [SerializeField]
        private Image rankBordImage;

        [SerializeField]
        private Image rankImage;

        [SerializeField]
        private Text rankNameText;

        [SerializeField]
        private Text scoreText;

        [SerializeField]
        private Text rateText;
        
        public void Init(Metadata.WantedRank wantedRank)
        {
            // Ids are one-based: rank 1 uses element 0, so both arrays need at least as many
            // entries as the highest rank id.
            rankBordImage.sprite = rankBordSprites[wantedRank.Id - 1];
            rankNameText.color = rankNameColors[wantedRank.Id - 1];
            rankNameText.text = wantedRank.Name.GetText();
            rankImage.sprite = wantedRank.IconAsset;

            string wantedPoint = Util.String.SeparatComma(wantedRank.WantedPoint, false);
            scoreText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 677)).GetSubstituteText(wantedPoint);

            // A rate of 100 or more hides the rate text's parent row; lower rates show it with
            // text 678.
            if (wantedRank.Rate >= 100)
            {
                rateText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                rateText.transform.parent.gameObject.SetActive(true);
                rateText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 678)).GetSubstituteText(wantedRank.Rate);
            }
        }
    }
}
