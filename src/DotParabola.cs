/*
 * Draws a cannon shot preview as a row of pooled dot sprites. Update steps a simulated shot from
 * this object's position, using Power and Angle and a drop of one unit of vertical speed per step.
 * The path ends at y -10, or where the navigation lookups report a line hit or a descent into a
 * sector. GetNextDot hands out pool entries by index, and IsCabin, WaterFall and CalcComplete
 * report the result of the last rebuild.
 */
using UnityEngine;

using System.Collections.Generic;
using Scene;

public class DotParabola : MonoBehaviour
{
    /// <summary>
    /// 1度のSin・Cosの実数値
    /// </summary>
    public const float vectorCalcValue = 0.017453292f;

    [SerializeField]
    SpriteRenderer dotPrefap = null;
    [SerializeField]
    Transform parent = null;
    List<SpriteRenderer> parabola = new List<SpriteRenderer>();

    public Color color = Color.white;

    public float Power = 0;
    public float Angle = 0;
    float lastPower = 0;
    float lastAngle = 0;

    [SerializeField]
    float sizeRate = 1.2f;

    float sizeValue;
    float size = 0;

    public float oreScale = 1f;
    public float dotScale = 1f;

    public Vector2 targetPos_P = new Vector2();

    [SerializeField]
    SpriteRenderer landingPos = null;

    /// <summary>
    /// IsCabin is set when a crossed sector reports IsCabin. WaterFall starts true on each rebuild
    /// and is cleared when the falling path enters a sector.
    /// </summary>
    public bool IsCabin = false;
    public bool WaterFall = false;
    public bool CalcComplete = false;

    void Awake()
    {

        // World width of one dot times sizeRate: a 32-pixel sprite at 100 pixels per unit and
        // scale 1, with rate 1.2, gives 0.384 units between dots.
        size = dotPrefap.sprite.rect.width * dotPrefap.transform.lossyScale.x / dotPrefap.sprite.pixelsPerUnit * sizeRate;

        oreScale = dotPrefap.transform.localScale.x;

        sizeValue = size * size;

        for (int i = 0; i < 45; i++)
        {
            SpriteRenderer sr = GetNextDot(i);
            sr.gameObject.SetActive(false);
        }
    }
    public void ResetColor()
    {
        for (int i = 0; i < 45; i++)
        {
            parabola[i].color = color;
        }
    }
    void OnDisable()
    {
        for (int i = 0; i < parabola.Count; i++)
        {
            parabola[i].gameObject.SetActive(false);
        }
    }
    public void Update()
    {
        if (lastPower == Power && lastAngle == Angle)
        {
            return;
        }
        for (int i = 0; i < parabola.Count; i++)
        {
            parabola[i].gameObject.SetActive(false);
        }

        if (landingPos != null)
        {
            landingPos.gameObject.SetActive(false);
        }

        int denFour = 0;

        Vector3 startPos = this.transform.position;

        startPos.z = -10f;

        Vector3 before = startPos;

        // Sin(90-A) and Cos(90-A) equal Cos A and Sin A, so Angle is in degrees up from the
        // positive x axis. At 45 degrees and Power 10 the velocity is about (7.07, 7.07).
        Vector3 bullSpeed = new Vector3(Mathf.Sin((90f - Angle) * vectorCalcValue) * Power, Mathf.Cos((90f - Angle) * vectorCalcValue) * Power, 0);


        NaviStage findStage = null;
        if (InGameScene.Instance != null && InGameScene.Instance.myShip != null)
        {
            findStage = InGameScene.Instance.myShip.naviStage;
        }

        IsCabin = false;
        WaterFall = true;
        CalcComplete = false;
        int stepCount = 0;
        while (stepCount <= 150)
        {

            Vector3 after = startPos + bullSpeed * 0.04f;

            if (after.y <= -10f)
            {
                CalcComplete = true;
                break;
            }

            Vector2 lastPos = Vector2.zero;
            NaviSector sector = null;
            bool isInsert = false;
            // Collision is tested only in StraightPlus mode or once the step has passed
            // targetPos_P on x. lastPos receives the hit point that later cuts off the dots.
            if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.StraightPlus || targetPos_P.x < after.x)
            {
                if (NaviManager.Instance.IsCollideLine(startPos, after, ref lastPos, findStage))
                {
                    isInsert = true;
                }
                else
                {
                    sector = NaviManager.Instance.GetCurMySectorWorldPos(startPos, after, ref lastPos, true, findStage);
                    if (sector != null && sector.IsCabin())
                    {
                        IsCabin = true;
                    }

                    if (startPos.y > after.y && sector != null)
                    {
                        WaterFall = false;
                        isInsert = true;
                    }
                }
            }

            // Dots are laid only once the path is more than one spacing from the last dot, so
            // short steps add up over later steps.
            if ((before - after).sqrMagnitude > sizeValue)
            {

                while (stepCount <= 150)
                {
                    // stepCount counts placed dots and is shared with the outer loop, so at most
                    // 151 dots appear.
                    stepCount++;
                    Vector3 inserPos = before + (after - before).normalized * size;

                    if (inserPos.x > after.x)
                    {
                        break;
                    }

                    // After a hit, no dot is placed past the hit's x.
                    if (isInsert && inserPos.x > lastPos.x)
                    {
                        break;
                    }
                    SpriteRenderer can = GetNextDot(denFour);
                    denFour++;

                    can.transform.position = inserPos;
                    can.transform.localScale = Vector3.one * oreScale;

                    // LookAt followed by a 90 degree turn about local Y lines the sprite's local x
                    // axis up with the segment to the previous dot.
                    can.transform.LookAt(before);
                    can.transform.Rotate(new Vector3(0, 90f, 0), Space.Self);

                    before = inserPos;
                }
            }
            if (isInsert)
            {

                CalcComplete = true;
                return;
            }
            CalcComplete = true;
            startPos = after;
            // Vertical speed drops by one per 0.04 step, so the 45 degree shot at Power 10 peaks
            // after about seven steps.
            bullSpeed.y--;
        }
    }

    /// <summary>
    /// Grows the pool by one dot when num equals its size; callers request indices in order
    /// starting from 0. Each returned dot is recolored and activated.
    /// </summary>
    SpriteRenderer GetNextDot(int num)
    {
        SpriteRenderer can = null;
        if (parabola.Count <= num)
        {
            can = Instantiate<SpriteRenderer>(dotPrefap);

            parabola.Add(can);
            if (parent != null)
            {
                can.transform.SetParent(parent, false);
            }
        }
        parabola[num].color = color;

        parabola[num].gameObject.SetActive(true);
        return parabola[num];
    }

}
