/*
 * Plays the dungeon scene through a Runner, pressing keys and reading the scene's text dump from
 * the show command, then checks floor pickups, search spots, stealing, stairs, locked stairs, orb
 * sockets, floor changes, skill switching and the field menu. Each test first calls Start, which
 * resets the engine host, points saving at a new temporary folder, builds a new GameData and fills
 * its bag, then starts the dungeon on a given floor and seed. Gd and P read the static game data
 * each time, so they follow whichever game Start made last. WalkTo moves the player by repeating
 * StepToward until the player stands on the wanted cell. Asserts compare substrings of Show and
 * also read game statics directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NewDungeon;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>What a player does on a floor, from `dungeon --floor N --seed N` with a fresh game (bag set first) and save folder.</summary>
    public class FloorActionTests
    {
        /// <summary>
        /// Built by each Start, so after a second Start in the same test every helper drives the
        /// new scene.
        /// </summary>
        Runner r;
        /// <summary>
        /// Read only by Start, so a test that changes it must do so before calling Start, as the
        /// menu test does with 60.
        /// </summary>
        int opening = 70;   // frames waited after the start

        /// <summary>
        /// Goes through the static on every call, so it never holds on to a GameData that an
        /// earlier Start replaced.
        /// </summary>
        static GameData Gd { get { return tempQVGA3_Canvas.gdStatic; } }
        static ShiroMapChara P { get { return Gd.p; } }

        void Start(int floor, int seed, params int[] bag)
        {
            EngineHost.Reset();
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "floor-" + Guid.NewGuid().ToString("N"));
            EngineHost.ResourcesFolder = Host.FindResources();
            tempQVGA3_Canvas.gdStatic = new GameData();
            // The bag is filled before the scene starts, so the floor opens with these item ids
            // already held.
            foreach (int id in bag) Gd.addItem(new Item(Gd, id, 1));
            DungeonScene.Floor = floor;
            Map.MenuBan(false); // statics that a test left in a fight keeps
            CharaCtr.SkillChangeOff(false);
            Host.Start("dungeon", seed);
            r = new Runner(DungeonScene.Show);
            // Waits out the floor's opening so that later keys reach the map and not the opening.
            r.Wait(opening);
        }

        string Show()
        {
            StringWriter w = new StringWriter();
            r.Do("show", w);
            return w.ToString();
        }

        /// <summary>
        /// Each press is followed by 10 frames so the scene can act on one key before the next.
        /// </summary>
        void Keys(params string[] keys)
        {
            foreach (string k in keys)
            {
                r.Do("press " + k, TextWriter.Null);
                r.Wait(10);
            }
        }

        // One step toward (x, y) on the shortest way over floor that is not poison, round characters; the cell may hold one.
        void StepToward(int x, int y)
        {
            // The search runs from the target outward, so each reached cell holds its step count
            // to the target; the target is entered at 0 even when a character stands on it.
            var dist = new Dictionary<(int, int), int> { [(x, y)] = 0 };
            var todo = new Queue<(int, int)>(dist.Keys);
            while (todo.Count > 0)
            {
                var (cx, cy) = todo.Dequeue();
                foreach (var n in new[] { (cx + 1, cy), (cx - 1, cy), (cx, cy + 1), (cx, cy - 1) })
                    if (!dist.ContainsKey(n) && MyWork.IsInsideMap(Map.map, n.Item1, n.Item2)
                        && Map.GetMapType(Map.map[n.Item1][n.Item2]) != Map.MapType.Poison
                        && (Map.IsWalkable(n.Item1, n.Item2) || n == (P.mapX, P.mapY)))
                    {
                        dist[n] = dist[(cx, cy)] + 1;
                        todo.Enqueue(n);
                    }
            }
            var keys = new[] { ("RightArrow", 1, 0), ("LeftArrow", -1, 0), ("DownArrow", 0, 1), ("UpArrow", 0, -1) };
            // The neighbour with the least distance wins, and ties keep the order right, left,
            // down, up. Example: with the player at (10,2) and the target at (11,2), the right
            // neighbour has distance 0 and RightArrow is pressed. If none of the four neighbours
            // was reached, First throws and the test stops there.
            var best = keys.Where(k => dist.ContainsKey((P.mapX + k.Item2, P.mapY + k.Item3))).OrderBy(k => dist[(P.mapX + k.Item2, P.mapY + k.Item3)]).First();
            Keys(best.Item1);
        }

        void WalkTo(int x, int y)
        {
            // Gives up after 60 steps; the assert then reports the cell that was actually reached.
            for (int i = 0; i < 60 && (P.mapX, P.mapY) != (x, y); i++) StepToward(x, y);
            Assert.Equal((x, y), (P.mapX, P.mapY));
        }

        // The menu list opened with a quick cancel, then the keys.
        void Menu(params string[] keys)
        {
            Keys("X");
            Keys(keys);
        }

        [Fact]
        public void ItemsOnTheFloorArePickedUpOrLeftWhenTheBagIsFull()
        {
            // Floor 1, seed 1, empty bag: walking onto (11,2) picks up the item there, so the
            // pickup lines and the +10 score show at once.
            Start(1, 1);
            WalkTo(11, 2);
            string s = Show();
            foreach (string l in new[] { "> 初めてやくそうを入手！", "> 図鑑に記述した！", "> スコア+10", "> やくそうが調達完了！", "balloon Note", "supply やくそうが調達完了！" })
                Assert.Contains(l, s);
            Assert.Equal(10, Gd.score);
            // After 180 frames the supply notice is gone from the dump.
            r.Wait(180);
            Assert.DoesNotContain("supply", Show());
            // addItem returns false once the bag is full, so this loop fills every free slot with
            // item 2.
            while (Gd.addItem(new Item(Gd, 2, 1))) { }
            WalkTo(11, 7);
            Assert.EndsWith("> ショートソードLv2を入手！\n> しかし鞄がいっぱいだ！\nballoon Note\nok button hidden\n", Show().Replace("\r", ""));
            // The item that did not fit is still on its map cell.
            Assert.NotNull(Map.GetMapItem(11, 7));
            Assert.Null(EngineHost.LastError);
            // floor 1, seed 5: a sword lies below the player, taken before the map has built its cell
            Start(1, 5);
            Keys("DownArrow");
            Assert.Contains("> ショートソードLv2を入手！\n> 初めてショートソードを入手！", Show().Replace("\r", ""));
            Assert.Null(Map.GetMapItem(5, 5));
            Assert.Null(EngineHost.LastError);
        }

        [Fact]
        public void ASearchSpotIsSearchedOnceWithTheGlove()
        {
            // Floor 4, seed 1, with item 61 in the bag; the menu keys below are the same ones the
            // steal tests use, and after them the plate shows Steal at SP2.
            Start(4, 1, 61);
            Menu("Return", "Return", "X", "X");
            Assert.Contains("skill Steal SP2", Show());
            Assert.Contains("ok button hidden", Show());
            WalkTo(11, 13);
            Assert.Contains("balloon Search", Show());
            while (!P.isUseAG()) r.Wait(1);
            Keys("Return");
            string s = Show();
            Assert.Contains("> 初めてちいさなやくそうを入手！", s);
            Assert.Equal(250, Gd.bag[0].id);
            // One search leaves SP at 3, spends the gauge, and turns the cell's map value into 2.
            Assert.Equal((3, false), (P.sp, P.isUseAG()));
            Assert.Equal(2, Map.map[11][13]);
            // The mini map line no longer lists the spot as Search.
            Assert.DoesNotContain("Search", s.Split('\n').First(l => l.StartsWith("mini map")));
            r.Wait(60);
            Keys("Return");
            // A second search 60 frames later adds nothing to the bag and shows no searched
            // message.
            Assert.Null(Gd.bag[1]);
            Assert.DoesNotContain("探索した", Show());
        }

        // Floor 101, seed 3: the spot at 5,28, taken down as MapTip takes a far tile down, is built again on the next step.
        [Fact]
        public void ASearchSpotBuiltAgainHasTheDataOfItsCell()
        {
            Start(101, 3);
            r.Wait(80);     // the floor is still being built
            NewDungeon.MapObject.SearchPoint spot = Map.GetSearchPoint(5, 28);
            // mapDead and Destroy take the spot down by hand, the same way a far tile is taken
            // down.
            Map.mapDead(5, 28);
            UnityEngine.Object.Destroy(spot.gameObject);
            Keys("RightArrow");
            r.Wait(60);
            // One step and 60 frames later the spot is a new object, built with the coordinates of
            // its own cell.
            Assert.NotSame(spot, Map.GetSearchPoint(5, 28));
            Assert.Equal((5, 28), (Map.GetSearchPoint(5, 28).serchPoint.mapX, Map.GetSearchPoint(5, 28).serchPoint.mapY));
        }

        [Fact]
        public void WalkingIntoAnEnemyWithTheGloveStealsItsItemOnce()
        {
            // Floor 2, seed 1, bag holding items 61 and 2; the first enemy in l_chara is the
            // target.
            Start(2, 1, 61, 2);
            Menu("Return", "Return", "X", "X");
            CharaData slime = Map.l_chara.First(c => c.group == CharaData.Group.ENEMY);
            // Waits for the gauge, then steps toward the enemy until the gauge is spent; moving
            // into the enemy's cell is the bump that spends it.
            string Bump()
            {
                while (!P.isUseAG()) r.Wait(1);
                while (P.isUseAG()) StepToward(slime.x, slime.y);
                return Show().Replace("\r", "");
            }
            // With this seed the first bump fails and the second takes the item.
            Assert.Contains("> シロは盗む！\n> しかし失敗した！", Bump());
            Assert.Contains("> やくそうが調達完了！", Bump());
            // After the take, e_steel is 1, the first bag slot holds item 1, and SP is 1.
            Assert.Equal((1, 1, 1), (slime.shiroMapChara.mc.e_steel, Gd.bag[0].id, P.sp));
            Menu("Return", "DownArrow", "Return", "X");
            // A third bump finds nothing left to take, and the bag gains nothing in its third
            // slot.
            Assert.Contains("> シロは盗む！\n> しかしスライムは\n> 何も持ってない！", Bump());
            Assert.Null(Gd.bag[2]);
        }

        [Fact]
        public void StealWithAFullBagLeavesTheItem()
        {
            Start(2, 1, 61);
            Menu("Return", "Return", "X", "X");
            NewDungeon.Chara slime = Map.l_chara.First(c => c.group == CharaData.Group.ENEMY).chara;
            while (Gd.addItem(new Item(Gd, 2, 1))) { }
            // acNum and a fixed Random seed of 9 make the direct Steal call give a steady result
            // with the bag full.
            P.acNum = 1;
            UnityEngine.Random.InitState(9);
            VelneroNewDungeon.Steal(P, slime);
            Assert.EndsWith("しかし鞄がいっぱいだ！", GameObject.Find("MesWindow").GetComponent<NewDungeon.UI.MesWindow>().text.text);
            // The item stays with the enemy (e_steel 0) and SP stays at 3.
            Assert.Equal((0, 3), (slime.cd.shiroMapChara.mc.e_steel, P.sp));
        }

        [Fact]
        public void StairsAskThenTheNextFloorIsSavedAndBuilt()
        {
            Start(1, 1);
            Gd.storyComp_tu[0] = 1;
            WalkTo(12, 11);
            Assert.Contains("balloon Steps", Show());
            Keys("Return");
            Assert.Contains("question 次の階へ進みますか？  [はい] いいえ", Show());
            // After these keys the question is gone; two more Returns and 120 frames lead onto
            // floor 2.
            Keys("RightArrow", "Return");
            Assert.DoesNotContain("question", Show());
            Keys("Return", "Return");
            r.Wait(120);
            Assert.Contains("\nfloor 2 ", Show());
            Assert.Equal((2, 2), (Gd.dangeonF, Gd.fMax));
            // Moving down writes the save file save10 in the temporary folder.
            Assert.True(File.Exists(Path.Combine(EngineHost.PersistentDataPath, "save", "save10")));
            Assert.Equal(2, new GameData().fMax);     // the game data too, for the next start
            Assert.Null(EngineHost.LastError);
        }

        [Fact]
        public void LockedStairsOpenWithAKeyOfTheirLevel()
        {
            Start(5, 1);
            WalkTo(12, 14);
            Assert.Contains("balloon Question", Show());
            Keys("Return");
            Assert.Contains("> カギがかかっている。", Show());
            // The key with id 260 is added only after the first try, so that first try shows the
            // locked message.
            Gd.addItem(new Item(Gd, 260, 1));
            Keys("Return");
            Assert.Contains("question カギLv1を使う？", Show());
            Keys("Return");
            // Using the key removes it from the bag and lowers the stairs' stepsLv to 0.
            Assert.Null(Gd.haveKey(0));
            Assert.Equal(0, Map.GetMapItem(12, 14).stepsLv);
            Keys("Return");
            Assert.Contains("question 次の階へ進みますか？", Show());
        }

        [Fact]
        public void AnOrbInItsSocketMakesStairsElsewhere()
        {
            Start(26, 8, 261);
            r.Wait(60); // till the socket's tile is built
            // The socket is the first non-null entry of type T_ORB in the controller's mapItem
            // array.
            ShiroMapItem socket = (ShiroMapItem)GameObject.Find("MainCtr").GetComponent<VelneroNewDungeon>().mapItem.First(m => m != null && m.type == MapItem.T_ORB);
            WalkTo(socket.mapX, socket.mapY);
            Keys("Return");
            Assert.Contains("question 丸いくぼみにオーブをはめれそうだ。オーブLv1を使う？", Show());
            Keys("Return");
            Assert.Contains("> どこかに階段が出現したようだ。", Show());
            Assert.True(socket.orbOn);
            Assert.Null(Gd.haveOrb(0));
            // Placing the orb adds a T_STEPS item to mapItem, and the mini map counts two Steps.
            Assert.Contains(GameObject.Find("MainCtr").GetComponent<VelneroNewDungeon>().mapItem, m => m != null && m.type == MapItem.T_STEPS);
            Assert.Contains(", Steps 2", Show());
            Keys("Return");
            Assert.Contains("> オーブがはめこまれている。", Show());
        }

        [Fact]
        public void NextFloorGoesToTheStoryOnceOnTenthFloorsAndHomeOnHundredths()
        {
            // From floor 10, NextFloor moves to floor 11 and sets story 1 with storyToDangeon.
            Start(10, 1);
            VelneroNewDungeon.NextFloor();
            r.Wait(120);
            Assert.Equal((11, 1, true), (Gd.dangeonF, Gd.storyID, Gd.storyToDangeon));
            Assert.Contains("\nfloor 11 ", Show());
            // Going back to floor 10 and calling again leaves storyID at 1, so the story comes
            // only once.
            Gd.dangeonF = 10;
            VelneroNewDungeon.NextFloor();
            Assert.Equal(1, Gd.storyID);
            r.Wait(120);
            Assert.Contains("\nfloor 11 ", Show());
            // the 100th floor's story leads home
            Start(100, 1);
            VelneroNewDungeon.NextFloor();
            r.Wait(120);
            Assert.Equal((1, true, false, 101), (Gd.clear[0], Gd.clearInfo[0], Gd.storyToDangeon, Gd.dangeonF));
            Assert.NotNull(GameObject.Find("HomeCtr"));
            // cleared again, its story seen: home, and on to floor 101
            Start(100, 1);
            // With that story marked seen, NextFloor goes straight to floor 101 without waiting.
            Gd.storyComp_steps[9] = 1;
            VelneroNewDungeon.NextFloor();
            Assert.Equal(101, Gd.dangeonF);
        }

        [Fact]
        public void SkillChangeCyclesTheEquippedSkillsOnPlateAndOKButton()
        {
            Start(1, 1, 121, 61, 71);
            // These keys equip the three books from the bag, giving skill slots 1, 2 and 10.
            Menu("Return", "Return", "DownArrow", "Return", "DownArrow", "Return", "X", "X");
            Show();
            Assert.Equal(new[] { 1, 2, 10 }, P.skill);
            var seen = new List<string>();
            foreach (string k in new[] { "C", "Alpha3", "JoystickButton2" })
            {
                Keys(k);
                string s = Show();
                // Each entry joins the plate text after "skill " on the floor line with the OK
                // button text after its first 10 characters ("ok button "), such as "Steal
                // SP2/Steal".
                seen.Add(s.Split('\n').First(l => l.StartsWith("floor")).Split("skill ")[1].Trim() + "/" + s.Split('\n').First(l => l.StartsWith("ok button")).Substring(10).Trim());
            }
            // Each of the three keys moves on by one slot, wrapping from the last slot back to
            // Attack.
            Assert.Equal(new[] { "Steal SP2/Steal", "Magic SP3/Magic", "Attack SP0/Attack" }, seen);
            // a book equipped with no slot named takes the first
            Assert.Equal(71, P.equip(new Item(Gd, 73, 1)).id);
            // equip returns the book it replaced (71), and the first slot now holds skill 12.
            Assert.Equal(new[] { 1, 2, 12 }, P.skill);
        }

        [Fact]
        public void TheMenuUsesAndShowsTheGameDataAndEscapesHome()
        {
            // A shorter opening makes the first X land while the floor's opening is ending.
            opening = 60;
            Start(1, 1, 1, 2, 3, 4, 5, 6, 8);
            // opened as the floor's opening ends, the map takes no keys under it, and a quick cancel closes it
            Keys("X");
            r.Wait(20);
            Keys("DownArrow");
            // The player is still at (7,3), so the DownArrow never reached the map.
            Assert.Equal((7, 3), (P.mapX, P.mapY));
            Keys("X");
            Assert.DoesNotContain("menu ", Show());
            // a quick cancel opens it, a held one or one in a fight does not
            r.Do("press X 20", TextWriter.Null);
            r.Wait(5);
            Map.MenuBan(true);
            Keys("X");
            Assert.DoesNotContain("menu ", Show());
            Map.MenuBan(false);
            Keys("X");
            Assert.Contains("menu [道具] ステータス 図鑑 調達 脱出", Show());
            Keys("Return");
            Assert.Contains("text 8,35 #FFFFFF やくそう Lv1", Show());
            string[] said = { "HPが30回復した！", "SPが10回復した！", "ランプが辺りを明るく照らす！", "痛い床が少し怖くなくなった！", "アクションゲージの速度が上がった！", "力が2上がった！" };
            // Each pass uses the next bag item and checks its message; every pass after the first
            // first presses Return to close the earlier one.
            for (int i = 0; i < said.Length; i++)
            {
                if (i > 0) Keys("Return");
                for (int d = 0; d < i; d++) Keys("DownArrow");
                Keys("Return");
                Assert.Contains("> " + said[i], Show());
            }
            Assert.Equal((100, 100, 50, 7), (Gd.lamp, Gd.poison, Gd.poisonP, P.power));
            Assert.True(P.m_acSpeedTime > 0 && P.m_acSpeed == 2);
            // The seventh item, id 8, cannot be used on a floor.
            Keys("Return", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return");
            Assert.Contains("text 5,236 #FFFFFF ここでは使えない！", Show());
            // Marks item 1 as seen in the book and supplied, so those screens show it.
            Gd.bookItem[1] = Gd.supplyComp[1] = true;
            Keys("X", "DownArrow", "Return");
            Assert.Contains("text 8,83 #FFFFFF 力 7  守 1", Show());
            Keys("X", "DownArrow", "Return");
            Assert.Contains("text 3,16 #FFFFFF 図鑑 道具 1/", Show());
            Assert.Contains("text 8,47 #FFFFFF やくそう\ntext 8,59 #969696 ？？？", Show().Replace("\r", ""));
            Keys("X", "DownArrow", "Return");
            Assert.Contains("text 3,16 #FFFFFF 調達 1/5", Show());
            Assert.Contains("text 8,83 #FFFFFF やくそう 調達済", Show());
            Keys("X", "DownArrow", "Return");
            r.Wait(90);
            Assert.NotNull(GameObject.Find("HomeCtr"));
            GameData saved = new GameData();
            // Escaping home saves, and a fresh GameData read back has fMax 2 and as many bag items
            // as the live game.
            Assert.Equal((2, Gd.bag.Count(b => b != null)), (saved.fMax, saved.bag.Count(b => b != null)));
            Assert.Null(EngineHost.LastError);
        }
    }
}
