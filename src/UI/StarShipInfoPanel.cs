/*
 * Detail view for one region enemy. Init shows its level and name, its ship art, a name tab chosen
 * by enemy type, the best-time thresholds for three stars with the earned ones lit, and three
 * reward slots. The Star block is skipped for Coin enemies, which also add nothing to the totals
 * in StarPanel. Rewards are turned into card or item data by PreLoad, loaded through
 * ResourceManagerNew and then handed to the slots. Closing plays an animation and hides the panel
 * in its callback.
 */
using UnityEngine;
using Util;

namespace UI
{
    [UIManager.UIAtt("StarShipInfoPanel")]
    public class StarShipInfoPanel : UI
    {
        [SerializeField]
        RewaedListSlot[] rewaedListSlots;

        [SerializeField]
        GameObject[] StarList;

        [SerializeField]
        GameObject[] StarOnList;

        [SerializeField]
        UnityEngine.UI.Text[] StarTexts;

        [SerializeField]
        GameObject[] Ships;

        [SerializeField]
        GameObject[] nameTap;

        [SerializeField]
        GameObject[] Special_Icon;

        [SerializeField]
        Util.TableText shipName;

        [SerializeField]
        UIImageText lvNum;

        [SerializeField]
        GameObject Star;

        object[] RewardDatas;

        Color[] starTextColors;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void Init(Metadata.RegionEnemy table)
        {
            lvNum.SetNum(table.Level);
            shipName.Init(table.mName);
            // Ship, tab and icon objects from an earlier call are turned off before activation.
            foreach (GameObject ship in Ships) ship.SetActive(false);
            foreach (GameObject tap in nameTap) tap.SetActive(false);
            foreach (GameObject icon in Special_Icon) icon.SetActive(false);
            // Ship choice matches StarInfo: Pvp uses index 1, Golden uses 3, Normal, Island and
            // unlisted figures use 0, and every other figure uses 2.
            switch (table.Figure)
            {
                case Enums.Region.FigureType.Normal:
                    Ships[0].SetActive(true);
                    break;
                case Enums.Region.FigureType.Pvp:
                    Ships[1].SetActive(true);
                    break;
                case Enums.Region.FigureType.Merchant:
                    Ships[2].SetActive(true);
                    break;
                case Enums.Region.FigureType.Golden:
                    Ships[3].SetActive(true);
                    break;
                case Enums.Region.FigureType.Island:
                    Ships[0].SetActive(true);
                    break;
                case Enums.Region.FigureType.Coin:
                    Ships[2].SetActive(true);
                    break;
                case Enums.Region.FigureType.Weapon:
                    Ships[2].SetActive(true);
                    break;
                case Enums.Region.FigureType.Armor:
                    Ships[2].SetActive(true);
                    break;
                case Enums.Region.FigureType.MagicBeer:
                    Ships[2].SetActive(true);
                    break;
                default:
                    Ships[0].SetActive(true);
                    break;
            }

            // Boss, by either type or figure, takes tab 3 and wins over Special. Special enemies
            // take tab 2 plus an icon chosen by figure, and all others take tab 0.
            if (table.Type == Enums.Region.EnemyType.Boss || table.Figure == Enums.Region.FigureType.Boss)
            {
                nameTap[3].SetActive(true);
            }
            else if (table.Type == Enums.Region.EnemyType.Special)
            {
                nameTap[2].SetActive(true);
                switch (table.Figure)
                {
                    case Enums.Region.FigureType.Coin:
                        Special_Icon[2].SetActive(true);
                        break;
                    case Enums.Region.FigureType.Golden:
                        Special_Icon[3].SetActive(true);
                        break;
                    case Enums.Region.FigureType.Merchant:
                        Special_Icon[1].SetActive(true);
                        break;
                    case Enums.Region.FigureType.Weapon:
                        Special_Icon[4].SetActive(true);
                        break;
                    case Enums.Region.FigureType.Armor:
                        Special_Icon[5].SetActive(true);
                        break;
                    case Enums.Region.FigureType.MagicBeer:
                        Special_Icon[0].SetActive(true);
                        break;
                    // MagicBeer and unlisted figures share icon 0.
                    default:
                        Special_Icon[0].SetActive(true);
                        break;
                }
            }
            else
            {
                nameTap[0].SetActive(true);
            }

            Star.SetActive(false);

            int Cnt = Override.Achievements.ClearRegion.Instance.GetRecord(table.Id);

            if (table.Figure != Enums.Region.FigureType.Coin)
            {
                Star.SetActive(true);

                // The colors set on the texts are captured only on the first call, before any are
                // turned gray, so later calls can restore them.
                if (starTextColors == null)
                {
                    starTextColors = new Color[StarTexts.Length];
                    for (int i = 0; i < StarTexts.Length; i++)
                    {
                        starTextColors[i] = StarTexts[i].color;
                    }
                }

                // Row 0 shows the Star3 time, row 1 Star2 and row 2 Star1, each substituted into
                // system text 596.
                for (int i = 0; i < 3; i++)
                {
                    int time = 0;
                    if (i == 0) time = table.Star3;
                    if (i == 1) time = table.Star2;
                    if (i == 2) time = table.Star1;

                    StarTexts[i].text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 596)).GetSubstituteText(time);
                }

                // Earned stars equal the record minus one and light from row 0 upward; the
                // remaining rows are hidden and grayed. Example: a record of 3 lights rows 0 and 1
                // and grays row 2, a record of 1 lights none, and a record of 4 lights all three.
                if (Cnt >= 1)
                {
                    for (int i = (Cnt - 1); i < 3; i++)
                    {
                        StarOnList[i].SetActive(false);
                        StarTexts[i].color = Color.gray;
                    }

                    for (int i = 0; i < (Cnt - 1); i++)
                    {
                        StarOnList[i].SetActive(true);
                        StarTexts[i].color = starTextColors[i];
                    }
                }
                else
                {
                    // With no record, no star is lit and every row is grayed.
                    for (int i = 0; i < 3; i++)
                    {
                        StarOnList[i].SetActive(false);
                        StarTexts[i].color = Color.gray;
                    }
                }
            }

            RewardInit(table.RewardList);
        }

        public void RewardInit(Metadata.RewardList rewardListMetadata)
        {
            // A new array is made on each call, so earlier reward data is not reused.
            RewardDatas = new object[3];
            PreLoad(ref RewardDatas[0], rewardListMetadata.Reward1, rewardListMetadata.Reward1Lv);
            PreLoad(ref RewardDatas[1], rewardListMetadata.Reward2, rewardListMetadata.Reward2Lv);
            PreLoad(ref RewardDatas[2], rewardListMetadata.Reward3, rewardListMetadata.Reward3Lv);

            // Loading is requested for all three rewards before any slot is initialised.
            ResourceManagerNew.Instance.Load(RewardDatas[0]);
            ResourceManagerNew.Instance.Load(RewardDatas[1]);
            ResourceManagerNew.Instance.Load(RewardDatas[2]);

            rewaedListSlots[0].Init(RewardDatas[0]);
            rewaedListSlots[1].Init(RewardDatas[1]);
            rewaedListSlots[2].Init(RewardDatas[2]);
        }

        /// <summary>
        /// Writes through ref into the caller's array element. Pirate cards are made at level one
        /// and ignore level; anything else becomes an item at the given level.
        /// </summary>
        private void PreLoad(ref object data, Metadata.Card metadata, int level)
        {
            if (metadata.CharType == Enums.CardMeta.CardType.Pirate)
            {
                data = Data.Card.GenerateDataWithSchemaData(metadata.Id, (int)Enums.Card.Level.One);
            }
            else
            {
                data = Data.Item.GenerateDataWithSchemaData(metadata.Id, level);
            }
        }

        public void OnClickClose()
        {
            // Hiding waits for the close animation, with Close as its callback.
            SyncAnimation.OnCloseAnim(gameObject, Close);

        }

        void Close()
        {
            UIManager.Instance.Hide<StarShipInfoPanel>();
        }
    }
}
