/*
 * Ties map objects to the owner's life. When the owner dies, or whenever this effect is destroyed,
 * each live map object whose metadata Id equals values[0] is killed. DoDie only forwards to
 * Destroy, so both paths run the same sweep.
 */
using UnityEngine;

namespace StatusEffect
{
    public class DestroyMapObjectWithOwner : global::StatusEffect.StatusEffect
    {
        int mapObjId;
        public DestroyMapObjectWithOwner()
        {

        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            mapObjId = values[0];
        }

        public override void DoDie(Character.HPEvent hpEvent)
        {
            base.DoDie(hpEvent);
            Destroy();
        }

        public override void Destroy()
        {
            base.Destroy();

            // Entries that are null, have no metadata, are already dead or carry another Id are
            // skipped. Every matching object dies, not only the first one.
            for (int i = 0; i < MapObjectManager.Instance.mapObjList.Count; i++)
            {
                var mapObj = MapObjectManager.Instance.mapObjList[i];

                if (mapObj == null)
                {
                    continue;
                }
                if (mapObj.Metadata == null)
                {
                    continue;
                }
                if (!mapObj.IsLive)
                {
                    continue;
                }
                if (mapObj.Metadata.Id != mapObjId)
                {
                    continue;
                }


                mapObj.Dead();
            }
        }

    }
}
