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
            foreach (string bundle in new[] { "data_tables", "prefabs", "ui_prefab", "effect", "skill_prefab", "skill_icon", "skill_animation", "spine", "data_map", "ship_prefab", "scene", "background_prefab", "2d_common", "data_event" })
                AssetBundleManager.LoadAssetBundle(bundle + ".unity3d", false);
            Assert.True(Host.RunUntil(() => AssetBundleManager.IsDownLoadComplete(), 50));
            new Galrolio.Synchronize();
            TableDataManager.Load();
            ResourceManagerNew.Instance.GlobalImage = (ResourceManagerNew.Instance.Load("prefabs.unity3d", "Image") as GameObject).GetComponent<UnityEngine.UI.Image>();
            ResourceManagerNew.Instance.GlobalCharacter = ResourceManagerNew.Instance.Load("prefabs.unity3d", "Character") as GameObject;
            ResourceManagerNew.Instance.GlobalCharacter_Fly = ResourceManagerNew.Instance.Load("prefabs.unity3d", "Character_Fly") as GameObject;
            ResourceManagerNew.Instance.GlobalMapObjGuage = ResourceManagerNew.Instance.Load("prefabs.unity3d", "MapOjbectGuageUI") as GameObject;
            ResourceManagerNew.Instance.PrepareMapObjectGauge();
        }

        /// <summary>Loads the tables, then a scene of its own that holds the battle scene and its
        /// character manager, as pirates fight only in a battle (the logo scene would go on to the
        /// title).</summary>
        public static void Pirates()
        {
            Load();
            Host.LoadScene("Pirates", delegate { new GameObject("CharacterManager", typeof(CharacterManager), typeof(MapObjectManager), typeof(Scene.InGameScene)); });
        }

        public static Character Pirate(int card, Enums.Pirate.Team team, float x, float y = 0)
        {
            Character c = CharacterManager.Instance.AddCharacter(card, 1);
            c.SetCurTeam(team);
            c.SetWorldPos(new Vector2(x, y));
            return c;
        }

        public static Metadata.StatusEffect Status(int id)
        {
            return TableDataManager.GetMetadata<Metadata.StatusEffect>(id);
        }

        /// <summary>A ship of these cards, one a unit apart from x (the enemy ship stands reversed:
        /// its deck holds x from 3 to 6); UIDs count from firstUid.</summary>
        public static Schema.Data.Preset Ship(int firstUid, float x, params int[] cards)
        {
            Schema.Data.Preset ship = new Schema.Data.Preset() { Id = 1, Theme = 1 };
            for (int i = 0; i < cards.Length; i++)
            {
                ship.AllCharacters.Add(new Schema.Data.Character() { UID = firstUid + i, Id = cards[i], Level = 1, Rank = 1, Count = 1 });
                ship.Characters.Add(new Schema.Data.Preset.ShipChracter() { uid = firstUid + i, tableID = cards[i], lv = 1, posx = x + i });
            }
            return ship;
        }

        /// <summary>Watches a kept battle as the mail's replay button does: the attacker's crew on
        /// the player's ship, the defender's on the enemy ship, the cannon doing what the replay
        /// recorded.</summary>
        public static Scene.InGameScene Replay(Replay replay)
        {
            Load();
            UserDataManager.Instance.OnRefreshShipDeployData();
            ReplayManager.Instance.LoadReplayData(Galrolio.Network.Compress(replay));
            Assert.True(Host.RunUntil(() => Scene.InGameScene.Instance != null && Scene.InGameScene.Instance.LoadComplete, 300));
            return Scene.InGameScene.Instance;
        }

        /// <summary>Loads the attacker's pirate of that UID into the cannon at second t and fires
        /// it at the spot x, y of the enemy deck a second later.</summary>
        public static void Fire(Replay replay, float t, int uid, float x, float y)
        {
            replay.Actions.Add(new Replay.Action() { Time = t, Type = global::Replay.ActionType.LoadCharacter, Value1 = uid });
            replay.Actions.Add(new Replay.Action() { Time = t + 0.5f, Type = global::Replay.ActionType.FireCharacter, Value2 = 1000, Value3 = 4500, Value4 = (int)(x * 100), Value5 = (int)(y * 100) });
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

            // A sniper's aim holds only in ranged stance, and the smart ranged AI ends with its effect.
            a.AddStatusEffect(Patched.Status(309), enemy);
            Host.Frames(1);
            Assert.Null(a.GetStatusEffect(typeof(StatusEffect.Sniper)));
            a.AddStatusEffect(Patched.Status(308), enemy);
            Assert.True(a.SmartRangeAI);
            Host.Frames(76);
            Assert.False(a.SmartRangeAI);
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
            Assert.Equal(2, a.CurHp);

            // A poison resistance holds for its 5 s only.
            a.AddStatusEffect(Patched.Status(273), caster);
            Assert.Null(a.AddStatusEffect(Patched.Status(Poison), caster));
            Host.Frames(126);
            Assert.NotNull(a.AddStatusEffect(Patched.Status(Poison), caster));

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
        public void AChainLightningEndsWhereNoLiveTargetIsLeft()
        {
            Patched.Pirates();
            Metadata.Skill lightning = TableDataManager.GetMetadata<Metadata.Skill>(156);
            Character[] row = { Patched.Pirate(1001, Enums.Pirate.Team.Ally, 1), Patched.Pirate(1001, Enums.Pirate.Team.Ally, 2), Patched.Pirate(1001, Enums.Pirate.Team.Ally, 3) };
            Patched.Pirate(Strong, Enums.Pirate.Team.Enemy, 0).AddSkill(lightning).OnEngageed(row[0]);
            Host.Frames(60);
            Assert.All(row, c => Assert.Equal(c.MaxHp - 10, c.CurHp));
            Assert.Null(Object.FindObjectOfType<ChainLightningObject>());

            // The next two are gone before the bolt hops: it strikes the first and ends.
            Character[] second = { Patched.Pirate(1001, Enums.Pirate.Team.Ally, 31), Patched.Pirate(1001, Enums.Pirate.Team.Ally, 32), Patched.Pirate(1001, Enums.Pirate.Team.Ally, 33) };
            second[1].Dead();
            second[2].Dead();
            Patched.Pirate(Strong, Enums.Pirate.Team.Enemy, 30).AddSkill(lightning).OnEngageed(second[0]);
            Host.Frames(2);
            Assert.Equal(second[0].MaxHp - 10, second[0].CurHp);
            Assert.Null(Object.FindObjectOfType<ChainLightningObject>());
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

        [Fact]
        public void AShooterFiresTowardItsTarget()
        {
            Patched.Pirates();
            Character shooter = Patched.Pirate(1102, Enums.Pirate.Team.Enemy, 0);
            Character target = Patched.Pirate(1001, Enums.Pirate.Team.Ally, 5);
            shooter.SetTarget(target);

            Bullet bullet = null;
            Assert.True(Host.RunUntil(() => (bullet = Object.FindObjectOfType<Bullet>()) != null, 150));
            Assert.True(bullet.Direction.x > 0);
            Assert.True(bullet.transform.position.x > shooter.GetWorldPos().x);

            // A pirate commanded to shoot fires at the commander's target, not at its own.
            Character commanded = Patched.Pirate(1001, Enums.Pirate.Team.Enemy, -2);
            commanded.SetTarget(Patched.Pirate(1001, Enums.Pirate.Team.Ally, 8));
            commanded.AddStatusEffect(Patched.Status(290), shooter);
            bullet = System.Array.Find(Object.FindObjectsOfType<Bullet>(), b => b.Caster == commanded);
            Assert.Same(target, bullet.Target);
            Assert.True(bullet.Direction.x > 0);
        }
    }

    /// <summary>
    /// Skills and status effects in a battle the game builds: a kept battle watched as its replay,
    /// the attacker's pirates fired onto the enemy deck by the cannon as recorded.
    /// </summary>
    public class SkillBattleTests
    {
        [Fact]
        public void PiratesUseTheirSkillsInABattle()
        {
            // The defenders: a summoner, a chain-lightning caster, a meteor caller, a hooker, a
            // shooter and a healer who brings a fallen friend back. The hull holds four, so the
            // first two fall at once, and the healer brings the summoner back.
            Replay replay = new Replay() { Seed = 7, AtkShip = Patched.Ship(1, 1, 1122, 1128, 1105), DefShip = Patched.Ship(11, 1, 1109, 1107, 1106, 1104, 1102, 1108) };
            for (int i = 0; i < 3; i++)
                Patched.Fire(replay, 0.5f + i, 1 + i, 8 + 2 * i, -1);
            Patched.Replay(replay);

            List<Character> everyone = new List<Character>();
            HashSet<string> seen = new HashSet<string>();
            for (int frame = 0; frame < 300; frame++)
            {
                Host.Frame();
                foreach (Character c in CharacterManager.Instance.CharacterList)
                {
                    if (c != null && !everyone.Contains(c))
                        everyone.Add(c);
                    if (c != null && c.GetCurTeam() == Enums.Pirate.Team.Ally && c.IsState(typeof(StatusEffect.HookMove)))
                        seen.Add("hooked");
                }
                foreach (Bullet bullet in Object.FindObjectsOfType<Bullet>())
                {
                    if (bullet.Caster != null)
                        seen.Add(bullet.name + " of " + bullet.Caster.metadata.Id);
                }
            }

            Assert.Equal(2, everyone.FindAll(c => c.metadata.Id == 1109).Count);
            Assert.Equal(2, everyone.FindAll(c => c.metadata.Id == 1001 && c.GetCurTeam() == Enums.Pirate.Team.Enemy).Count);
            Assert.Contains("FX_Skill_Meteor(Clone) of 1106", seen);
            Assert.Contains("FX_Skill_Bullet(Clone) of 1104", seen);
            Assert.Contains("hooked", seen);
        }

        [Fact]
        public void StatusEffectsTakeHoldTickAndEndOnPiratesInABattle()
        {
            Patched.Replay(new Replay() { Seed = 7, AtkShip = Patched.Ship(1, 3, 1122), DefShip = Patched.Ship(11, 3, 1001, 1003, 1004) });
            Host.Frames(30);
            Character caster = CharacterManager.Instance.CharacterList.Find(c => c.GetCurTeam() == Enums.Pirate.Team.Ally);
            List<Character> crew = CharacterManager.Instance.CharacterList.FindAll(c => c.GetCurTeam() == Enums.Pirate.Team.Enemy);
            Assert.Equal(3, crew.Count);

            crew[0].AddStatusEffect(Patched.Status(251), caster);
            crew[1].AddStatusEffect(Patched.Status(250), caster);
            Assert.Equal(1, crew[1].AIDisable);
            Host.Frames(40);
            Assert.Equal(crew[0].MaxHp - 3 * 2, crew[0].CurHp);
            Assert.Equal(1, crew[1].AIDisable);
            Host.Frames(40);
            Assert.Equal(0, crew[1].AIDisable);
            Assert.Equal(crew[0].MaxHp - 6 * 2, crew[0].CurHp);
            Assert.All(crew, c => Assert.Empty(c.StatusEffectList));

            // A push throws the pirate up and away once, then ends.
            float x = crew[1].GetWorldPos().x;
            crew[1].AddStatusEffect(Patched.Status(259), caster);
            Host.Frames(3);
            Assert.Equal(new Vector2(3, 4), crew[1].GetPushVector());
            Assert.Null(crew[1].GetStatusEffect(typeof(StatusEffect.Push)));
            Host.Frames(5);
            Assert.True(crew[1].GetWorldPos().x > x + 0.5f);
        }
    }
}
