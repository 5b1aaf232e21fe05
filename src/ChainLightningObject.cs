/*
 * Draws a chain of lightning bolts that hop from character to character. Init fires the first bolt
 * from the caster to the first target. After that, Update fires one more bolt each timeInterval
 * seconds. Each hop goes to a random live, engageable character of targetTeam that is within range
 * of the current target and has not been struck yet. Every bolt is a short-lived LineRenderer
 * clone, and it notifies the receiver. The object destroys itself when the hop count reaches zero,
 * when the receiver or target becomes null, or when no candidate is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChainLightningObject : MonoBehaviour
{

    [SerializeField]
    private LineRenderer thunderLinePrefap = null;
    public interface ThunderEventReciver
    {
        void ThunderRechedTarger(GameObject start, Character Target);
    }
    private ThunderEventReciver reciver;
    private Character target;
    /// <summary>
    /// Every character struck so far, appended by Lightning, so the chain never returns to a
    /// character it has already hit.
    /// </summary>
    private List<Character> targetedList = new List<Character>();
    private Enums.Pirate.Team targetTeam;
    /// <summary>
    /// Holds the squared range after Init, because candidates are compared using sqrMagnitude.
    /// </summary>
    private float range;
    private float timeInterval;
    /// <summary>
    /// Bolts still to fire, with the first one counted; Init spends one, so a counter of 3 gives
    /// the first bolt plus two hops.
    /// </summary>
    private int counter;
    private float timer;
    public void Init(ThunderEventReciver reciver, GameObject caster, Character target, Enums.Pirate.Team targetTeam, int counter, float range, float timeInterval)
    {
        this.reciver = reciver;
        this.target = target;
        this.targetTeam = targetTeam;
        this.counter = counter;
        this.range = range * range;
        this.timeInterval = timeInterval;
        // The first hop waits only 1% of the interval, so with an interval of 0.5 the second bolt
        // comes after about 0.005 seconds.
        this.timer = timeInterval * 0.01f;
        Lightning(caster, target);
        --this.counter;
    }

    void Update()
    {
        if (counter == 0)
        {
            MonoBehaviour.Destroy(this.gameObject);
            return;
        }
        if (reciver == null || target == null)
        {
            MonoBehaviour.Destroy(this.gameObject);
            return;
        }
        timer -= Time.deltaTime;
        if (timer > 0) return;
        // Adding the interval back keeps any overshoot from this frame, so hop timing does not
        // drift with frame length.
        timer += timeInterval;

        List<Character> searchList = new List<Character>();
        for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
        {
            Character c = CharacterManager.Instance.CharacterList[i];
            if (!c.IsLive)
                continue;

            if (c.GetCurTeam() != targetTeam)
                continue;
            if (c.EngageDisable > 0)
                continue;

            if (targetedList.Contains(c))
                continue;

            // Distance is measured from the current target, not from the caster, so the chain can
            // travel well beyond the caster's range.
            if ((c.GetWorldPos() - target.GetWorldPos()).sqrMagnitude > range)
                continue;
            searchList.Add(c);
        }
        if (searchList.Count == 0)
        {
            MonoBehaviour.Destroy(this.gameObject);
            return;
        }
        // Picks one candidate at random among those that passed every filter.
        Character furtherTarget = searchList[Util.Random.IRange(0, searchList.Count)];
        Lightning(target.gameObject, furtherTarget);
        // The new target becomes the origin of the next hop.
        target = furtherTarget;
        --counter;
    }

    private void Lightning(GameObject start, Character target)
    {
        LineRenderer line = CreateLine();

        Vector3 startPointY = start.transform.position;
        startPointY.y += 0.5f;
        // Both ends get the same fixed z, so the bolt lies in one depth plane whatever the
        // characters' z values are.
        startPointY.z = -10;
        Vector3 endPointY = target.transform.position;
        endPointY.y += 0.5f;
        endPointY.z = -10;
        Vector3 RayDist = endPointY - startPointY;
        float startEndDist = RayDist.magnitude;
        // Short bolts are stretched symmetrically along their own direction; a 1-unit bolt has
        // each end pushed out by a quarter of its vector, giving 1.5 units.
        if (startEndDist < 1.5f)
        {
            startPointY -= RayDist * (1.5f - startEndDist) * 0.5f;
            endPointY += RayDist * (1.5f - startEndDist) * 0.5f;
            startEndDist = (endPointY - startPointY).magnitude;
        }
        float width = 1;
        // Width grows with length but is never below 3; a 10-unit bolt gets width 5, and a 4-unit
        // bolt gets 3.
        width = Mathf.Max(startEndDist * 0.5f, 3);
        line.SetPosition(0, startPointY);
        line.SetPosition(1, endPointY);
        line.SetWidth(width, width);
        // Each bolt's line object lives for a quarter of a second, independent of this chain
        // object.
        MonoBehaviour.Destroy(line.gameObject, 0.25f);

        if (this.reciver != null)
            this.reciver.ThunderRechedTarger(start, target);
        // Recording the target here covers both the bolt from Init and every hop from Update.
        targetedList.Add(target);
    }

    private LineRenderer CreateLine()
    {
        LineRenderer obj = (LineRenderer)Instantiate(thunderLinePrefap);
        obj.gameObject.SetActive(true);
        return obj;
    }

}
