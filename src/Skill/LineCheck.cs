/*
 * Lets the skill activate only when the owner's target lies within a distance band and stands in a
 * sector neighboring the owner's. Every check runs in CheckActive before control passes to the
 * base check. Init only resets the cooldown timer to zero after the base setup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skill
{
    /// <summary>
    /// 타겟이 인접 섹터에 있을 때만 발동하는 스킬
    /// </summary>
    public class LineCheck : BaseSkill
    {
        /* constructors */
        public LineCheck()
        {
        }
        
        /* public - [abstract], [override] methods */
        #region inherited

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);
            CooltimeTimer = 0.0f;
        }

        /// <summary>
        /// 발동하기 전 조건을 체크하는 메서드
        /// </summary>
        public override void CheckActive(Enums.Skill.ActiveType type)
        {
            if (Owner.Target == null)
            {
                return;
            }

            Vector2 dist = Owner.Target.GetWorldPos() - Owner.GetWorldPos();
            
            // Values[0] and Values[1] are in hundredths of a unit, and Values[1] = 0 removes the
            // upper limit. Example: Values[0] = 100 and Values[1] = 500 accept a target 3 units
            // away and reject one 0.8 or 6 units away.
            if (dist.magnitude < this.Metadata.Values[0] * 0.01f)
            {
                return;
            }

            if (dist.magnitude > this.Metadata.Values[1] * 0.01f && this.Metadata.Values[1] != 0)
            {
                return;
            }

            List<NaviSector> NaviSectors = new List<NaviSector>();
            // The target passes only if its current sector appears in the neighbor list built from
            // the owner's sector.
            NaviSector.GetNeighborSector(Owner.GetCurSector(), ref NaviSectors);

            bool bFind = false;
            for ( int i = 0; i < NaviSectors.Count; ++i)
            {
                NaviSector tempNavi = NaviSectors[i];
                if (Owner.Target.GetCurSector() == tempNavi)
                    bFind = true;
            }

            if (bFind == false)
                return;

            base.CheckActive(type);
        }

        #endregion
    }
}
