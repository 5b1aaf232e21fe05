/*
 * Status slot on a map object that shows one icon out of Icon plus a number. Both Init overloads
 * pick the icon by index, one directly and one from a stat name, and OnDetailInfo opens an OK
 * popup with a system text chosen by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
public class MapObjectStatusSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject[] Icon;
    [SerializeField]
    private UIImageText text;


    public void Init(int type, int Status)
    {
        // Only the icon at index type stays active, and a type outside 0 to Icon.Length - 1 hides
        // every icon.
        for (int i = 0; i < Icon.Length; i++)
        {
            if (i == type)
                Icon[i].SetActive(true);
            else
                Icon[i].SetActive(false);
        }

        text.SetNum(Status);
    }

    public void OnDetailInfo(int num)
    {
        int TextNum = 0;
        // Indices 0 to 4 map to fixed system text keys, and any other value falls back to key 1.
        switch (num)
        {
            case 0:
                TextNum = 826;
                break;
            case 1:
                TextNum = 827;
                break;
            case 2:
                TextNum = 831;
                break;
            case 3:
                TextNum = 828;
                break;
            case 4:
                TextNum = 829;
                break;
            default:
                TextNum = 1;
                break;
        }

        UIPopup popup = UIManager.Instance.Create<UIPopup>();

        var popupStyle = popup.Init(UIPopup.PopupStyle.CommonOk);
        popupStyle.SetText(0, Enums.TextCategory.System, TextNum);
    }

    public void Init(string name, int Status)
    {
        // Names map to the same 0 to 4 indices that OnDetailInfo uses. "None" returns before icons
        // or text are touched, and an unrecognised name keeps index 0, so the first icon shows.
        int num = 0;
        if (name.CompareTo("Attack") == 0)
            num = 0;
        else if (name.CompareTo("Def") == 0)
            num = 1;
        else if (name.CompareTo("Cnt") == 0)
            num = 2;
        else if (name.CompareTo("Jump") == 0)
            num = 3;
        else if (name.CompareTo("Heal") == 0)
            num = 4;
        else if (name.CompareTo("None") == 0)
            return;
        for (int i = 0; i < Icon.Length; i++)
        {
            if (i == num)
                Icon[i].SetActive(true);
            else
                Icon[i].SetActive(false);
        }

        text.SetNum(Status);
    }
}
