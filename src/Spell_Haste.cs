/*
 * Haste spell. When its effect starts, every Ally-team character on the navigation stage of the
 * scene's enemyShip receives the status effect whose id is Values[0].
 */
using UnityEngine;
using System.Collections.Generic;
using Effect;
using Metadata;

public class Spell_Haste : Spell
{
    public Spell_Haste(int lv)
    {
        // Create Metadata of Spell_Haste
        Metadata = global::Metadata.Spell.GetMetadata(Type.Haste, lv);
    }

    public override void Init()
    {

    }

    public override void OnEffectStarted(BaseEffect baseE)
    {
        // A missing status metadata, scene or ship ends the call without applying anything.
        Metadata.StatusEffect statusEffectMetadata = TableDataManager.GetMetadata<Metadata.StatusEffect>(Metadata.Values[0]);

        if (statusEffectMetadata == null)
            return;

        if (Scene.InGameScene.Instance == null)
            return;

        if (Scene.InGameScene.Instance.enemyShip == null)
            return;

        List<Character> charactersInShip = Scene.InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;

        for(int i = 0; i < charactersInShip.Count; i++)
        {
            Character character = charactersInShip[i];
            if (character == null)
                continue;

            // Characters of any other team on that stage are skipped.
            if(character.GetCurTeam() != Enums.Pirate.Team.Ally)
            {
                continue;
            }

            // Caster and skill are passed as null, so the status has no source character.
            character.AddStatusEffect(statusEffectMetadata, null, null);
        }
    }

    /// <summary>
    /// Only validates its inputs; the status is applied at effect start.
    /// </summary>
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
    }

    public override void OnEffectFinished(BaseEffect effect) { }
}
