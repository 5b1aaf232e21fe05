/*
 * Shows the season reward table for colosseum grades. Init enlarges the player's own grade marker,
 * shows that grade's text sprite, and opens the reward list at the grade whose Id is one above the
 * player's, clamped to the table. AddGrade steps through grades from there. SetGrade rebuilds the
 * reward slots from the grade metadata's five reward cards and skips the rebuild when the grade
 * has not changed. Update keeps the season countdown current, and closing plays the close
 * animation before hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;

using Schema;
using Metadata;
using UI.PiratesManage;
using Text = UnityEngine.UI.Text;

namespace UI
{
	[UIManager.UIAtt("ColosseumRewardPanel")]
	public class ColosseumRewardPanel : UI
	{

        [SerializeField]
        [Header("Resource")]
        Sprite[] rankGradeSprites;
        [SerializeField]
        Sprite[] rankGradeTextSprites;

        [SerializeField]
        [Header("Prefap")]
        ColosseumRewardPanelSlot rewardSlotPrefap;


        [SerializeField]
        Transform rewardSlotParent;
        [SerializeField]
        Image curGradeImage;
        [SerializeField]
        Image curGradeTextImage;
        [SerializeField]
        Text dTimeText;

        [SerializeField]
        LayoutElement[] playerGradeElements;
        [SerializeField]
        Image playerGradeTextImage;

        [SerializeField]
        Text guildNameText;
        [SerializeField]
        Text guildRankText;
        [SerializeField]
        Text contributionText;

        /// <summary>
        /// Starts at -1, so the first SetGrade call never matches and always builds the slots.
        /// </summary>
        int curRankgrade = -1;
        /// <summary>
        /// Original minimum sizes of each marker, captured once on the first Init and used as the
        /// base for every later resize.
        /// </summary>
        Vector2[] playerGradeBaseSizes;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickCloseButton();
        }

        public void Init()
        {
            Metadata.Colosseum curGradeMeta = Metadata.Colosseum.GetGradeByScore(UserDataManager.Instance.ColosseumScore);
            // Doubles the layout size of the player's own grade marker from its original size;
            // every other marker goes back to its original size.
            if (playerGradeBaseSizes == null)
            {
                playerGradeBaseSizes = new Vector2[playerGradeElements.Length];
                for (int i = 0; i < playerGradeElements.Length; i++)
                    playerGradeBaseSizes[i] = new Vector2(playerGradeElements[i].minWidth, playerGradeElements[i].minHeight);
            }
            for (int i = 0; i < playerGradeElements.Length; i++)
            {
                playerGradeElements[i].minWidth = playerGradeBaseSizes[i].x;
                playerGradeElements[i].minHeight = playerGradeBaseSizes[i].y;
            }
            playerGradeElements[curGradeMeta.Id].minHeight = playerGradeBaseSizes[curGradeMeta.Id].y * 2;
            playerGradeElements[curGradeMeta.Id].minWidth = playerGradeBaseSizes[curGradeMeta.Id].x * 2;
            playerGradeTextImage.sprite = rankGradeTextSprites[curGradeMeta.Id];

            SetGrade(curGradeMeta.Id + 1);

            guildNameText.text = UserDataManager.Instance.GuildData.Name;
            guildRankText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 492)).GetSubstituteText(UserDataManager.Instance.GuildData.ColoRanking);
            contributionText.text = " %";
        }

        /// <summary>
        /// Clamps to the range 1 to table count minus 1; with 6 rows, 0 becomes 1 and 9 becomes 5.
        /// Old slots are destroyed from the last child to the first, the metadata's resources are
        /// loaded, and a slot is created for each non-null card from Reward_0 to Reward_4.
        /// </summary>
        private void SetGrade(int rankgrade)
        {
            rankgrade = Mathf.Max(rankgrade, 1);
            rankgrade = Mathf.Min(rankgrade, TableDataManager.GetMetadatas<Metadata.Colosseum>().Count - 1);
            if (curRankgrade == rankgrade)
            {
                return;
            }
            Metadata.Colosseum meta = TableDataManager.GetMetadata<Metadata.Colosseum>(rankgrade);
            for (int i = rewardSlotParent.childCount - 1; i >= 0; i--)
            {
                Destroy(rewardSlotParent.GetChild(i).gameObject);
            }
            ResourceManagerNew.Instance.Load(meta);
            CreateRewardSlot(meta.Reward_0);
            CreateRewardSlot(meta.Reward_1);
            CreateRewardSlot(meta.Reward_2);
            CreateRewardSlot(meta.Reward_3);
            CreateRewardSlot(meta.Reward_4);

            curRankgrade = rankgrade;
            // Both sprite arrays are indexed by the clamped grade, so they need entries up to
            // table count minus 1.
            curGradeImage.sprite = rankGradeSprites[rankgrade];
            curGradeTextImage.sprite = rankGradeTextSprites[rankgrade];
        }

        /// <summary>
        /// Null reward cards are skipped. SetParent with worldPositionStays false makes the slot
        /// take its place from the parent's layout instead of keeping its world position.
        /// </summary>
        private void CreateRewardSlot(Metadata.Card cardMata)
        {
            if (cardMata == null)
            {
                return;
            }
            ColosseumRewardPanelSlot slot = Instantiate(rewardSlotPrefap);
            slot.Init(cardMata);
            slot.transform.SetParent(rewardSlotParent, false);
            slot.gameObject.SetActive(true);
        }

        /// <summary>
        /// value is an offset, for example -1 for the previous grade. SetGrade clamps the result,
        /// so stepping past either end shows the edge grade again without rebuilding.
        /// </summary>
        public void AddGrade(int value)
        {
            SetGrade(curRankgrade + value);
        }


        /// <summary>
        /// The close animation runs first, and Close hides the panel when it finishes.
        /// </summary>
        public void OnClickCloseButton()
        {
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        private void Close()
        {
            UIManager.Instance.Hide<ColosseumRewardPanel > ();
        }

        /// <summary>
        /// Rewrites the season countdown every frame while the panel is active.
        /// </summary>
        private void Update()
        {
            dTimeText.text = Metadata.Text.GetDDayString(UserDataManager.Instance.ColosseumFinishTime, Enums.TimeTextType.D_H_M_S);
        }
    }
}
