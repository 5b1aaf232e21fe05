using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What the patch scene loads, done in this process on the engine stand-in: the bundles, every
    /// table and the global prefabs, so pirates can be made as the game makes them.
    /// </summary>
    static class Patched
    {
        public static void Load()
        {
            Host.Reset();
            Host.Log = null;
            OpeningScene.Load();
            // Its persistent managers stay; the logo's own objects go before they lead to the title.
            Host.LoadScene("Patch", null);
            AssetBundleManager.BaseDownloadingURL = "file://" + System.IO.Path.GetFullPath(Application.dataPath) + "/";
            foreach (string bundle in new[] { "data_tables", "prefabs", "ui_prefab", "effect", "skill_prefab", "skill_icon", "skill_animation", "spine" })
                AssetBundleManager.LoadAssetBundle(bundle + ".unity3d", false);
            Assert.True(Host.RunUntil(() => AssetBundleManager.IsDownLoadComplete(), 50));
            new Galrolio.Synchronize();
            TableDataManager.Load();
            ResourceManagerNew.Instance.GlobalCharacter = ResourceManagerNew.Instance.Load("prefabs.unity3d", "Character") as GameObject;
            ResourceManagerNew.Instance.GlobalCharacter_Fly = ResourceManagerNew.Instance.Load("prefabs.unity3d", "Character_Fly") as GameObject;
            ResourceManagerNew.Instance.GlobalMapObjGuage = ResourceManagerNew.Instance.Load("prefabs.unity3d", "MapOjbectGuageUI") as GameObject;
            ResourceManagerNew.Instance.PrepareMapObjectGauge();
        }

        /// <summary>Loads the tables, then a scene of its own that holds the battle's character
        /// manager (the logo scene would go on to the title).</summary>
        public static void Pirates()
        {
            Load();
            Host.LoadScene("Pirates", delegate { new GameObject("CharacterManager", typeof(CharacterManager), typeof(MapObjectManager)); });
        }

        public static Character Pirate(int card, Enums.Pirate.Team team, float x)
        {
            Character c = CharacterManager.Instance.AddCharacter(card, 1);
            c.SetCurTeam(team);
            c.SetWorldPos(new Vector2(x, 0));
            return c;
        }

        public static Metadata.StatusEffect Status(int id)
        {
            return TableDataManager.GetMetadata<Metadata.StatusEffect>(id);
        }
    }

    /// <summary>
    /// The rules skills and status effects rest on, on pirates made from their cards. One frame is
    /// one 0.04 s tick of a pirate.
    /// </summary>
    public class SkillRuleTests
    {
        // A pirate with attack 10 whose skill waits for a hit.
        const int Strong = 1122;
        const int Stun = 250, Poison = 251, Burn = 252, Charm = 254, Heal = 256, AddBuff = 257, MultiplyBuff = 258, HalveStun = 293;

        [Fact]
        public void EveryKindATableCanNameIsMadeFromItsRow()
        {
            Patched.Load();
            foreach (System.Type type in typeof(Skill.BaseSkill).Assembly.GetTypes())
            {
                if (type.Namespace == "Skill" && typeof(Skill.BaseSkill).IsAssignableFrom(type))
                    Assert.IsType(type, Skill.BaseSkill.NewSkill(type));
                if (type.Namespace == "StatusEffect" && typeof(StatusEffect.StatusEffect).IsAssignableFrom(type))
                    Assert.IsType(type, StatusEffect.StatusEffect.NewStatusEffect(type));
            }
            foreach (Metadata.Skill row in TableDataManager.GetMetadatas<Metadata.Skill>())
                Assert.IsType(row.Type, Skill.BaseSkill.NewSkill(row.Type));
            foreach (Metadata.StatusEffect row in TableDataManager.GetMetadatas<Metadata.StatusEffect>())
                Assert.IsType(row.Type, StatusEffect.StatusEffect.NewStatusEffect(row.Type));
        }

        [Fact]
        public void DurationsRestartByIdAndAreRefusedOverTheTypeLimit()
        {
            Patched.Pirates();
            Character enemy = Patched.Pirate(Strong, Enums.Pirate.Team.Enemy, 20);
            Character a = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 0);

            StatusEffect.StatusEffect stun = a.AddStatusEffect(Patched.Status(Stun), enemy);
            Assert.Equal(1, a.AIDisable);
            Assert.Equal(1, a.SkillDisable);
            Host.Frames(30);
            Assert.Same(stun, a.AddStatusEffect(Patched.Status(Stun), enemy));
            Host.Frames(45);
            Assert.Equal(1, a.AIDisable);
            Host.Frames(6);
            Assert.Equal(0, a.AIDisable);
            Assert.Empty(a.StatusEffectList.FindAll(s => s is StatusEffect.Stun));

            a.AddStatusEffect(Patched.Status(Charm), enemy);
            Assert.Equal(Enums.Pirate.Team.Enemy, a.GetCurTeam());
            Assert.Null(a.AddStatusEffect(typeof(StatusEffect.Charmed), 1f));
            Host.Frames(76);
            Assert.Equal(Enums.Pirate.Team.Ally, a.GetCurTeam());

            a.AddStatusEffect(Patched.Status(HalveStun), enemy);
            a.AddStatusEffect(Patched.Status(Stun), enemy);
            Host.Frames(24);
            Assert.Equal(1, a.AIDisable);
            Host.Frames(2);
            Assert.Equal(0, a.AIDisable);
        }

        [Fact]
        public void DamageOverTimeTicksAtItsIntervalAndSpreads()
        {
            Patched.Pirates();
            Character caster = Patched.Pirate(Strong, Enums.Pirate.Team.Enemy, 20);
            Character a = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 0);
            Character near = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 1.5f);
            Character far = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 6);
            Assert.Equal(10, caster.Attack);

            // 20% of the caster's attack every 0.5 s, for 3 s.
            a.AddStatusEffect(Patched.Status(Poison), caster);
            Host.Frames(80);
            Assert.Equal(a.MaxHp - 6 * 2, a.CurHp);

            // Poison never kills: a tick that would leave less than 2 is cut to leave 2.
            a.SetHP(5);
            a.AddStatusEffect(Patched.Status(Poison), caster);
            Host.Frames(80);
            Assert.True(a.IsLive);
            Assert.Equal(1, a.CurHp);

            // A burn spreads to allies within 2 units after its first tick.
            a.SetHP(a.MaxHp);
            a.AddStatusEffect(Patched.Status(Burn), caster);
            Host.Frames(13);
            Assert.NotNull(near.GetStatusEffect(typeof(StatusEffect.Burn)));
            Assert.Null(far.GetStatusEffect(typeof(StatusEffect.Burn)));

            // A negative amount heals, up to the maximum.
            far.SetHP(50);
            far.AddStatusEffect(Patched.Status(Heal), caster);
            Host.Frames(13);
            Assert.Equal(52, far.CurHp);
            far.SetHP(far.MaxHp - 1);
            Host.Frames(13);
            Assert.Equal(far.MaxHp, far.CurHp);
        }

        [Fact]
        public void BuffsAddToTheCardsStatsUntilTheyEnd()
        {
            Patched.Pirates();
            Character a = Patched.Pirate(Strong, Enums.Pirate.Team.Ally, 0);
            Character enemy = Patched.Pirate(Strong, Enums.Pirate.Team.Enemy, 20);
            float hp = a.MaxHp;

            a.AddStatusEffect(Patched.Status(AddBuff), a);
            Assert.Equal(30, a.Attack);
            Assert.Equal(5, a.Defence);
            Assert.Equal(hp + 50, a.MaxHp);
            Assert.Equal(hp + 50, a.CurHp);

            // Defence comes off every hit.
            a.DecHP(enemy, 12).Process();
            Assert.Equal(hp + 43, a.CurHp);

            a.AddStatusEffect(Patched.Status(MultiplyBuff), a);
            Assert.Equal(35, a.Attack);
            Assert.Equal(hp * 1.5f + 50, a.MaxHp);

            Host.Frames(126);
            Assert.Equal(10, a.Attack);
            Assert.Equal(0, a.Defence);
            Assert.Equal(hp, a.MaxHp);
            Assert.Equal(hp, a.CurHp);
        }

        [Fact]
        public void SkillsPickTheirTargetsByTeamRangeAndCount()
        {
            Patched.Pirates();
            Character healer = Patched.Pirate(1101, Enums.Pirate.Team.Ally, 0);
            Character near = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 3);
            Character far = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 9);
            Character enemy = Patched.Pirate(1001, Enums.Pirate.Team.Enemy, 2);
            Character farEnemy = Patched.Pirate(1001, Enums.Pirate.Team.Enemy, 7);
            foreach (Character c in new[] { healer, near, far, enemy })
                c.SetHP(50);

            // Half the healer's attack back to itself and every ally within 5 units.
            Host.Frames(1);
            Assert.Equal(55, healer.CurHp);
            Assert.Equal(55, near.CurHp);
            Assert.Equal(50, far.CurHp);
            Assert.Equal(50, enemy.CurHp);

            // One enemy target: the nearest one.
            Skill.BaseSkill shot = healer.AddSkill(TableDataManager.GetMetadata<Metadata.Skill>(151));
            Assert.Equal(new List<Character> { enemy }, shot.GetTargerList(healer.GetWorldPos(), shot.GetTargetTeam()));
            farEnemy.SetWorldPos(new Vector2(-1, 0));
            Assert.Equal(new List<Character> { farEnemy }, shot.GetTargerList(healer.GetWorldPos(), shot.GetTargetTeam()));
        }
    }
}
