/*
 * Drives the dungeon scene frame by frame through a Runner and checks floor building, the floor
 * maker, walking, enemy behaviour, the mini map, poison, darkness, quality settings, the save file
 * and the removal of far tiles and objects. A test calls Start first. Start resets the engine
 * host, clears the static game data and the stop flags, sets the floor, starts the host with a
 * seed and builds a new Runner. The helpers P, Floor, Enemies and Music read the static state that
 * run leaves behind, so they only mean something after Start. Input goes in through r.Do commands
 * and time passes through r.Wait, and many assertions match the text that r.Do("show") writes.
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
    /// <summary>The dungeon as `dungeon --floor N --seed N` runs it: a fresh engine and game, an empty save folder.</summary>
    public class DungeonTests
    {
        /// <summary>
        /// The runner of the current run. Each Start replaces it, so a test that calls Start again
        /// leaves the earlier run behind.
        /// </summary>
        Runner r;

        // lv: the player's level, raised with its own level-up on the first frame (it starts at 1).
        void Start(int floor, int seed, int frames = 70, RuntimePlatform platform = RuntimePlatform.WindowsEditor, int lv = 1)
        {
            EngineHost.Reset();
            EngineHost.Platform = platform;
            // A new GUID-named temp folder per run means no save written by another test or run is
            // found.
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dungeon-" + Guid.NewGuid().ToString("N"));
            // Cleared so that P cannot return the player of a previous test before this run has
            // built its own game data.
            tempQVGA3_Canvas.gdStatic = null;
            // as in a new run: nothing left stopped by the test before
            Map.AllStop(false);
            NewDungeon.CharaCtr.AllOff(false);
            DungeonScene.Floor = floor;
            Host.Start("dungeon", seed);
            r = new Runner(DungeonScene.Show);
            // The level-up has to wait until this first frame has run, because P reads the game
            // data that the static field was cleared of above.
            r.Wait(1);
            P.lvUp(lv - 1);
            r.Wait(frames - 1);
        }

        string Show()
        {
            StringWriter w = new StringWriter();
            r.Do("show", w);
            return w.ToString();
        }

        /// <summary>
        /// Read again on each use, so it always follows the game data of the latest Start.
        /// </summary>
        static ShiroMapChara P { get { return tempQVGA3_Canvas.gdStatic.p; } }
        static VelneroNewDungeon Floor { get { return GameObject.Find("MainCtr").GetComponent<VelneroNewDungeon>(); } }
        /// <summary>
        /// A new list on each call, filtered to the ENEMY group, so a caller can keep it while
        /// Map.l_chara changes.
        /// </summary>
        static List<CharaData> Enemies { get { return Map.l_chara.Where(c => c.group == CharaData.Group.ENEMY).ToList(); } }
        /// <summary>
        /// The clip name of the first AudioSource under GameData, which the tests treat as the
        /// music track.
        /// </summary>
        static string Music { get { return GameObject.Find("GameData").GetComponentsInChildren<AudioSource>()[0].clip.name; } }
        static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

        // A key down for one frame, then the frames a walk of one cell takes.
        void Step(string key, int frames = 10)
        {
            // The key goes down for a single frame only; the wait that follows is what lets the
            // one-cell walk finish.
            r.Do("press " + key, TextWriter.Null);
            r.Wait(frames);
        }

        /// <summary>
        /// All three arrays are indexed by one direction number: 0 down, 1 left, 2 up, 3 right. DY
        /// is +1 for down, so map y grows downward.
        /// </summary>
        static readonly string[] Arrow = { "DownArrow", "LeftArrow", "UpArrow", "RightArrow" };
        static readonly int[] DX = { 0, -1, 0, 1 }, DY = { 1, 0, -1, 0 };

        static bool Open(int x, int y)
        {
            // Bounds are tested first so the jagged map array is never indexed outside its range.
            return MyWork.IsInsideMap(Map.map, x, y) && Map.GetMapType(Map.map[x][y]) != Map.MapType.Block;
        }

        // The first way (muki order) from the player's cell that is open, or walled when open is false.
        static int Way(bool open)
        {
            // First throws when no side matches, for example Way(false) on a cell with no wall
            // around it.
            return Enumerable.Range(0, 4).First(d => Open(P.mapX + DX[d], P.mapY + DY[d]) == open);
        }

        // Walks the arrow keys, one step at a time, along the shortest way to the cell that pick chooses among the open
        // cells (by their distance in steps); a step that a character blocks is tried again.
        void WalkTo(Func<Dictionary<(int, int), int>, (int, int)> pick)
        {
            (int, int) goal = (-1, -1);
            // Each round searches again from the player's current cell, because characters can
            // move between two steps.
            for (int tries = 0; tries < 100; tries++)
            {
                // A breadth-first search from the player's cell fills dist with the number of
                // steps to every reachable open cell.
                var dist = new Dictionary<(int, int), int> { [(P.mapX, P.mapY)] = 0 };
                var todo = new Queue<(int, int)>(dist.Keys);
                while (todo.Count > 0)
                {
                    var (x, y) = todo.Dequeue();
                    for (int d = 0; d < 4; d++)
                        if (Open(x + DX[d], y + DY[d]) && !dist.ContainsKey((x + DX[d], y + DY[d])) && Map.GetCharaData(x + DX[d], y + DY[d]) == null)
                        {
                            dist[(x + DX[d], y + DY[d])] = dist[(x, y)] + 1;
                            todo.Enqueue((x + DX[d], y + DY[d]));
                        }
                }
                // The goal is picked once, from the first round's distances, and kept. Later
                // rounds walk to the same cell even when the distances change.
                if (goal.Item1 < 0) goal = pick(dist);
                if (goal == (P.mapX, P.mapY)) return;
                // The goal can be cut off for a while by a character in the way. In that case the
                // test waits 10 frames and searches again.
                if (!dist.ContainsKey(goal))
                {
                    r.Wait(10);
                    continue;
                }
                // back from the goal to the cell next to the player
                var c = goal;
                while (dist[c] > 1) c = Enumerable.Range(0, 4).Select(d => (c.Item1 + DX[d], c.Item2 + DY[d])).First(n => dist.TryGetValue(n, out int k) && k == dist[c] - 1);
                // Picks the arrow whose offset leads from the player's cell to that first cell.
                Step(Arrow[Enumerable.Range(0, 4).First(d => P.mapX + DX[d] == c.Item1 && P.mapY + DY[d] == c.Item2)]);
            }
            // Reached only after 100 rounds without arriving; the show text goes into the failure
            // message.
            Assert.Fail("not there: " + Show());
        }

        static (int, int) Nearest(Dictionary<(int, int), int> dist, Func<int, int, bool> goal)
        {
            // Returns the matching cell with the fewest steps. First throws if no reachable cell
            // matches. Ties keep the dictionary's order, because OrderBy is stable.
            return dist.Where(kv => goal(kv.Key.Item1, kv.Key.Item2)).OrderBy(kv => kv.Value).First().Key;
        }

        static float Distance(CharaData a)
        {
            // The straight-line distance in cells, not the number of steps.
            return Vector2.Distance(new Vector2(a.x, a.y), new Vector2(P.mapX, P.mapY));
        }

        [Fact]
        public void EnteringAFloorBuildsItsContent()
        {
            // floor, its enemies by id, its floor items by id, its stairs (lock level, -1 none), darkness, music
            var floors = new[]
            {
                (1, "", "1,121", 0, false, "dangeon1"),
                (2, "1,1", "", 0, false, "dangeon1"),
                (3, "1,1,1,2", "31", 0, false, "dangeon1"),
                (4, "1,1", "61", 0, false, "dangeon1"),
                (5, "1,2,2", "121", 1, false, "dangeon1"),
                (10, "1,1,2,501", null, -1, false, "dangeon1"),
                (17, null, null, 1, true, "dangeon1"),
                (150, null, null, -1, false, "dangeon2"),
                (300, null, null, -1, false, "dangeon4"),
            };
            // A null enemy or item list skips that check. A stairs value of -1 stands for no
            // stairs on the floor.
            foreach (var (floor, enemies, items, steps, dark, music) in floors)
            {
                // Only one frame passes, so the music is checked just after entering. The 69
                // frames that follow make up the usual 70.
                Start(floor, 1, 1);
                Assert.Equal(music, Music);
                r.Wait(69);
                Assert.Contains("floor " + floor + "  HP", Show());
                Assert.True(Map.map[P.mapX][P.mapY] >= 2);
                // The character in the player's cell is the player object itself.
                Assert.Same(P, Map.GetCharaData(P.mapX, P.mapY).shiroMapChara);
                int[] ids = Enemies.Select(c => c.shiroMapChara.mc.e_id).OrderBy(i => i).ToArray();
                if (enemies != null) Assert.Equal(enemies, string.Join(",", ids));
                // Floor 17's enemies are random, so only their ids are checked against the set 2,
                // 3 and 4.
                if (floor == 17) Assert.All(ids, id => Assert.Contains(id, new[] { 2, 3, 4 }));
                MapItem[] mapItems = Floor.mapItem.Where(m => m != null).ToArray();
                if (items != null) Assert.Equal(items, string.Join(",", mapItems.Where(m => m.type == MapItem.T_ITEM).Select(m => m.item.id).OrderBy(i => i)));
                MapItem stairs = mapItems.FirstOrDefault(m => m.type == MapItem.T_STEPS);
                // A missing stairs item reads as -1, so floors 10, 150 and 300 must have none.
                Assert.Equal(steps, stairs == null ? -1 : stairs.stepsLv);
                Assert.Equal(dark, Floor.darkSys.gameObject.activeSelf);
                // a boss is made bigger, the last one most
                Assert.All(Enemies, c => Assert.Equal(c.shiroMapChara.mc.boss ? (floor == 300 ? 3f : 1.5f) : 1f, c.shiroMapChara.mc.bosssize));
                Assert.NotNull(VelneroNewDungeon.sd);
                Assert.Null(EngineHost.LastError);
            }
            // the wipe has opened
            Assert.Equal(30f, GameObject.Find("Wipe").GetComponent<MyPost.Wipe.HoleUIImage>().hole.localScale.x);
            // with a sword the skill plate shows its skill once the floor opens
            Start(2, 1, 1);
            // The item is equipped after the first frame but before the floor opens at frame 70.
            P.equip(new Item(tempQVGA3_Canvas.gdStatic, 121, 1));
            r.Wait(69);
            Assert.Contains("skill Attack SP0", Show());
        }

        [Fact]
        public void EveryFloorUpToAHundredReadsItsBlockOfTheTable()
        {
            // Every floor from 6 to 100 is built once, with the seed equal to the floor number.
            for (int floor = 6; floor <= 100; floor++)
            {
                Start(floor, floor, 1);
                Assert.Null(EngineHost.LastError);
                Assert.NotEmpty(Enemies);
                // A boss is present on every tenth floor and on no other floor.
                Assert.Equal(floor % 10 == 0, Enemies.Any(c => c.shiroMapChara.mc.boss));
                // nothing placed lands on another thing
                MapItem[] mapItems = Floor.mapItem.Where(m => m != null).ToArray();
                // The number of items equals the number of their distinct cells, so no two items
                // share a cell.
                Assert.Equal(mapItems.Length, mapItems.Select(m => (m.mapX, m.mapY)).Distinct().Count());
                Assert.Null(Map.GetMapItem(P.mapX, P.mapY));
            }
        }

        [Fact]
        public void TheFloorMakerDigsOneConnectedFloor()
        {
            // A fixed seed makes the three generated maps the same on every run.
            UnityEngine.Random.InitState(5);
            foreach (int size in new[] { 15, 20, 34 })
            {
                int[][] map = new tip_AutoMero().make2(size, size, 40, 80, 90);
                Assert.Equal(size, map.Length);
                // This check counts cells equal to 1 as the floor.
                int floor = map.Sum(col => col.Count(c => c == 1));
                // At least 40 percent of the inner square must be floor. For size 20 that is 18 *
                // 18 * 40 / 100 = 129 cells.
                Assert.True(floor >= (size - 2) * (size - 2) * 40 / 100);
                // An all-zero border also keeps the flood below inside the array, since it only
                // ever steps from cells equal to 1.
                for (int i = 0; i < size; i++)
                    Assert.True(map[0][i] == 0 && map[size - 1][i] == 0 && map[i][0] == 0 && map[i][size - 1] == 0);
                // flood from one floor cell reaches them all
                int x0 = Enumerable.Range(0, size).First(x => map[x].Contains(1));
                // The flood starts from the first column that holds a 1, at that column's first 1.
                var seen = new HashSet<(int, int)> { (x0, Array.IndexOf(map[x0], 1)) };
                var todo = new Queue<(int, int)>(seen);
                while (todo.Count > 0)
                {
                    var (x, y) = todo.Dequeue();
                    foreach (var (nx, ny) in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                        if (map[nx][ny] == 1 && seen.Add((nx, ny))) todo.Enqueue((nx, ny));
                }
                // The floor is one connected piece only if the flood reached as many cells as were
                // counted.
                Assert.Equal(floor, seen.Count);
            }
        }

        [Fact]
        public void ThePlayerWalksOneCellAStep()
        {
            Start(1, 1);
            var cells = new HashSet<(int, int)>();
            // arrow keys, WASD, the gamepad axes and the on-screen pad each go one cell
            string[] wasd = { "S", "A", "W", "D" };
            string[] axes = { "0 -1", "-1 0", "0 1", "1 0" };
            // Each of the four inputs gets one step, towards an open side found just before that
            // step.
            foreach (string way in new[] { "arrow", "wasd", "axis", "pad" })
            {
                int d = Way(true), x = P.mapX + DX[d], y = P.mapY + DY[d];
                if (way == "arrow") Step(Arrow[d]);
                if (way == "wasd") Step(wasd[d]);
                if (way == "axis")
                {
                    // The axis y value is the opposite sign of DY, so "0 -1" goes down in map
                    // terms.
                    r.Do("axis " + axes[d], TextWriter.Null);
                    r.Wait(9);
                }
                if (way == "pad")
                {
                    NewDungeon.CharaCtr pad = Get<NewDungeon.CharaCtr>("PlayerChara");
                    // The pad is held for one frame and then let go, which is 10 frames in all,
                    // like Step.
                    pad.VirtualPadMoveMasuStart(d);
                    r.Wait(1);
                    pad.VirtualPadMoveMasuEnd();
                    r.Wait(9);
                }
                Assert.Equal((x, y), (P.mapX, P.mapY));
                cells.Add((x, y));
            }
            // a wall stops it, and it turns that way
            (int, int) at = (P.mapX, P.mapY);
            int wall = Way(false);
            Step(Arrow[wall]);
            Assert.Equal(at, (P.mapX, P.mapY));
            // The facing names use the same index order as Arrow.
            Assert.Contains("facing " + new[] { "down", "left", "up", "right" }[wall], Show());
            // with cancel held a step takes fewer frames
            int[] frames = new int[2];
            // The first pass walks normally and the second pass holds X. Each pass counts the
            // frames until the player's cell changes.
            for (int dash = 0; dash < 2; dash++)
            {
                if (dash == 1) r.Do("hold X", TextWriter.Null);
                int d = Way(true);
                r.Do("hold " + Arrow[d], TextWriter.Null);
                while (P.mapX == at.Item1 && P.mapY == at.Item2)
                {
                    r.Wait(1);
                    frames[dash]++;
                }
                r.Do("release " + Arrow[d], TextWriter.Null);
                cells.Add((P.mapX, P.mapY));
                // The reverse step goes back over the cell just left, so the second pass also
                // starts from at.
                Step(Arrow[(d + 2) % 4]);
                cells.Add((P.mapX, P.mapY));
            }
            r.Wait(15);
            // X is let go only after the return step has had its frames.
            r.Do("release X", TextWriter.Null);
            r.Wait(1);
            Assert.True(frames[1] < frames[0], frames[0] + " then " + frames[1]);
            // the floor under it is built, and every cell stepped on shows on the mini map
            Assert.True(Map.IsMapAlive(P.mapX, P.mapY));
            Assert.Contains("walked " + cells.Count + ",", Show());
            Assert.Null(EngineHost.LastError);
        }

        [Fact]
        public void EnemiesNoticeThePlayerThenChaseOrFlee()
        {
            // hidden enemies wander
            Start(89, 1, 1);
            // A snapshot of each enemy's cell, keyed by the character data, to compare after 100
            // frames.
            var at = Enemies.ToDictionary(c => c, c => (c.x, c.y));
            r.Wait(100);
            // At least one enemy that is not visible must have moved.
            Assert.Contains(Enemies, c => !c.IsVisible() && at[c] != (c.x, c.y));
            // on the open boss floor, enemies see the player, say so, start the boss battle music and chase
            Start(10, 1, lv: 30);
            while (!Enemies.Any(c => c.playerTracking && c.shiroMapChara.mc.e_move == 1)) r.Wait(1);
            Assert.Contains("に遭遇！", Show());
            Assert.Equal("buttle_boss1", Music);
            Assert.NotNull(GameObject.Find("EnemyIcon_ex(Clone)"));
            CharaData chaser = Enemies.First(c => c.playerTracking && c.shiroMapChara.mc.e_move == 1);
            // Both values start at the distance when the enemy noticed the player; nearest keeps
            // the smallest distance seen later.
            float seen = Distance(chaser), nearest = seen;
            // Up to 120 frames, stopping early once the chaser stops tracking.
            for (int i = 0; i < 120 && chaser.playerTracking; i++)
            {
                r.Wait(1);
                nearest = Math.Min(nearest, Distance(chaser));
            }
            Assert.True(nearest < seen);
            // a lone goblin flees; out of range it wanders again, to the field music
            Start(7, 8, lv: 30);
            // Single throws unless floor 7 with seed 8 has exactly one enemy.
            CharaData goblin = Enemies.Single();
            while (!goblin.playerTracking) r.Wait(1);
            Assert.Contains("> ゴブリンに遭遇！", Show());
            Assert.Equal("buttle1", Music);
            seen = Distance(goblin);
            // Up to 600 frames for the goblin to lose track of the player.
            for (int i = 0; i < 600 && goblin.playerTracking; i++) r.Wait(1);
            Assert.False(goblin.playerTracking);
            // It must end more than 5 cells away and farther than where it noticed the player.
            Assert.True(Distance(goblin) > 5 && Distance(goblin) > seen);
            Assert.Equal("dangeon1", Music);
        }

        [Fact]
        public void TheMiniMapMarksTheFloorAndChangesItsView()
        {
            Start(10, 1);
            // The search and item counts come from the floor itself, so only the player, boss and
            // enemy counts are fixed.
            Assert.Contains("mini map normal, walked 0, marks Player 1, Boss 1, Enemy 3, Search " + Floor.serchPoint.Length + ", Item "
                + Floor.mapItem.Count(m => m != null), Show());
            NewDungeon.Navi.NaviMap navi = Get<NewDungeon.Navi.NaviMap>("MiniMap");
            // Three calls go through the views in turn: normal to full, full to hidden, and hidden
            // back to normal.
            navi.ChangeDisplay();
            r.Wait(30);
            Assert.Contains("mini map full", Show());
            // The full view stops everything; enemy cells must stay the same for 180 frames.
            Assert.True(Map.IsAllStop());
            var at = Enemies.Select(c => (c.x, c.y)).ToArray();
            r.Wait(180);
            Assert.Equal(at, Enemies.Select(c => (c.x, c.y)).ToArray());
            navi.ChangeDisplay();
            r.Wait(1);
            Assert.Contains("mini map hidden", Show());
            Assert.False(Map.IsAllStop());
            navi.ChangeDisplay();
            r.Wait(1);
            Assert.Contains("mini map normal", Show());
        }

        [Fact]
        public void PoisonHurtsOnlyAfterTheFirstSeconds()
        {
            // floor 150 is mostly poison; the player gets onto it before the opening seconds are over
            Start(150, 1, 1, lv: 99);
            int hp = P.hp;
            WalkTo(dist => Nearest(dist, (x, y) => Map.map[x][y] == 4));
            Assert.True(r.Frame < 150);
            r.Wait(150 - r.Frame);
            Assert.Equal(hp, P.hp);
            // Requiring a distance above zero excludes the current cell, so this makes one more
            // step onto poison.
            WalkTo(dist => Nearest(dist, (x, y) => Map.map[x][y] == 4 && dist[(x, y)] > 0));
            // (2 + floor) * 10 / 100, at least 1
            Assert.Equal(hp - 15, P.hp);
            r.Wait(1);
            Assert.Contains("HP " + (hp - 15) + "/" + hp, Show());
            Assert.Contains("face OUCH", Show());
        }

        [Fact]
        public void DarknessFallsStepByStepAndALampLightsItUp()
        {
            Start(17, 1, 1);
            NewDungeon.Gimic.Dark.Dark dark = Floor.darkSys;
            List<float> scale = new List<float>();
            // Eight samples of the darkness scale, 30 frames apart.
            for (int i = 0; i < 8; i++)
            {
                r.Wait(30);
                scale.Add(dark.dark.GetFloat("_Scale"));
            }
            // The samples must already be in ascending order, so the darkness never lightens on
            // its own.
            Assert.Equal(scale.OrderBy(s => s), scale);
            Assert.Equal(0.7f, scale.Last(), 3);
            Assert.Equal(0f, dark.dictional.intensity);
            // Item 3 is set as the item in use, then the static useItem acts on it.
            tempQVGA3_Canvas.gdStatic.useItem = new Item(tempQVGA3_Canvas.gdStatic, 3, 1);
            VelneroNewDungeon.useItem();
            r.Wait(240);
            Assert.Contains("> ランプが辺りを明るく照らす！", Show());
            Assert.Equal(0f, dark.dark.GetFloat("_Scale"));
            Assert.Equal(1f, dark.dictional.intensity);
        }

        [Fact]
        public void QualitySettingsShowTheSaveAndApplyItOnOK()
        {
            // Android platform. The resolution checks below read the screen size this gives.
            Start(1, 1, 70, RuntimePlatform.Android);
            NewDungeon.QualitySettings q = GameObject.Find("Canvas").GetComponentsInChildren<NewDungeon.QualitySettings>(true)[0];
            q.Show();
            r.Wait(1);
            // The order is post, resolution, framerate, level and tier, as saved for a new player.
            Assert.Equal(new[] { 0f, 0f, 1f, 1f, 1f }, new[] { q.post.value, q.resolution.value, q.framerate.value, q.level.value, q.tier.value });
            Assert.Equal((640, 360), (Screen.width, Screen.height));
            q.post.value = 2;
            q.resolution.value = 1;
            q.framerate.value = 0;
            q.tier.value = 0;
            q.ButtonOK();
            // Tier value 0 is applied as Tier1 at once on OK.
            Assert.Equal(UnityEngine.Rendering.GraphicsTier.Tier1, UnityEngine.Graphics.activeTier);
            Assert.False(q.gameObject.activeSelf);
            Assert.True(VelneroNewDungeon.sd.post.bloom && VelneroNewDungeon.sd.framerate_down && !VelneroNewDungeon.sd.resolution_down);
            Assert.True(Map.postEffectStatic.enabled && Map.postEffectStatic.profile.depthOfField.enabled);
            // From the values set above: post 2 turns on bloom and depth of field, resolution 1
            // gives 1280x720 with resolution_down off, and framerate 0 gives 30 fps with
            // framerate_down on.
            Assert.Equal((1280, 720, 30), (Screen.width, Screen.height, Application.targetFrameRate));
            q.Show();
            q.post.value = 0;
            // Cancel drops the changed post value and keeps the saved 2.
            q.ButtonCancel();
            Assert.Equal(2, VelneroNewDungeon.sd.post.GetInt());
        }

        [Fact]
        public void TheSaveComesBackThroughTheEncryptedFile()
        {
            Start(1, 1, 1);
            VelneroNewDungeon.sd.attack_skill_master_point = 1234;
            VelneroNewDungeon.sd.post.SetInt(2);
            VelneroNewDungeon.sd.tier = UnityEngine.Rendering.GraphicsTier.Tier3;
            VelneroNewDungeon.Save();
            // The save goes to save/save10 under the run's own persistent folder.
            string file = File.ReadAllText(Path.Combine(EngineHost.PersistentDataPath, "save", "save10"));
            // The saved number must not appear in the file as plain text.
            Assert.DoesNotContain("1234", file);
            // Dropping the loaded data makes Load rebuild it from the file alone.
            VelneroNewDungeon.sd = null;
            VelneroNewDungeon.Load();
            Assert.Equal(1234, VelneroNewDungeon.sd.attack_skill_master_point);
            Assert.Equal(2, VelneroNewDungeon.sd.post.GetInt());
            Assert.Equal(UnityEngine.Rendering.GraphicsTier.Tier3, VelneroNewDungeon.sd.tier);
        }

        [Fact]
        public void CharactersBlockTheWayAndFarTilesGo()
        {
            // floor 3, seed 1: a slime comes up to the player's left
            Start(3, 1, 120, lv: 30);
            Step("LeftArrow");
            // The player started at 12,6, so stepping left into the slime at 11,6 leaves it in
            // place, facing left.
            Assert.Contains("player 12,6 facing left", Show());
            Assert.Contains("enemy スライム Lv3 at 11,6", Show());
            // a tile over 25 cells away from the player is taken down after three checks
            Start(89, 2);
            GameObject tile = new GameObject("Far");
            tile.transform.SetParent(GameObject.Find("Layer_Map").transform);
            // A bare object under Layer_Map, 31 cells out, with a MapTip that measures from the
            // player's transform.
            tile.transform.localPosition = new Vector3(31f, 0f, 0f);
            tile.AddComponent<MapTip>().Init(GameObject.Find("PlayerChara").transform);
            r.Wait(250);
            // A destroyed Unity object compares equal to null.
            Assert.True(tile == null);
            // an orb socket (floor 89) or stairs (95) put on a cell that is not live go within a second, free to be put again
            foreach (int floor in new[] { 89, 95 })
            {
                if (floor == 95) Start(95, 2);
                // The cast takes the first placed object that is not an item, which is the socket
                // on floor 89 or the stairs on floor 95.
                ShiroMapItem far = (ShiroMapItem)Floor.mapItem.First(m => m != null && m.type != MapItem.T_ITEM);
                GameObject obj = Floor.mapCtr.PutMapItem(far, far.mapX, far.mapY);
                r.Wait(61);
                Assert.True(!Map.IsMapAlive(far.mapX, far.mapY) && obj == null && !far.IsAlive());
            }
        }
    }
}
