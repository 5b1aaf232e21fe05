/*
 * Keeps a horizontal row of rank slots scrolled so that the current rank's slot sits at the centre
 * of listParent. Init styles every slot and snaps the row to the given rank. Each RankUp
 * re-enables Update, which slides the row from the previous slot to the new one over time seconds
 * and then disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColoClearPanelRankList : MonoBehaviour
{
    [SerializeField] RectTransform listParent;
    [SerializeField] ColoClearPanelRankSlot[] slots;
    float timer;
    [SerializeField] int rank;
    [SerializeField] bool debugaa;
    [SerializeField] float time = 1;

    void Awake()
    {
        enabled = false;
    }

    public void Init(int rank)
    {
        for (int i = 0; i < slots.Length; ++i)
        {
            slots[i].Init(i, rank == i, time);
        }

        SetPos(rank);

        this.rank = rank;

    }

    public void SetPos(float setPos)
    {

        // A fractional position blends two neighbouring slots: 2.25 places the row a quarter of
        // the way from slot 2 to slot 3, so slot (int)setPos + 1 must exist.
        float decimalPoint = setPos - (int)setPos;
        Vector3 pos = transform.localPosition;
        if (decimalPoint == 0)
        {
            pos.x = (listParent.rect.width * 0.5f) - (slots[(int)setPos].transform as RectTransform).anchoredPosition.x;

        }
        else
        {
            pos.x = (listParent.rect.width * 0.5f) - Mathf.Lerp((slots[(int)setPos].transform as RectTransform).anchoredPosition.x, (slots[((int)setPos) + 1].transform as RectTransform).anchoredPosition.x, decimalPoint);

            Util.Debug.Log(pos.x);
        }

        transform.localPosition = pos;
    }

    public void RankUp()
    {
        if (rank + 1 >= slots.Length)
        {
            return;
        }

        ++rank;

        slots[rank - 1].SetEnable(false);
        slots[rank].SetEnable(true);

        enabled = true;
        timer = 0;
    }

    void Update()
    {
        debugaa = false;
        // With time 1 and timer 0.5 this shows rank - 0.5, halfway between the old slot and the
        // new one.
        SetPos(rank - 1 + (timer / time));
        timer += Time.deltaTime;

        if (timer > time)
        {
            SetPos(rank);
            enabled = false;
        }
    }
}
