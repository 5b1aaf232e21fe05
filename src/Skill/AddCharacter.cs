/*
 * Spawns copies of card Values[0] at the owner's position and level. Values[1] sets the count,
 * Values[2] equal to 1 makes them Neutral, and Values[3] names a status effect to apply.
 * ExceptGroups can replace the count with a tally of live teammates. Each spawn gets a small
 * upward push, a team and an AI mode based on the owner's team and the game mode.
 */
using System;
using UnityEngine;


namespace Skill
{
    public class AddCharacter : BaseSkill
    {
        public AddCharacter()
            : base()
        {
        }


        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);

            {
                // Preloads the card resources used when spawning.
                int id = Metadata.Values[0];
                Metadata.Card Card = TableDataManager.GetMetadata<Metadata.Card>(id);
                ResourceManagerNew.Instance.Load(Card);
            }
        }

        public override void OnActived()
        {
            // Logs the random seed and replay time before and after spawning, bracketing the
            // random calls below.
            Util.Debug.Log("AddCharacter " + Util.Random.GetSeed() + "/" + ReplayManager.Instance.GetCurTime());

            base.OnActived();

            Data.Card tmpData = Owner.Data;
            tmpData.Refresh(0);

            int id = Metadata.Values[0];
            int lv = Owner.Data.Level;
            bool IsEnemy = false;

            if ( Metadata.Values[2] == 1)
                IsEnemy = true;

            int Statusid = Metadata.Values[3];
            int count = Metadata.Values[1];
            
            // Example: groups A and B, with teammate X in A and teammate Y in both A and B, give 2
            // + 1 = 3 spawns; a tally of 0 keeps Values[1].
            if ( ( Metadata.ExceptGroups != null ) && ( Metadata.ExceptGroups.Length > 0 ) )
            {
                int RemainCount = 0;

                // Each live teammate counts once for every listed group it belongs to.
                for (int i=0;i<Metadata.ExceptGroups.Length;i++)
                {
                    for (int j=0;j<CharacterManager.Instance.CharacterList.Count;j++)
                    {
                        if (CharacterManager.Instance.CharacterList[j] == null)
                            continue;
                        
                        if ( CharacterManager.Instance.CharacterList[j].GetCurTeam() != Owner.GetCurTeam() )
                        
                            continue;
                        
                        if ( CharacterManager.Instance.CharacterList[j].gameObject.activeSelf == false )
                            continue;

                        // A teammate matches when one of its Groups entries Contains the listed
                        // group.
                        if ( System.Array.Find(CharacterManager.Instance.CharacterList[j].metadata.Groups, group => group.Contains(Metadata.ExceptGroups[i])) == null )
                            continue;

                        RemainCount ++;
                    }
                }

                if ( RemainCount > 0 )
                    count = RemainCount;
            }
        
            for (int i = 0; i < count; i++)
            {
                // A failed spawn is skipped without a retry, so fewer than count characters may
                // appear.
                Character newCharacter = CharacterManager.Instance.AddCharacter(id, lv, 0, false);
                if ( newCharacter == null )
                    continue;

                Vector2 pos = Owner.GetWorldPos();
                newCharacter.SetWorldPos(pos);

                // Random sideways push between -1 and 1, plus an upward push of 5.
                Vector2 force = new Vector2(Util.Random.IRange(-1f, 1f), 5);
                newCharacter.SetPushVector(force);

                
                // Values[2] of 1 makes the spawn Neutral instead of joining the owner's team.
                if ( IsEnemy == false )
                {
                    newCharacter.SetCurTeam( Owner.GetCurTeam() );
                }
                else
                {
                    newCharacter.SetCurTeam( Enums.Pirate.Team.Neutral );
                }
                
                
                // The AI follows the owner's team, not the spawn's. Allied owners give Search;
                // other owners give Search only in Colosseum or Arena and Wander elsewhere.
                if ( Owner.GetCurTeam() == Enums.Pirate.Team.Ally )
                {
                    newCharacter.SetCurAi( Enums.CardMeta.AI.Search );
                }
                else
                {
                    if(Scene.InGameScene.Instance != null && (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum || Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Arena))
                        newCharacter.SetCurAi( Enums.CardMeta.AI.Search );
                    else
                        newCharacter.SetCurAi( Enums.CardMeta.AI.Wander );
                }

                
                // Status id 0 means none, and an id with no table row is ignored.
                if ( Statusid != 0 )
                {
                    Metadata.StatusEffect status = TableDataManager.GetMetadata<Metadata.StatusEffect>(Statusid);
                    if (status != null)
                    {
                        newCharacter.AddStatusEffect(status);
                    }
                }

            }

            Util.Debug.Log("AddCharacter End " + Util.Random.GetSeed() + "/" + ReplayManager.Instance.GetCurTime());
        }
    }
}
