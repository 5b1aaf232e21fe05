/*
 * Removes the sectors that neighbor the owner's current sector from the stage and destroys their
 * yard objects. The skill does nothing unless the owner stands in a sector that exists, is not a
 * cabin and is a yard.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skill
{
    /// <summary>
    /// 야드 파괴 스킬
    /// </summary>
    public class DestroyYard : BaseSkill
    {
        /* constructors */
        public DestroyYard()
        {
        }

        public override void OnActived()
        {
            base.OnActived();

            NaviSector cSector = Owner.GetCurSector();
            if (cSector == null)
                return;

            if (cSector.IsCabin())
                return;

            if ( cSector.IsYard() == false )
            { 
                return;
            }

            // GetNeighborSector fills the list. Each neighbor is removed from the current sector's
            // parent stage before its yard object is destroyed.
            List<NaviSector> naviSectors = new List<NaviSector>();
            NaviSector.GetNeighborSector(cSector, ref naviSectors);
            
            NaviStage cStage = cSector.parentStage;
            for (int i = 0; i < naviSectors.Count; ++i)
            {
                NaviSector cNaviSector = naviSectors[i];
                cStage.RemoveSector(cNaviSector);
                cNaviSector.DestroyMyYardObject();
            }
        }
    }
}
