/*
 * Heal spell. At a timed effect event, every active Ally character inside the event's area gets an
 * HP change with IsDecrease false, plus an optional status effect and a hit effect.
 */
using UnityEngine;
using Effect;
using Metadata;

public class Spell_Heal : Spell
{
    int StatusID;
    public Spell_Heal(int lv)
    {
        // Create Metadata of Spell_Heal
        Metadata = global::Metadata.Spell.GetMetadata(Type.Heal, lv);

        // Values[9] holds a status-effect id, and its resources are preloaded here so the event
        // can apply it.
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

        // At least one value is needed, because Values[0] is the base amount.
        if (Metadata.Values.Length == 0)
            return;

        // Actual effect for spell 'Heal'
        Vector2 center = effect.transform.position;
        int listCnt = CharacterManager.Instance.CharacterList.Count;

        // The hit area comes from the ObjectValueAria on the event's first object.
        GameObject objCollider = timeEvent.ObjectValus[0] as GameObject;
        ObjectValueAria Aria = objCollider.GetComponent<ObjectValueAria>();
        if (Aria == null)
            return;

        for (int i = 0; i < listCnt; i++)
        {
            Character target = CharacterManager.Instance.CharacterList[i];

            if(target == null)                                 continue;
            if(target.gameObject.activeSelf == false)                continue;
            if(target.EngageDisable > 0)            continue;

            Enums.Pirate.Team targetTeam = target.GetCurTeam();

            // Only Ally-team characters are healed; map objects are left alone.
            if(targetTeam != Enums.Pirate.Team.Ally)           continue;

            Vector2 dir = target.GetWorldPos();

            if (Aria.IsTargetInArea(dir, 0) == false)
                continue;

            int cardLv = spellLv - 1;

            // The amount is Values[0] + ValuesUp[0] * (spellLv - 1), so 50 and 10 at level 3 give
            // 70.
            Character.HPEvent evt = target.DecHP(null, Metadata.Values[0] + (Metadata.ValuesUp[0]) * cardLv);

            evt.IsPushCalcByCharacter = true;
            // Push is cancelled, so healed allies are not knocked back.
            evt.IsPushCanceld = true;
            evt.IsDecrease = false;

            // A StatusID of 0 means no status. When it is set, the status is added before Process
            // runs.
            if(StatusID != 0)
            {
                evt.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID));
            }

            evt.Process();

            // Effect Setting From Data
            BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, dir, null);
        }
    }

    public override void OnEffectFinished(BaseEffect effect) { }
}
