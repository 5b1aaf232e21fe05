/*
 * Spawns bombs at the owner when the skill fires and pushes them toward the target, or in random
 * directions when there is none. Init preloads the resources of map object 40000, the same id that
 * OnActived spawns. CheckActive blocks activation while the owner is in caution state. OnActived
 * creates Values[0] bombs and sets each bomb's damage and opposing team before giving it a push
 * vector.
 */
using UnityEngine;

namespace Skill
{
    /// <summary>
    /// 폭탄 스킬
    /// </summary>
    public class BombThrowing : BaseSkill
    {
        /* constructors */
        public BombThrowing()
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

            int _boomId = 40000;
            Metadata.MapObject _boomObject = TableDataManager.GetMetadata<Metadata.MapObject>(_boomId);
            ResourceManagerNew.Instance.Load(_boomObject, true);
        }

        public override void CheckActive(Enums.Skill.ActiveType type)
        {
            // An owner in caution state never activates this skill; in every other case the base
            // check decides.
            if (Owner.GetCautionState())
            {
                return;
            }

            base.CheckActive(type);
        }

        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        {
            base.OnActived();

            // Values[0] is the bomb count, so a value of zero or less spawns nothing.
            for ( int i = 0; i < Metadata.Values[0]; ++i )
            {
                MapObject_Bomb _MyBomb = MapObjectManager.AddMapObject(40000) as MapObject_Bomb;
                // The result of AddMapObject is cast with as, so an object of another type gives
                // null and that iteration does nothing.
                if (_MyBomb != null)
                {
                    _MyBomb.SetWorldPos(Owner.GetWorldPos());
                    _MyBomb.OnBomb();

                    _MyBomb.SetBoomDamege(GetDamageValue(null));
                    // The bomb hurts the team opposite the owner's. An owner on any other team
                    // leaves the bomb's damage team unset.
                    if (Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
                    {
                        _MyBomb.SetDamegeTeam(Enums.Pirate.Team.Enemy);
                    }
                    else if (Owner.GetCurTeam() == Enums.Pirate.Team.Enemy)
                    {
                        _MyBomb.SetDamegeTeam(Enums.Pirate.Team.Ally);
                    }

                    if (ActiveInfoData.Target != null)
                    {
                        // The direction runs from the target to the owner and is normalized, then
                        // its y is replaced and its x tripled, then negated. Example: owner at
                        // (0,0) and target at (4,0) give (-4,0), then (-1,0), then (-1,-1.5), then
                        // (-3,-1.5), so the push is (3,1.5), toward the target and upward.
                        Vector2 _v2TargetDir = Owner.GetWorldPos() - ActiveInfoData.Target.GetWorldPos();
                        _v2TargetDir.Normalize();

                        _v2TargetDir.y = -1.5f;

                        _v2TargetDir.x *= 3f;
                        _MyBomb.SetPushVector(-_v2TargetDir);
                    }
                    else
                    {
                        Vector2 _v2TargetDir = Vector2.zero;
                        
                        // This y is negated twice, so the push's y is the positive roll. The x
                        // roll is shifted by 3 so it centres on zero; a roll of 5 gives 2, which
                        // becomes a push x of -2.
                        _v2TargetDir.y = -Util.Random.IRange(1, 4);

                        _v2TargetDir.x = Util.Random.IRange(0, 6) - 3;
                        _MyBomb.SetPushVector(-_v2TargetDir);

                        // Only bombs thrown without a target get a random speed.
                        _MyBomb.SetSpeed(Util.Random.IRange(1, 3));
                    }
                }
            }
        }

        #endregion
    }
}
