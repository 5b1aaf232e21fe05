/*
 * Passes an HPEvent about its owner to each other live, engageable character through
 * OnAnybodyDead.
 */
using UnityEngine;


namespace Skill
{
    public class AnybodyDead : BaseSkill
    {
        public AnybodyDead()
            : base()
        {
        }

        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);
        }

        public override void OnActived()
        {
            base.OnActived();

            // A zero-amount DecHP call produces the owner's HPEvent, which is handed to every
            // listener below.
            Character.HPEvent ownerEvent = Owner.DecHP( null, 0 );
            
            
            for (int i=0;i<CharacterManager.Instance.CharacterList.Count;i++)
            {
                Character ChrarcterOn = CharacterManager.Instance.CharacterList[i];
                
                if ( ChrarcterOn == null )
                    continue;
                if ( ChrarcterOn == Owner )
                    continue;
                if ( !ChrarcterOn.IsLive )
                    continue;
                if ( ChrarcterOn.EngageDisable > 0 )
                    continue;
                
                ChrarcterOn.OnAnybodyDead( ownerEvent );
            }

        }
    }
}
