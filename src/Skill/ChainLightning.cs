/*
 * Sends a chain-lightning object from the owner to the activation target and deals damage when the
 * object reports a hit. Init loads the ChainLightningObject prefab and keeps an inactive instance
 * of it as a template. OnActived clones that template and initializes the clone with this skill as
 * its receiver. The clone reaches this skill through ThunderRechedTarger, which applies the
 * damage.
 */
using UnityEngine;


namespace Skill
{
    public class ChainLightning : BaseSkill, ChainLightningObject.ThunderEventReciver
    {
        ChainLightningObject prefap;

        public ChainLightning()
        {
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);

            GameObject prefap_ = ResourceManagerNew.Instance.Load("skill_prefab.unity3d", "ChainLightningObject") as GameObject;
            GameObject temp = GameObject.Instantiate(prefap_) as GameObject;
            // The template stays inactive, and each clone is activated on its own in OnActived.
            temp.SetActive(false);
            prefap = temp.GetComponent<ChainLightningObject>();
        }

        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        {
            base.OnActived();
            ChainLightningObject clone = GameObject.Instantiate(prefap) as ChainLightningObject;
            clone.gameObject.SetActive(true);

            // The clone is created and activated before this check, so without a target it stays
            // active but never gets Init.
            if (ActiveInfoData.Target == null)
                return;

            // The chain's team is taken from the first target's team. Targetea, Distance and
            // Values[0] come straight from the skill metadata.
            clone.Init(this, Owner.gameObject, ActiveInfoData.Target, ActiveInfoData.Target.GetCurTeam(), this.Metadata.Targetea, this.Metadata.Distance, Metadata.Values[0]);
        }

        public void ThunderRechedTarger(GameObject start, Character Target)
        {
            ProcessDamage(Target, Enums.Skill.DamageCancelType.ApplyAllDamage, Enums.Skill.ClassResistanceApplyType.Mix);
        }
    }
}
