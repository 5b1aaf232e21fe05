/*
 * Thunder spell. At a timed effect event, every active Enemy character inside the event's area
 * takes level-scaled damage with an upward push and an optional status effect. Every map object in
 * the area loses a fixed live count.
 */
using UnityEngine;
using Effect;
using Metadata;

public class Spell_Thunder : Spell
{
    int StatusID;
    public Spell_Thunder(int lv)
    {
        // Create Metadata of Spell_Thunder
        Metadata = global::Metadata.Spell.GetMetadata(Type.Thunder, lv);

        // Values[9] is the status-effect id, preloaded at construction for use on hit.
        StatusID = Metadata.Values[9];

        Metadata.StatusEffect statusEffectMetadata = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
        if (statusEffectMetadata != null)
        {
            ResourceManagerNew.Instance.Load(statusEffectMetadata, true);
        }
    }

    public override void Init()
    {

    }

    public override void OnEffectStarted(BaseEffect effect)
    {

    }

    public override void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
    {
        if (timeEvent == null)
            return;

        if (timeEvent.ObjectValus.Length == 0)
            return;

        if (Metadata == null)
            return;

        if (Metadata.Values == null)
            return;

        if (Metadata.Values.Length < 1)
            return;

        Vector2 center = effect.transform.position;
        int listCnt = CharacterManager.Instance.CharacterList.Count;

        // The area is read from the ObjectValueAria on the event's first object; without it,
        // nothing is hit.
        GameObject objCollider = timeEvent.ObjectValus[0] as GameObject;
        ObjectValueAria Aria = objCollider.GetComponent<ObjectValueAria>();
        if (Aria == null)
            return;

        for (int i = 0; i < listCnt; i++)
        {
            Character target = CharacterManager.Instance.CharacterList[i];

            if (target == null)                             continue;
            if(target.gameObject.activeSelf == false)       continue;
            // Missing, inactive or EngageDisable characters are skipped.
            if(target.EngageDisable > 0)                    continue;

            Enums.Pirate.Team targetTeam = target.GetCurTeam();

            // Only Enemy-team characters are damaged.
            if (targetTeam != Enums.Pirate.Team.Enemy)      continue;
            
            Vector2 dir = target.GetWorldPos();

            if (Aria.IsTargetInArea(dir, 0) == false)
                continue;

            int cardLv = spellLv - 1;

            // The base damage is Values[3] and the per-level step is Values[4], so 80 and 15 at
            // level 2 give 95.
            Character.HPEvent evt = target.DecHP(null, Metadata.Values[3] + Metadata.Values[4] * cardLv);

            // Knockback ignores the caster and uses a fixed upward push of 5.
            evt.IsPushCalcByCharacter = false;
            evt.IsPushCanceld = false;
            evt.IsDecrease = true;
            evt.FinPushVector.y = 5;
            // The status is added before Process, and only when StatusID is not 0.
            if(StatusID != 0)
            {
                evt.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID));
            }

            evt.Process();

            // Effect Setting From Data
            BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, dir, null);
        }

        listCnt = MapObjectManager.Instance.mapObjList.Count;
        for (int i = 0; i < listCnt; i++)
        {
            MapObject Obj = MapObjectManager.Instance.mapObjList[i];

            Vector2 dir = Obj.GetWorldPos();

            if (Aria.IsTargetInArea(dir, 0) == false)
                continue;

            // Map object damage is Values[1], with no level scaling.
            Obj.DecreaseLiveCount(Metadata.Values[1]);

            // Effect Setting From Data
            BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, dir, null);
        }
    }

    public override void OnEffectFinished(BaseEffect effect) { }
}
