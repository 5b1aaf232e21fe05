/*
 * Electric area spell. When its effect reaches a timed event, every active enemy character and
 * every map object inside the event's area takes damage scaled by spell level, and a hit effect
 * spawns at each one.
 */
using UnityEngine;
using Effect;
using Metadata;

public class Spell_Electronic : Spell
{
    public Spell_Electronic(int lv)
    {
        // Create Metadata of Spell_Electronic
        Metadata = global::Metadata.Spell.GetMetadata(Type.Electronic, lv);
    }

    public override void Init()
    {

    }

    public override void OnEffectStarted(BaseEffect effect)
    {
    }

    public override void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
    {
        // These guards require a timed event with at least one object, plus metadata that has
        // values.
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

        // The event's first object carries the ObjectValueAria that defines the hit area.
        GameObject objCollider = timeEvent.ObjectValus[0] as GameObject;
        ObjectValueAria Aria = objCollider.GetComponent<ObjectValueAria>();
        if (Aria == null)
            return;

        int cardLv = spellLv - 1;

        for (int i = 0; i < listCnt; i++)
        {
            Character target = CharacterManager.Instance.CharacterList[i];

            if (target == null)                             continue;
            if(target.gameObject.activeSelf == false)       continue;
            if (target.EngageDisable > 0)                   continue;

            Enums.Pirate.Team targetTeam = target.GetCurTeam();

            if (targetTeam != Enums.Pirate.Team.Enemy)      continue;

            Vector2 dir = target.GetWorldPos();

            if (Aria.IsTargetInArea(dir, 0) == false)
                continue;

            // Damage is Values[0] + ValuesUp[0] * (spellLv - 1), so 100 and 20 at level 3 give
            // 140. No attacker is passed.
            Character.HPEvent evt = target.DecHP(null, Metadata.Values[0] + Metadata.ValuesUp[0] * cardLv);

            // Knockback is not derived from a character; a fixed upward push of 5 is used instead.
            evt.IsPushCalcByCharacter = false;
            evt.IsPushCanceld = false;
            evt.IsDecrease = true;
            evt.FinPushVector.y = 5;

            evt.Process();

            // Effect Setting From Data
            BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, dir, null);
        }

        // Map objects are hit regardless of team and lose Values[1] + ValuesUp[1] * (spellLv - 1)
        // live count, cast to int.
        listCnt = MapObjectManager.Instance.mapObjList.Count;
        for (int i = 0; i < listCnt; i++)
        {
            MapObject Obj = MapObjectManager.Instance.mapObjList[i];

            Vector2 dir = Obj.GetWorldPos();

            if (Aria.IsTargetInArea(dir, 0) == false)
                continue;

            Obj.DecreaseLiveCount((int)(Metadata.Values[1] + Metadata.ValuesUp[1] * cardLv));

            // Effect Setting From Data
            BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, dir, null);
        }
    }

    public override void OnEffectFinished(BaseEffect effect) { }
}
