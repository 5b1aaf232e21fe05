/*
 * Models one timed note for left/right rhythm input, with every grading window measured from
 * startTime. The caller polls StartCheck and EndCheck with the current time and passes each press
 * to TimingCheck, which consumes a note at most once and shows a grade effect over InGameScene's
 * myShip.
 */
using UnityEngine;
using Data;
using Scene;
using Effect;
using Enums;
using UI;

public class DanceNote
{
    public float startTime;
    public bool isLeft;
    public Enums.Pirate.Team teamNum;

    public int Score;
    bool isRun;
    bool notScored = true;

    public void Init(float time, bool isLR, Enums.Pirate.Team t)
    {
        startTime = time;
        isLeft = isLR;
        teamNum = t;

        isRun = false;
    }

    /// <summary>
    /// The note is finished once the time passes startTime after it was scored, or once the time is
    /// 0.4 past startTime whether or not it was scored.
    /// </summary>
    public bool EndCheck(float curTime)
    {
        if (startTime < curTime && !notScored)
            return true;

        if (startTime + 0.4f < curTime)
            return true;

        return false;
    }

    /// <summary>
    /// Returns true on exactly one call, the first whose curTime is past startTime.
    /// </summary>
    public bool StartCheck(float curTime)
    {
        if (startTime < curTime && !isRun)
        {
            isRun = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only ally notes that are still unscored and no more than 0.4 early count. Any other press
    /// returns false and leaves the note open for a later press.
    /// </summary>
    public bool TimingCheck(float time, bool isL)
    {
        if (teamNum != Pirate.Team.Ally)
            return false;

        if (!notScored)
            return false;

        if (startTime - 0.4f > time)
            return false;

        notScored = false;

        // A matching side is graded by distance from startTime. For example, with startTime 5.0, a
        // press at 5.25 is outside ±0.2 but inside ±0.3, so it scores 9. A press 0.4 or more late
        // still consumes the note, but sets no Score and shows no effect.
        if (isLeft == isL)
        {
            UnityEngine.GameObject effect = null;

            if (startTime - 0.2f < time &&
                startTime + 0.2f > time)
            {
                Score = 10;

                effect = InGameScene.EffectAssetBundles.FX_Font_Perfect;
            }
            else if (startTime - 0.3f < time &&
                startTime + 0.3f > time)
            {
                Score = 9;

                effect = InGameScene.EffectAssetBundles.FX_Font_Excellent;
            }
            else if (startTime - 0.4f < time &&
                    startTime + 0.4f > time)
            {
                Score = 8;

                effect = InGameScene.EffectAssetBundles.FX_Font_Good;
            }

            if (effect != null)
            {
                GameObject character = InGameScene.Instance.myShip.gameObject;
                BaseEffect eft = BaseEffect.CreateEffectFromPrefab(effect, character, character);
                // The int overload of Random.Range excludes its maximum, so the offset is x from
                // -5 to 4 and y from 0 to 5.
                eft.transform.localPosition += new Vector3(Random.Range(-5, 5), Random.Range(0, 6));
            }
        }
        else
        {
            Score = 0;
        }

        return true;
    }
}
