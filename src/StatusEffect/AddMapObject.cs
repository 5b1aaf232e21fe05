/*
 * A one-shot status effect: Init spawns a map object at the owner's position, plays an effect
 * prefab on the owner and then destroys the status effect within the same call.
 */
using UnityEngine;
using System.Collections.Generic;
using Util;

namespace StatusEffect
{
    [StatusEffectTypeLimit(0, false)]
    public class AddMapObject : StatusEffect
    {
        List<Metadata.Skill> addSkills = new List<Metadata.Skill>();

        public AddMapObject()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            // The map object id comes from the table data, Metadata.Values[0], not from the values
            // argument.
            MapObject mapObj = MapObjectManager.AddMapObject(Metadata.Values[0]);
            mapObj.SetWorldPos(owner.GetWorldPos());
            GameObject effectObj = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
            // If the effect prefab fails to load, Init returns before Destroy, so the status
            // effect remains on the owner.
            if (effectObj == null)
            {
                return;
            }

            Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(
                                   effectObj,                   
                                   Owner.gameObject,
                                   Owner.gameObject,
                                   this,
                                   null);
            // Destroying at the end makes the effect last for no time beyond Init.
            Destroy();
            return;
        }
    }
}
