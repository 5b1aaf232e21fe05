/*
 * Moves the owner next to its target. CheckActive lets the skill fire only when the target lies
 * within a distance band and a landing point is found on a neighboring navigation sector. It
 * stores that point, and OnActived teleports the owner there and plays the target effect.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Skill
{
    public class ShadowStep : BaseSkill
    {
        Vector2 skillPos = Vector2.zero;

        public ShadowStep()
        {

        }

        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);

            CooltimeTimer = 0;
        }
        public override void CheckActive(Enums.Skill.ActiveType type)
        {
            if (Owner.Target == null)
                return;

            Vector2 diff = Owner.Target.GetWorldPos() - Owner.GetWorldPos();

            // The distance must lie between Values[0] and Values[1], with both ends accepted.
            if (diff.magnitude < Metadata.Values[0])
                return;

            if (diff.magnitude > Metadata.Values[1])
                return;

            bool isArrive = false;
            Vector2 realPos = new Vector2();

            // This is the target's sector, not the owner's; its neighbors are searched for a
            // landing point.
            NaviSector Owner_sector = this.Owner.Target.GetCurSector();

            List<NaviSector> neighbor = new List<NaviSector>();
            NaviSector.GetNeighborSector(Owner_sector, ref neighbor);

            Vector2 pos = this.Owner.Target.GetPos();
            pos.x += Util.Random.IRange(-1f, 1f);
            pos.y += 0.8f;

            Vector2 startPos = pos;
            // The probe segment starts just above the target, shifted randomly within one unit on
            // x and 0.8 up, and runs 40 units down. The first neighbor sector it crosses gives the
            // landing point.
            Vector2 endPos = pos - Vector2.up * 40;

            for (int i = 0; i < neighbor.Count; i++)
            {
                NaviSector neighborSector = neighbor[i];

                if (neighborSector.IntersectPoint(startPos, endPos, ref realPos) == true)
                {
                    isArrive = true;
                    break;
                }
            }

            // With no hit, skillPos keeps its old value and base.CheckActive is skipped, so the
            // skill does not fire.
            if (isArrive == false)
                return;

            skillPos = realPos;

            base.CheckActive(type);

        }
        public override void OnActived()
        {
            base.OnActived();

            Owner.SetPos(skillPos);
            Owner.IsArrive = true;


            GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.TargetEffect);

            Effect.BaseEffect baseE = Effect.BaseEffect.CreateEffectFromPrefab(prefab,
                this.gameObject, this.gameObject, null);

            if (baseE != null)
            {
                baseE.Init(prefab.transform.position, this.gameObject, this.gameObject, this);
            }
        }
    }
}
