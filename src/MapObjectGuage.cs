/*
 * Draws the life bar over a map object. A scaled transform shows the fill fraction, and one of
 * several coloured bar objects is active at a time. The level text and background depend on the
 * current game mode. On each physics step the bar follows the parent's horizontal scale.
 */
using UnityEngine;

public class MapObjectGuage : MonoBehaviour
{

    public Transform GuageTransform;
    /// <summary>
    /// Order must match the Guages array, because SetGuageColor uses the enum's integer value as an
    /// index; Green is 5, so the array needs at least six entries.
    /// </summary>
    public enum GuageColor
    {
        Yello,
        Pink,
        Sky,
        Red,
        Orange,
        Green,
        Blue,
    }
    public GameObject[] Guages;
    public ObjSpriteText Level;
    public GameObject GuagesBG;
    public GameObject GuagesBG_NPC;
    public GameObject Captain;
    Vector3 guageScale = Vector3.one;

    public void SetLevel(int lv)
    {
        Level.SetNum(lv);
        if (Scene.InGameScene.Instance != null)
        {
            // Only the region PVP battle and replay modes show the level number and the normal
            // background; other modes use the NPC background. With no InGameScene, only the number
            // is set.
            if (Scene.InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionBattlePVP
                && Scene.InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionReplayPVP)
            {
                Level.gameObject.SetActive(false);
                GuagesBG.SetActive(false);
                GuagesBG_NPC.SetActive(true);
            }
            else
            {
                GuagesBG_NPC.SetActive(false);
                GuagesBG.SetActive(true);
                Level.gameObject.SetActive(true);
            }
        }
    }

    public void SetGuageColor(GuageColor guageColor)
    {
        for (int i = 0; i < Guages.Length; ++i)
        {
            Guages[i].SetActive(false);
        }
        Guages[(int)guageColor].SetActive(true);
    }

    public void SetGuage(float value)
    {
        // Out-of-range values are ignored rather than clamped, so the bar keeps its previous fill.
        if (value > 1 || value < 0)
        {
            return;
        }
        Vector3 temp = GuageTransform.localScale;
        temp.x = value;
        GuageTransform.localScale = temp;
    }


    public void SetCaptain(bool isCaptain)
    {
        if (Captain != null)
        {
            Captain.SetActive(isCaptain);
        }
    }

    public void SetScaleGuage(Vector3 scale)
    {
        guageScale = scale;
    }

    void FixedUpdate()
    {
        if (this.transform.parent != null)
        {
            // Multiplying by the parent's x scale cancels a flip: a parent x of -1 makes the local
            // x -1, so the bar's world x stays positive.
            this.transform.localScale =
                new Vector3(this.transform.parent.localScale.x * guageScale.x, guageScale.y, guageScale.z);
        }
    }
}
