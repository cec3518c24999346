/*
 * Checks combat on generated floors: bump attacks and their checks, the timing bar for attack and
 * guard, counters, spells and their areas, help magic, defeat rewards, revival and falling, and
 * the damage and mastery formulas. Start resets the host and runs 60 frames, raises the message
 * window's line limit, equips the given item ids and sets Map.BATTLEBAR_PER. Dispose puts
 * BATTLEBAR_PER and BATTLE_PETITCOUNTER_PER back to 20; they are static, and a value set in one
 * test would otherwise reach the next one. Assertions read the message window text, the runner's
 * show output and the static game data.
 */
using System;
using System.IO;
using System.Linq;
using NewDungeon;
using NewDungeon.BattleBar;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Fights on the dungeon as `dungeon --floor N --seed N` builds it, the player given the equipment named.</summary>
    public class FightTests : IDisposable
    {
        Runner r;
        static GameData Gd { get { return tempQVGA3_Canvas.gdStatic; } }
        static ShiroMapChara P { get { return Gd.p; } }
        /// <summary>
        /// The full text of the message window; several tests match its end with EndsWith.
        /// </summary>
        static string Mes { get { return GameObject.Find("MesWindow").GetComponent<NewDungeon.UI.MesWindow>().text.text; } }

        void Start(int floor, int seed, int bar, params int[] equip)
        {
            EngineHost.Reset();
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "fight-" + Guid.NewGuid().ToString("N"));
            tempQVGA3_Canvas.gdStatic = null;
            Map.AllStop(false);     // as a new game: nothing still frozen by a fall in an earlier test
            CharaCtr.AllOff(false);
            DungeonScene.Floor = floor;
            Host.Start("dungeon", seed);
            r = new Runner(DungeonScene.Show);
            r.Wait(60);
            // Set before any fight so that a long run of messages, such as those after a boss
            // falls, can stay in Mes to be matched.
            GameObject.Find("MesWindow").GetComponent<NewDungeon.UI.MesWindow>().lineMax = 100;
            int slot = 0;
            foreach (int id in equip)
            {
                Item it = new Item(Gd, id, 1);
                // Items of group GE_GARDM get numbered slots 0, 1 and so on, in the order given;
                // any other item uses the one-argument equip.
                if (it.group2 == Item.GE_GARDM) P.equip(it, slot++); else P.equip(it);
            }
            // Runs after equipping, so the active skill follows the new equipment.
            Map.ChangeActiveSkill();
            // 0 in the tests without a bar and 100 in the tests that run the attack bar.
            Map.BATTLEBAR_PER = bar;
        }

        public void Dispose()
        {
            Map.BATTLEBAR_PER = 20;
            Map.BATTLE_PETITCOUNTER_PER = 20;
        }

        string Show(string what)
        {
            StringWriter w = new StringWriter();
            r.Do("show " + what, w);
            return w.ToString();
        }

        void Press(string key, int frames)
        {
            r.Do("press " + key, TextWriter.Null);
            r.Wait(frames);
        }

        // frames until the condition holds
        void Until(Func<bool> f)
        {
            // Waits at most 600 frames; if the condition still fails, the assert reports it.
            for (int i = 0; i < 600 && !f(); i++) r.Wait(1);
            Assert.True(f());
        }

        // Floor 3, seed 1: the player at 12,6, slimes coming from the left.
        [Fact]
        public void BumpingIntoAnEnemyAttacksItWithTheChecksOfAgSpAndAb()
        {
            Start(3, 1, 0, 125, 71);
            Press("LeftArrow", 30);
            // Every listed character gets guard 30, the guard used in the points line below.
            foreach (CharaData c in Map.l_chara) c.shiroMapChara.mc.gard = 30;
            P.acNum = 0;
            Press("LeftArrow", 1);
            Assert.DoesNotContain("シロ", Mes);                  // the action gauge is not full
            P.acNum = 1;
            Press("C", 1);
            // With no SP, the skill's check refuses the next bump.
            P.sp = 0;
            Press("LeftArrow", 1);
            Assert.EndsWith("SPが足りない！", Mes);              // fire needs 3 SP
            Assert.Equal(1, P.acNum);                             // and the refused attack keeps the AG
            Press("C", 1);
            P.acNum = 1;
            Press("LeftArrow", 5);
            Assert.Contains("シロの攻撃！", Mes);
            // the sword hits all four sides; slimes resist fire: 65 power at 50% less guard 30, in grey; their gauges fall
            Assert.Contains("points 2 gray, 2 gray", Show("points"));
            Assert.Contains("at 10,6 (has seen you)  HP 8 ", Show("enemy"));
            Assert.InRange(GameObject.Find("PlayerPara").GetComponent<NewDungeon.UI.PlayerPara>().ab.getNowNum(), 0, 10);   // AB spent
        }

        // The slime at 11,7 comes into sight as the player steps down beside it and falls to a bump before its first walk frame.
        [Fact]
        public void AnEnemyKilledAsItComesIntoSightBurstsAndPlayGoesOn()
        {
            Start(3, 1, 0, 125);
            // Found by its cell before the player moves, while it is not yet in sight.
            CharaData slime = Map.l_chara.First(c => c.x == 11 && c.y == 7);
            Press("DownArrow", 1);
            // Waits until the slime has a chara object, that is, until it has come into sight.
            Until(() => slime.chara != null);
            // At 1 HP a single bump fells it.
            slime.shiroMapChara.mc.hp = 1;
            Press("LeftArrow", 60);
            Assert.DoesNotContain(slime, Map.l_chara);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BoxBurst>());
            Press("RightArrow", 20);
            // After stepping down to 12,7 the player can still walk right, so play has gone on.
            Assert.Contains("player 13,7", Show("player"));
        }

        [Fact]
        public void TheBarStopsOnOkAndItsPointScalesTheHitAndAddsMastery()
        {
            Start(3, 1, 100, 125);
            // Two points short of the maximum, so one perfect hit reaches it.
            VelneroNewDungeon.sd.attack_skill_master_point = VelneroNewDungeon.ATTACK_SKILL_MASTER_POINT_MAX - 2;
            Press("LeftArrow", 40);
            Press("LeftArrow", 1);
            Assert.Contains("bar ATTACK running", Show("bar"));
            Assert.Contains("ok button OK", Show("ok"));
            Assert.True(Map.IsAllStop());
            // The expected hit is computed at bar point 100 after these frames, from the first
            // enemy in sight.
            r.Wait(59);
            CharaData[] slimes = Map.l_chara.Where(c => c.group == CharaData.Group.ENEMY && c.chara != null).ToArray();
            int hit = (int)VelneroNewDungeon.calcDamagePlayerToEnemy(P, slimes[0].shiroMapChara.mc, true, 100).damage;
            Press("Z", 1);
            Assert.Contains("bar ATTACK stopped at 100 PERFECT", Show("bar"));
            // The points stop at the maximum.
            Assert.Equal(VelneroNewDungeon.ATTACK_SKILL_MASTER_POINT_MAX, VelneroNewDungeon.sd.attack_skill_master_point);
            // full mastery: the sword at level 5 less the rank of PERFECT (0), its special effect, and 1.5 times more power
            Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<NewDungeon.Battle.Ef.Sword>()[0].level);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<TimeDestroy>().Where(t => t.name == "SpecialEf5(Clone)"));
            r.Wait(90);
            Assert.False(Map.IsAllStop());
            // The hit and then 1.5 times it, cut to an integer. A hit of 4 gives 4 + 6 = 10.
            Assert.Contains("points " + (hit + (int)(hit * 1.5f)) + " gray", Show("points"));
            Assert.Contains("ok button Attack", Show("ok"));
        }

        [Fact]
        public void ANotStoppedBarMissesAndGoes()
        {
            Start(3, 1, 100, 125);
            Press("LeftArrow", 40);
            Press("LeftArrow", 2);
            // The first enemy in sight is marked to counter while the bar runs.
            Map.l_chara.First(c => c.group == CharaData.Group.ENEMY && c.chara != null).shiroMapChara.mc.e_counter = true;
            // No key is pressed, so the bar runs out by itself.
            r.Wait(68);
            Assert.Contains("bar ATTACK stopped at 0 BAD", Show("bar"));
            r.Wait(30);
            // The second line of the bar output is empty once the bar has gone.
            Assert.Equal("", Show("bar").Split('\n')[1]);
            Assert.False(Map.IsAllStop());
            // a slime marked to counter (hit at a full gauge) strikes back at the bar's end
            Assert.Contains("スライムの反撃！", Mes);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<TimeDestroy>().Where(t => t.name == "CounterEf(Clone)"));
        }

        [Fact]
        public void AnEnemyWithAFullGaugeAttacksAndThePlayerGuardsInTheBar()
        {
            Start(3, 1, 20, 121);
            Press("X", 3);     // the menu list open: the fight closes it, so the bar takes select
            Assert.Contains("menu [", Show("menu"));
            Until(() => Show("bar").Contains("bar GUARD running"));
            Assert.EndsWith("スライムの攻撃！", Mes);
            ShiroMapChara slime = Map.l_chara.First(c => c.shiroMapChara.mc.name == "スライム").shiroMapChara.mc;
            // A fixed guard makes the damage below depend only on the bar point.
            P.gard = 4;
            int hp = P.hp;
            r.Wait(20);
            Assert.Contains("bar GUARD running, cursor at 33.00", Show("bar"));
            Assert.DoesNotContain("menu [", Show("menu"));
            Press("Z", 2);
            // the guard counts at 100 - (100 - (33 + 20)) / 2 = 77%
            Assert.Equal(hp - (int)VelneroNewDungeon.calcDamageEnemyToPlayer(slime, P, true, 33).damage, P.hp);
            Assert.Contains("face OUCH", Show("floor"));
            Assert.False(Map.IsSubMenu());
        }

        [Fact]
        public void WithoutABarTheEnemyHitsAndThePlayerMayCounter()
        {
            Start(3, 1, 0, 121);
            P.lvUp(5);
            Map.BATTLE_PETITCOUNTER_PER = 100;
            Until(() => Mes.Contains("シロの反撃！"));
            Assert.Contains("スライムの攻撃！\nシロの反撃！\nスライムを撃破！", Mes);
            // The single enemy hit cost exactly 1 HP before the counter felled it.
            Assert.Equal(P.hpMax - 1, P.hp);
            // a spell of its own: said, then its hit after the spell's effect (120 power less 118 magic guard)
            CharaData caster = Map.l_chara.Where(c => c.group == CharaData.Group.ENEMY && c.chara != null)
                .OrderBy(c => Math.Abs(c.x - P.mapX) + Math.Abs(c.y - P.mapY)).First();
            // Skill 10 is a MAGIC skill, as the last test shows; SP 3 and a full gauge let it cast
            // at once.
            caster.shiroMapChara.mc.skillID = 10;
            caster.shiroMapChara.mc.sp = 3;
            caster.shiroMapChara.mc.acNum = 1;
            // Set so that gardm and w_gardm add up to 118.
            P.gardm = 118 - P.w_gardm;
            int hp = P.hp;
            // The attack is started directly, aimed at the player's cell.
            caster.chara.Attack(new[] { Map.GetCharaData(P.mapX, P.mapY) });
            Assert.EndsWith("スライムはファイアを唱えた！", Mes);
            r.Wait(30);
            // Thirty frames later the spell's effect is still playing and no damage has landed.
            Assert.Equal(hp, P.hp);
            Until(() => P.hp < hp);
            // 120 power less 118 guard is a hit of 2.
            Assert.Equal(hp - 2, P.hp);
        }

        [Fact]
        public void ASpellShowsItsAreaAndHitsWhatIsInItAfterTheEffect()
        {
            Start(3, 1, 0, 125, 71);
            P.lvUp(3);
            Press("C", 40);
            Press("Z", 2);
            Assert.Contains("target area 17 cells", Show("target"));
            Press("X", 2);
            // X drops the target area, so the second line of the target output is empty.
            Assert.Equal("", Show("target").Split('\n')[1]);
            Assert.False(Map.IsAllStop());
            r.Wait(30);
            Press("Z", 2);
            int enemies = Map.l_chara.Count(c => c.group == CharaData.Group.ENEMY);
            Press("Z", 30);
            Assert.Contains("シロはファイアを唱えた！", Mes);
            Assert.Equal(enemies, Map.l_chara.Count(c => c.group == CharaData.Group.ENEMY));     // not yet: the spell's effect plays
            r.Wait(40);
            Assert.Equal(enemies - 2, Map.l_chara.Count(c => c.group == CharaData.Group.ENEMY));     // the two slimes in the diamond fell
            // one that falls while it steps: no cell keeps it, the one it steps into neither
            CharaData e = Map.l_chara.First(c => c.group == CharaData.Group.ENEMY && c.chara != null && !c.chara.IsMoveMasu());
            // The index is cast straight to MyWork.Direction, so the test relies on that enum
            // using the same down, left, up, right order as this array.
            int d = new[] { (0, 1), (-1, 0), (0, -1), (1, 0) }.ToList().FindIndex(v => Map.IsWalkable(e.x + v.Item1, e.y + v.Item2) && !Map.IsMapChara(e.x + v.Item1, e.y + v.Item2));
            e.chara.MoveMasu((MyWork.Direction)d);
            Assert.True(e.chara.IsMoveMasu());
            e.chara.Damage(e.shiroMapChara.mc.hp);
            // the others fall one a frame as they track the player, one in the frame before its
            // next step: none steps after its fall
            r.Wait(18);
            // ToList takes a copy, because each fall can change Map.l_chara during the loop.
            foreach (CharaData f in Map.l_chara.Where(c => c.group == CharaData.Group.ENEMY && c.chara != null).ToList())
            {
                f.chara.Damage(f.shiroMapChara.mc.hp);
                r.Wait(1);
            }
            r.Wait(3);
            // Each map cell holds either nothing or a character still listed, so no cell keeps a
            // fallen one.
            Assert.All(Enumerable.Range(0, Map.map.Length).SelectMany(x => Enumerable.Range(0, Map.map[0].Length).Select(y => Map.GetCharaData(x, y))),
                cd => Assert.True(cd == null || Map.l_chara.Contains(cd)));
            P.sp = 1;
            r.Wait(100);
            Press("Z", 2);
            Press("Z", 2);
            Assert.EndsWith("SPが足りない！", Mes);
        }

        [Fact]
        public void HelpMagicHealsAndRaisesPowerGuardMagicAndGaugeSpeed()
        {
            Start(1, 1, 0, 121, 73, 74);
            P.lvUp(10);
            P.hp = 1;
            string[] said = { "シロはヒールを唱えた！", "シロはバリアを唱えた！\n守が1倍になった！\n魔が1倍になった！",
                "シロはブレイブを唱えた！\n力が2倍になった！", "シロはヘイストを唱えた！\nアクションゲージの速度が上がった！" };
            // Each round waits 100 frames, opens the spell with C and casts it with Z, in the
            // order of the four messages.
            foreach (string s in said)
            {
                Press("C", 100);
                Press("Z", 2);
                Assert.EndsWith(s, Mes);
            }
            // The heal adds 50 to the 1 HP left, so the result is 51 or hpMax if that is lower.
            Assert.Equal(Math.Min(51, P.hpMax), P.hp);
            // Barrier gives 150% of guard and magic guard, Brave doubles power, and Haste puts
            // gauge speed at 200.
            Assert.Equal(P.gard * 150 / 100, P.m_gard);
            Assert.Equal(P.gardm * 150 / 100, P.m_gardm);
            Assert.Equal(P.power * 2, P.m_power);
            Assert.Equal(200, P.m_acSpeed);
        }

        [Fact]
        public void ADefeatedEnemyGivesExperienceItsDropItsBookEntryAndABossTheStairs()
        {
            Start(10, 1, 0, 125, 75);
            P.sp = 8;
            // A full bag makes the drop fail to fit, which the message line after the drop
            // reports.
            for (int i = 0; i < GameData.BAG_MAX; i++) Gd.addItem(new Item(Gd, 1, 1));
            // Kill and fall counts are read before the action, because the ranking data carries
            // over between runs.
            int kills = RankingSendData.getRankingSendData().op_kill;
            Press("C", 40);
            Press("Z", 2);
            Press("Z", 90);
            Assert.Contains("シロはサンダーを唱えた！\nキングスライムを撃破！\n経験値を12入手！\nふっかつのはねLv1を入手！\nしかし鞄がいっぱいだ！\n"
                + "キングスライムを初めて撃破！\n図鑑に記述した！\nスコア+100\nボスを撃破！！\nどこかに階段が出現したようだ。\nスライムを撃破！\n経験値を12入手！\n"
                + "レベルが上がった！\nHP+", Mes);
            Assert.True(P.lv > 1);
            Assert.Equal(kills + 4, RankingSendData.getRankingSendData().op_kill);
            // Enemy 501, the boss in floor 10's list, now has its book entry, and the boss counts
            // as killed.
            Assert.True(Gd.bookEnemy[501] && Dangeon.isKilledBoss());
            Assert.Equal(Gd.score, GameObject.Find("Score").GetComponent<MyUIImageNum>().num);
            // The stairs made by the boss show on the mini map.
            Assert.Contains("Steps 1", Show("mini"));
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<TimeDestroy>().Where(t => t.name.StartsWith("LevelUp")));
        }

        [Fact]
        public void AFallenPlayerRevivesByItemOrFallsAndGoesHome()
        {
            Start(3, 1, 0, 121);
            Gd.addItem(new Item(Gd, 8, 1));
            P.hp = 1;
            // Long enough for the enemies to take the last HP, which brings up the revive prompt
            // that Z accepts.
            r.Wait(160);
            Press("Z", 1);
            Assert.Contains("ふっかつのはねLv1を使った！\nHPが50回復した！\nSPが10回復した！", Mes);
            // The only revive item has been used, so there is none left to offer.
            Assert.Null(Gd.hukkatu());
            int over = RankingSendData.getRankingSendData().op_over;
            P.hp = 1;
            P.gard = Map.l_chara.First(c => c.group == CharaData.Group.ENEMY).shiroMapChara.mc.getPower() - 1;     // hits of 1: no guard bar
            Until(() => Mes.EndsWith("シロはたおれた..."));
            Assert.True(Map.IsAllStop());
            Assert.Equal(over + 1, RankingSendData.getRankingSendData().op_over);
            r.Wait(20);     // steps under way end
            string still = Show("enemy");
            r.Wait(100);
            // The first line is skipped; every enemy line must stay the same across 100 frames,
            // because everything is stopped.
            Assert.Equal(still.Split('\n').Skip(1), Show("enemy").Split('\n').Skip(1));
            Assert.NotNull(GameObject.Find("PlayerChara"));
            r.Wait(60);
            // Sixty more frames lead to the home scene.
            Assert.NotNull(GameObject.Find("HomeCtr"));
            // the run is over: a new player next time, the menu free again
            Assert.Null(Gd.p);
            Assert.False(Map.IsMenuBan());
        }

        [Fact]
        public void BarPointsScaleTheHitAndElementsGiveCriticalResistOrAbsorb()
        {
            Start(3, 1, 0, 125);
            // the damage rules at bar points 100, 95, 85, 50 and 0: 500%, 225%, 125%, 85%, none (then 0 or 1)
            ShiroMapChara goblin = MakeEnemy(3);
            // Guard 0 keeps the bar's percentages unmixed. With power 20 the hits are 100, 45, 25
            // and 17.
            goblin.gard = 0;
            int[] got = new[] { 100, 95, 85, 50 }.Select(p => (int)VelneroNewDungeon.calcDamagePlayerToEnemy(P, goblin, true, p).damage).ToArray();
            int pow = P.getPower();
            Assert.Equal(new[] { pow * 5, pow * 225 / 100, pow * 125 / 100, pow * 85 / 100 }, got);
            Assert.True(VelneroNewDungeon.calcDamagePlayerToEnemy(P, goblin, true, 0).damage <= 1);
            // CalcBattleDamage with bar point 0 and last argument 0 gives the plain power.
            Assert.Equal(pow, (int)VelneroNewDungeon.CalcBattleDamage(P, goblin, true, 0, 0).damage);     // no bar: 100%
            // the fire sword: bats are weak to it, slimes resist it, ghost fires take it in
            var bat = VelneroNewDungeon.calcDamagePlayerToEnemy(P, MakeEnemy(2), false, 0);
            var slime = VelneroNewDungeon.calcDamagePlayerToEnemy(P, MakeEnemy(1), false, 0);
            var fire = VelneroNewDungeon.CalcBattleDamage(P, MakeEnemy(4), true, 0, 0);
            // The critical hit doubles power before the enemy's guard is taken off; the resisted
            // hit halves it.
            Assert.Equal((Chara.EfPointMode.CRITICAL, pow * 2 - MakeEnemy(2).getGard()), (bat.mode, (int)bat.damage));
            Assert.Equal((Chara.EfPointMode.RESIST, pow / 2 - MakeEnemy(1).getGard()), (slime.mode, (int)slime.damage));
            Assert.Equal((Chara.EfPointMode.RECOVER, pow), (fire.mode, (int)fire.damage));
            // hits to fell it: none for an absorber
            Assert.Equal(-1, VelneroNewDungeon.calcAttackNumForKill(P, MakeEnemy(4), true, 0));
            // an enemy's hit: the guard bar multiplies the player's guard the same way
            P.gard = 1;
            ShiroMapChara hitter = MakeEnemy(3);
            // At bar point 100 the player's guard counts five times, so with guard 1 the hit is
            // power less 5.
            Assert.Equal(hitter.getPower() - P.getGard() * 5, (int)VelneroNewDungeon.calcDamageEnemyToPlayer(hitter, P, true, 100).damage);
            Assert.Equal(hitter.getPower() - P.getGard(), (int)VelneroNewDungeon.calcDamageEnemyToPlayer(hitter, P, false, 0).damage);
        }

        ShiroMapChara MakeEnemy(int id)
        {
            VelneroNewDungeon d = GameObject.Find("MainCtr").GetComponent<VelneroNewDungeon>();
            // A fresh enemy built from its id alone, with null for the arguments that other tests
            // fill from the map.
            ShiroMapChara e = new ShiroMapChara(null, Gd, d, null);
            e.makeE(id);
            return e;
        }

        [Fact]
        public void SwordMasteryRaisesTheEffectLevelRankAndPowerEverySixtyFloorsOfPoints()
        {
            // Level 1 up to 182999 points, 2 from 183000, and 5 at the maximum.
            Assert.Equal(new[] { 1, 1, 2, 5 }, new[] { 0, 182999, 183000, VelneroNewDungeon.ATTACK_SKILL_MASTER_POINT_MAX }
                .Select(p => VelneroNewDungeon.GetEfLevelBySkillMaster(5, p)));
            Assert.Equal(0, VelneroNewDungeon.GetBattleRankBySkillMaster(5, (int)ScoreEf.ScoreGroup.BAD, 183000));
            Assert.Equal(2, VelneroNewDungeon.GetBattleRankBySkillMaster(5, (int)ScoreEf.ScoreGroup.PERFECT, 183000));
            Assert.Equal(0f, VelneroNewDungeon.GetBattlePowerBySkillMaster(5, 0));
            Assert.Equal(0.6f, VelneroNewDungeon.GetBattlePowerBySkillMaster(5, 183000), 3);
            VelneroNewDungeon.sd = new SaveData();
            // 40 points are added each time whatever the second argument, so two calls make 80.
            VelneroNewDungeon.AddMasterPoint(40, 100);
            VelneroNewDungeon.AddMasterPoint(40, 0);
            Assert.Equal(80, VelneroNewDungeon.sd.attack_skill_master_point);
            Assert.Equal(new[] { ScoreEf.ScoreGroup.PERFECT, ScoreEf.ScoreGroup.GREAT, ScoreEf.ScoreGroup.GOOD, ScoreEf.ScoreGroup.NORMAL, ScoreEf.ScoreGroup.BAD },
                new[] { 100, 90, 89, 1, 0 }.Select(ScoreEf.GetScoreGroup));
            Assert.Equal(new[] { Ctr.Mode.ATTACK, Ctr.Mode.NONE, Ctr.Mode.MAGIC }, new[] { 1, 2, 10 }.Select(Ctr.GetModeBySkillID));
        }
    }
}
