/*
 * Runs the home screens through a Runner and checks the floor picker, the 3D mode unlock, the
 * prize draw and the help pages. Home resets the engine, points saving at a new temporary folder,
 * builds a new GameData, lets an optional setup change it, picks the screen and starts home with
 * seed 1. Keys waits one frame after each press, and Screen returns the text dump. Asserts read
 * the dump, the live GameData, and a new GameData read back from the save folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The home screens as `home --screen NAME` runs them: a fresh engine, an empty save folder, Random seeded 1.</summary>
    public class HomeTests
    {
        static Runner Home(string screen, Action<GameData> setup = null)
        {
            EngineHost.Reset();
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid().ToString("N"));
            EngineHost.ResourcesFolder = Host.FindResources();
            tempQVGA3_Canvas.gdStatic = new GameData();
            // Setup runs on the new GameData before Host.Start, so the screen opens with those
            // values, such as fMax 30.
            setup?.Invoke(tempQVGA3_Canvas.gdStatic);
            HomeScene.Screen = screen;
            Host.Start("home", 1);
            Runner r = new Runner(HomeScene.Show);
            r.Wait(1);
            return r;
        }

        static GameData Gd => tempQVGA3_Canvas.gdStatic;

        static void Keys(Runner r, params string[] keys)
        {
            foreach (string k in keys)
            {
                r.Do("press " + k, TextWriter.Null);
                r.Wait(1);
            }
        }

        static string Screen(Runner r)
        {
            StringWriter w = new StringWriter();
            r.Do("show", w);
            return w.ToString();
        }

        /// <summary>
        /// Reads the unlock flag from the sd field of the GameData object's component in the scene,
        /// not from the static game data.
        /// </summary>
        static bool Unlocked => GameObject.Find("GameData").GetComponent<My.GameData>().sd.newDungeonModeUnLock;

        [Fact]
        public void FloorSelectionSetsTheFloorAndGoesToTheDungeon()
        {
            Runner r = Home("dan", gd => gd.fMax = 30);
            Assert.Contains("最新階へ30F", Screen(r));
            Keys(r, "DownArrow", "Return", "LeftArrow", "RightArrow", "UpArrow", "UpArrow", "DownArrow");
            Assert.Contains("text 53,106 #FFFFFF 2F", Screen(r));
            Keys(r, "Return");
            Assert.Equal(2, Gd.dangeonF);
            Assert.Null(GameObject.Find("HomeCtr"));
            Assert.NotNull(GameObject.Find("MainCtr"));
        }

        [Fact]
        public void FloorPickerStaysInsideEachDungeon()
        {
            Runner r = Home("dan", gd => { gd.fMax = 30; gd.addDangeon = 1; gd.fMax2 = 215; });
            // One DownArrow in the main picker gives floor 1; four LeftArrows and an UpArrow give
            // 30, so the value stays within 1–30.
            Keys(r, "DownArrow", "Return", "DownArrow");
            Assert.Equal(1, Gd.selectF);
            Keys(r, "LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "UpArrow");
            Assert.Equal(30, Gd.selectF);
            // start again for the extra dungeon
            r = Home("dan", gd => { gd.fMax = 30; gd.addDangeon = 1; gd.fMax2 = 215; });
            // In the extra dungeon the picker stays within 201–215: one DownArrow gives 201, and
            // two LeftArrows give 215.
            Keys(r, "DownArrow", "DownArrow", "DownArrow", "Return", "RightArrow", "DownArrow");
            Assert.Equal(201, Gd.selectF2);
            Keys(r, "LeftArrow", "LeftArrow");
            Assert.Equal(215, Gd.selectF2);
        }

        [Fact]
        public void ThreeDModeOpensWithAMedalOrFreeFromFloor50()
        {
            Runner r = Home("dan");
            // With no medal the unlock is refused and the flag stays off.
            Keys(r, "UpArrow", "Return");
            Assert.Contains("メダルを持ってない！", Screen(r));
            Assert.False(Unlocked);

            r = Home("dan", gd => gd.medal = 1);
            Keys(r, "UpArrow", "Return");
            Assert.Contains("メダル1枚で解放しますか？", Screen(r));
            // Unlocking costs one medal, so the count goes from 1 to 0.
            Keys(r, "Return");
            Assert.True(Unlocked);
            Assert.Equal(0, Gd.medal);
            Keys(r, "Return", "LeftArrow");
            Assert.True(GameObject.Find("GameData").GetComponent<My.GameData>().sd.newDungeonMode);
            Keys(r, "X", "X");     // kept once the screen is left
            Assert.Contains("\"newDungeonMode\":true", File.ReadAllText(Path.Combine(EngineHost.PersistentDataPath, "save", "save00")));

            // With fMax 50 the mode opens on entry and the medal is kept.
            r = Home("dan", gd => { gd.fMax = 50; gd.medal = 1; });
            Assert.Contains("3Dモードが解放されました！", Screen(r));
            Assert.True(Unlocked);
            Assert.Equal(1, Gd.medal);
        }

        [Fact]
        public void PrizeDrawPaysPutsThePrizeInTheStorehouseAndSaves()
        {
            Runner r = Home("gatya", gd => gd.gold = 450);
            Keys(r, "Return");
            // 22 frames let the draw finish; a draw costs 200 gold (450 to 250), and the prize
            // goes into the first storehouse slot.
            r.Wait(22);
            Assert.Equal(250, Gd.gold);
            Item prize = Gd.soko[0];
            Assert.NotNull(prize);
            Assert.Contains(Gd.l.getItemS(prize, 1) + "が出てきた！！", Screen(r));
            // A new GameData reads the save, so gold and the prize were written at once.
            GameData saved = new GameData();
            Assert.Equal(250, saved.gold);
            Assert.Equal(prize.id, saved.soko[0].id);
            // from extra floor 270 on, the deepest prizes come too
            r = Home("gatya", gd => { gd.gold = 2000; gd.addDangeon = 1; gd.fMax2 = 270; });
            // Ten draws of 200 from 2000 gold, each closed with Return; at least one prize must
            // have a getItem value 5 above 270.
            for (int i = 0; i < 10; i++) { Keys(r, "Return"); r.Wait(22); Keys(r, "Return"); }
            Assert.Contains(Gd.soko, it => it != null && Gd.l.getItem(it, 5) > 270);
        }

        [Fact]
        public void PrizeDrawNeedsMoneyAndRoom()
        {
            // 199 is one short of the 200 a draw costs, and the medal option after it is refused
            // too.
            Runner r = Home("gatya", gd => gd.gold = 199);
            Keys(r, "Return");
            Assert.Contains("ゴールドが足りない！", Screen(r));
            Keys(r, "Return", "DownArrow", "Return");
            Assert.Contains("メダルを持ってない！", Screen(r));
            Assert.Equal(199, Gd.gold);

            r = Home("gatya", gd =>
            {
                gd.medal = 2;
                // Fills the storehouse, so a medal draw has to put its prize in the bag instead.
                for (int i = 0; i < GameData.SOKO_MAX; i++) gd.addSoko2(new Item(gd, 1, 1));
            });
            Keys(r, "DownArrow");
            r.Wait(10);
            Keys(r, "Return");
            r.Wait(22);
            // The medal draw costs one of two medals, and its prize, which has getItem value 5 of
            // 0, lands in bag slot 0.
            Assert.Equal(1, Gd.medal);
            Assert.NotNull(Gd.bag[0]);
            Assert.Equal(0, Gd.l.getItem(Gd.bag[0], 5));

            r = Home("gatya", gd =>
            {
                gd.medal = 1;
                for (int i = 0; i < GameData.SOKO_MAX; i++) gd.addSoko2(new Item(gd, 1, 1));
                // With both bag and storehouse full, the draw is refused before the medal is
                // spent.
                for (int i = 0; i < GameData.BAG_MAX; i++) gd.addItem(new Item(gd, 1, 1));
            });
            Keys(r, "DownArrow", "Return");
            Assert.Contains("鞄も倉庫もいっぱいだ！", Screen(r));
            Assert.Equal(1, Gd.medal);
        }

        [Fact]
        public void HelpListsTopicsScrollsAndTurnsPages()
        {
            Runner r = Home("help");
            // The topic list is the 18 lines starting "text 8,".
            string[] titles = Screen(r).Split('\n').Where(l => l.StartsWith("text 8,")).ToArray();
            Assert.Equal(18, titles.Length);
            Assert.EndsWith("操作方法", titles[0].TrimEnd('\r'));
            // Seventeen DownArrows move from the first topic to the last; seventeen UpArrows
            // return to the first.
            for (int i = 0; i < 17; i++) Keys(r, "DownArrow");
            Assert.Contains("text 8,35 #BEBEBE ダンジョン", Screen(r));
            for (int i = 0; i < 17; i++) Keys(r, "UpArrow");
            Keys(r, "Return");
            Assert.Contains("決定はEnterキー", Screen(r));
            // Two RightArrows turn to a later page and one LeftArrow goes back; X goes to the list
            // and a second X ends the screen.
            Keys(r, "RightArrow", "RightArrow");
            Assert.Contains("この説明では左右でページをめくります。", Screen(r));
            Keys(r, "LeftArrow");
            Assert.Contains("決定はEnterキー", Screen(r));
            Keys(r, "X");
            Assert.Contains("text 8,35 #FFFFFF 操作方法", Screen(r));
            Keys(r, "X");
            Assert.Contains("screen ended", Screen(r));
        }
    }
}
