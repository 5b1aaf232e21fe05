/*
 * Fills one list entry describing a single region enemy. Init picks the ship and type artwork from
 * the enemy's figure, greys out uncleared entries and lights stars from the clear record for
 * cleared ones, then previews the first reward in CoinSlot. The metadata passed to Init is kept in
 * regionEnemy, which the button handlers read later, so Init must run before any of them. Golden
 * enemies use a second background and, once cleared, a button that leads through a cash
 * confirmation popup to a network start request.
 */
using UnityEngine;

public class StarInfo : MonoBehaviour {

    [SerializeField]
    GameObject[] Ships;

    [SerializeField]
    GameObject[] Stars;

    [SerializeField]
    Material grayScale;

    [SerializeField]
    Util.TableText NameText;

    [SerializeField]
    GameObject[] Types;

    [SerializeField]
    UI.RewaedListSlot CoinSlot;

    [SerializeField]
    GameObject BG;

    [SerializeField]
    GameObject NormalBG;

    [SerializeField]
    GameObject GoldenBG;

    [SerializeField]
    public UnityEngine.UI.Text GoldenCashText;

    [SerializeField]
    GameObject BTN_Info;

    [SerializeField]
    GameObject BTN_Golden;

    Metadata.RegionEnemy regionEnemy;

    void Start()
    {

    }

    public void Init(Metadata.RegionEnemy meta, bool IsClear)
    {
        GoldenCashText.text = Config.WorldMap.GoldenCash.ToString();
        regionEnemy = meta;
        // Both backgrounds and both buttons are reset to the normal state here, so only the Golden
        // case below changes them.
        NormalBG.SetActive(true);
        GoldenBG.SetActive(false);
        BTN_Info.SetActive(true);
        BTN_Golden.SetActive(false);

        // Each case only activates one ship and one type object; none are deactivated here.
        switch (meta.Figure)
        {
            case Enums.Region.FigureType.Normal:
                Ships[0].SetActive(true);
                Types[0].SetActive(true);
                break;
            case Enums.Region.FigureType.Pvp:
                Ships[1].SetActive(true);
                Types[0].SetActive(true);
                break;
            case Enums.Region.FigureType.Merchant:
                Ships[2].SetActive(true);
                Types[1].SetActive(true);
                break;
            case Enums.Region.FigureType.Golden:
                Ships[3].SetActive(true);
                Types[4].SetActive(true);
                NormalBG.SetActive(false);
                GoldenBG.SetActive(true);
                if (IsClear)
                {
                    BTN_Info.SetActive(false);
                    BTN_Golden.SetActive(true);
                }
                break;
            case Enums.Region.FigureType.Island:
                Ships[0].SetActive(true);
                Types[0].SetActive(true);
                break;
            case Enums.Region.FigureType.Coin:
                Ships[2].SetActive(true);
                Types[4].SetActive(true);
                break;
            case Enums.Region.FigureType.Weapon:
                Ships[2].SetActive(true);
                Types[2].SetActive(true);
                break;
            case Enums.Region.FigureType.Armor:
                Ships[2].SetActive(true);
                Types[3].SetActive(true);
                break;
            case Enums.Region.FigureType.MagicBeer:
                Ships[2].SetActive(true);
                Types[1].SetActive(true);
                break;
            default:
                Ships[0].SetActive(true);
                Types[0].SetActive(true);
                break;
        }
        NameText.Init(meta.mName);

        if (!IsClear)
        {
            // Every Image under BG, nested ones included, gets the grayScale material, which marks
            // the enemy as not yet cleared.
            UnityEngine.UI.Image[] images = BG.transform.GetComponentsInChildren<UnityEngine.UI.Image>();
            foreach (UnityEngine.UI.Image item in images)
            {
                item.material = grayScale;
            }

            foreach (var star in Stars)
            {
                star.SetActive(false);
            }
        }
        else
        {
            // The record doubles as a star count: the number of stars shown is Cnt minus one,
            // filled from Stars[2] downward. Example: Cnt 3 gives a loop bound of 2 - (3 - 2) = 1,
            // so Stars[2] and Stars[1] light; Cnt 1 gives a bound of 3, so none do. When Cnt is
            // below 1, the Stars entries are left as they were.
            int Cnt = Override.Achievements.ClearRegion.Instance.GetRecord(meta.Id);
            if (Cnt >= 1)
            {
                foreach (var star in Stars)
                {
                    star.SetActive(false);
                }

                for (int i = 2; i >= 2 - (Cnt - 2); --i)
                {
                    Stars[i].SetActive(true);
                }
            }
        }

        Refresh();

        // Only the first reward is previewed; CharType Pirate marks a card, anything else an item at
        // the listed level.
        var Meta1 = meta.RewardList.Reward1;
        object data;
        if (Meta1.CharType == Enums.CardMeta.CardType.Pirate)
        {
            data = Data.Card.GenerateDataWithSchemaData(Meta1.Id, (int)Enums.Card.Level.One);
        }
        else
        {
            data = Data.Item.GenerateDataWithSchemaData(Meta1.Id, meta.RewardList.Reward1Lv);
        }
        // Resources for the reward data are requested before the slot is initialised with that
        // data.
        ResourceManagerNew.Instance.Load(data);
        CoinSlot.Init(data);
    }

    public void Refresh()
    {

    }

    /// <summary>
    /// Sends the golden-region start request for the enemy stored by Init. OnStartGodlenCash wires
    /// this method to the popup's first button.
    /// </summary>
    public void DoStartGoldenCash()
    {
        Galrolio.Network.Write(new Message.Module.Play.GoldenRegionStart { Id = regionEnemy.Id });
    }

    public void OnStartGodlenCash()
    {
        // The popup shows the configured golden cash price with a system text, and nothing is sent
        // unless button 0 is pressed.
        var popup = UIManager.Instance.Create<UI.UIPopup>(null).Init(UI.UIPopup.PopupStyle.CommonOkCancelResource) as UI.Popup.CommonOkCancelResourcePopupStyle;
        popup.SetPrice(Enums.Common.Currency.Cash, Config.WorldMap.GoldenCash);
        popup.AddButtonEvent(0, DoStartGoldenCash);
        popup.SetText(0, Enums.TextCategory.System, 86);
    }

    public void OnRewardInfomation()
    {
        // Opens the detail panel with the same region metadata, which lists all three rewards and
        // the star times.
        UIManager.Instance.Show<UI.StarShipInfoPanel>().Init(regionEnemy);
    }
}
