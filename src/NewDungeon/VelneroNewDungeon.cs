/*
 * Builds and runs one floor of a grid dungeon: Start loads the save, derives the map size, tile
 * codes, spawn lists, search spots and darkness from the floor number in gd.dangeonF, places the
 * player, enemies, items and steps or orb, and hands them to the Map controller. Start copies the
 * map grid, map controller, search points and boss ID into static fields, so static helpers for
 * damage, attack ranges, targets, search, steal and item use can be called during the floor.
 * NextFloor and End decide between another floor, a story scene or home, saving before the scene
 * reloads. A skill-master point total in the save data sets an effect level and damage bonus.
 */
using NewDungeon.Gimic.Dark;
using NewDungeon.Navi;
using NewDungeon.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ShiroMini;

namespace NewDungeon
{
    /// <summary>
    /// Unity component for one floor. Instance fields hold that floor's grids and spawn lists.
    /// Static fields copy the parts that the static helpers below read, so those helpers only work
    /// after Start has run on the current floor.
    /// </summary>
    public class VelneroNewDungeon : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the Element value, with the seven entries in enum order. GetElementColor with
        /// an id outside 0 to 6 throws IndexOutOfRangeException.
        /// </summary>
        private static Color[] ElementColor = {
            Color.white,
            Color.red,
            Color.blue,
            Color.green,
            Color.yellow,
            Color.black,
            new Color(0f, 0.4f, 1f, 1f)
        };

        /// <summary>
        /// The numbers match the element values stored in the library tables: setEnemyElement
        /// compares enemy column 21 with an int from 1 to 6, and random(6) may also pass 0.
        /// </summary>
        public enum Element
        {
            NONE,
            Fire,
            Water,
            Ground,
            Light,
            Dark,
            Blue
        }

        /// <summary>
        /// The result of one damage calculation. Mode is the display kind (CRITICAL, RESIST,
        /// RECOVER). With the default constructor, damage is 0 and mode is the enum's default
        /// value.
        /// </summary>
        public class DamageData
        {
            public float damage;
            public Chara.EfPointMode mode;

            public DamageData()
            {
            }

            public DamageData(float damage, Chara.EfPointMode mode)
            {
                this.damage = damage;
                this.mode = mode;
            }
        }

        /// <summary>
        /// Shared save data. It is null until Load runs, so Save and AddMasterPoint must not be
        /// called before Start.
        /// </summary>
        public static SaveData sd;
        /// <summary>
        /// Relative path handed to the MyWork file helpers by both Load and Save.
        /// </summary>
        private static string savePath = "save/save10";

        /// <summary>
        /// The call order matters. Load fills sd. gd must be read before CreateMap, which reads
        /// gd.dangeonF. CreateMap sizes mapChara, mapItem and serchPoint before the Make* calls
        /// fill them. mapStatic is set last, so the static range helpers see this floor's grid only
        /// after Start ends.
        /// </summary>
        void Start()
        {
            Load();

            mapCtrStatic = mapCtr;
            // gd and l are static and shared with every static helper in this class, so they are
            // refreshed on each floor's Start.
            gd = tempQVGA3_Canvas.gdStatic;
            l = gd.l;
            CreateMap();
            // The controller receives the search points that CreateMap has just built, before the
            // tile codes in mapTips are passed to CreateMap on the next line.
            mapCtr.BeforeCreateMap(serchPoint);
            mapCtr.CreateMap(mapID, mapTips);
            // The player is placed before the enemies and items. At this moment, Map.GetMapItem
            // holds no items from this floor's MakeItems yet.
            MakePlayer();
            MakeEnemy();
            MakeItems();
            // A non-zero boss marks a boss floor, and on such floors neither an orb nor steps are
            // placed here. On other floors an orb replaces the steps when orbLv is above 0.
            // Otherwise steps are always made, even with stepsLv 0.
            if (boss == 0)
            {
                if (orbLv > 0)
                {
                    MakeOrb(orbLv, stepsLv);
                }
                else
                {
                    MakeSteps(stepsLv);
                }
            }
            // calcAttackNumForKill and IsBattleSkip read bossStatic to find the floor's boss.
            bossStatic = boss;

            // This is a separate makeMapPosC draw from the one MakePlayer used for the player's
            // setPos.
            int[] pos = makeMapPosC();
            mapCtr.Init(new Vector3(pos[0], 0, pos[1]), playerVelneroMapChara, gd.dangeonF);

            SetItemsToMap();

            // darkMax is filled by CreateMap, or left at the component's value on the branches
            // that don't set it. Zero turns the darkness object off entirely.
            if (darkMax > 0)
            {
                darkSys.Init(gd, darkMax);
            }
            else
            {
                darkSys.gameObject.SetActive(false);
            }

            // makeAttackMap and makeMagicMap index mapStatic, so they read the previous floor's
            // grid until this line runs.
            mapStatic = map;
            VelneroInput.Enable();
            w = new MyWork();

            GameMain.SetWebGLFont(null);
        }

        /// <summary>
        /// Input is polled once per frame. End disables it again.
        /// </summary>
        void Update()
        {
            VelneroInput.Loop();
        }

        /// <summary>
        /// Casts without a check, so an id outside 0 to 6 gives an Element with no named member.
        /// </summary>
        public static Element IDtoElement(int id)
        {
            return (Element)id;
        }

        /// <summary>
        /// Same table as the Element overload, but indexed by the raw id.
        /// </summary>
        public static Color GetElementColor(int id)
        {
            return ElementColor[id];
        }

        public static Color GetElementColor(Element e)
        {
            return ElementColor[(int)e];
        }

        /// <summary>
        /// Save and Load both pass this value to the MyWork helpers together with GetIV. A file
        /// written with one pair can only be read back with the same pair.
        /// </summary>
        public static string GetKey()
        {
            string key = "";
            key += "REPLACE_WITH_32_CHAR_SAVE_KEY___";
            return key;
        }

        /// <summary>
        /// Used only as the second argument pair alongside GetKey in Load and Save.
        /// </summary>
        public static string GetIV()
        {
            string key = "";
            key += "REPLACE_WITH_32_CHAR_SAVE_IV____";
            return key;
        }

        /// <summary>
        /// Reverses Save: the raw file goes through hukugoStatic with the same key and IV, then
        /// trimSuperStatic, then LitJson builds the SaveData. A missing file gives a fresh SaveData
        /// instead.
        /// </summary>
        public static void Load()
        {
            // If there is no file yet, the rest of the chain is skipped, so sd is never left null
            // after Load.
            if (!MyWork.isDFileMobileStatic(savePath))
            {
                sd = new SaveData();
                return;
            }
            sd = LitJson.JsonMapper.ToObject<SaveData>(
                MyWork.trimSuperStatic(
                    MyWork.hukugoStatic(
                    MyWork.loadDmobileStatic(savePath),
                    GetKey(),
                    GetIV()
                    )
                )
            );
        }

        /// <summary>
        /// Serializes the whole sd with LitJson, runs the JSON through angoStatic with the key and
        /// IV, and writes it to savePath. NextFloor calls it before each floor change.
        /// </summary>
        public static void Save()
        {
            MyWork.saveDmobileStatic(
                savePath,
                MyWork.angoStatic(
                    LitJson.JsonMapper.ToJson(sd),
                    GetKey(),
                    GetIV()
                )
            );
        }

        /// <summary>
        /// SKILL_MASTER_MAX_F bounds the threshold loop in GetEfLevelBySkillMaster.
        /// ATTACK_SKILL_MASTER_POINT_MAX caps the stored total in AddMasterPoint.
        /// skillMasterNumByOneFloor is the per-step growth of the thresholds.
        /// </summary>
        public static int SKILL_MASTER_MAX_F = 300;
        public static int ATTACK_SKILL_MASTER_POINT_MAX = 4515000;
        public static int ATTACK_EF_LEVEL_MAX = 5;
        private static int skillMasterNumByOneFloor = 100;
        /// <summary>
        /// Walks i from 1 to 299, adding 100*i, so the running threshold after step i is
        /// 100*i*(i+1)/2. Every 300/levelMax steps, the points are tested against it. With levelMax
        /// 5, the tests fall at i = 60, 120, 180 and 240, with thresholds 183000, 726000, 1629000
        /// and 2892000. For example, 1000000 points pass the first two tests and fail the third, so
        /// the level is 3. Passing every test returns levelMax.
        /// </summary>
        public static int GetEfLevelBySkillMaster(int levelMax, int nowPoint)
        {
            int oldNeedPoint = 0;
            int ret = 1;

            for (int i = 1; i < SKILL_MASTER_MAX_F; i++)
            {
                oldNeedPoint += skillMasterNumByOneFloor * i;
                // 300/levelMax is integer division. levelMax must be from 1 to 300, because
                // otherwise the modulus divisor is 0 and the call throws.
                if (i % (SKILL_MASTER_MAX_F / levelMax) == 0)
                {
                    if (nowPoint < oldNeedPoint)
                    {
                        return ret;
                    }
                    ret++;
                }
            }

            // Step 300 is never reached, so anyone past the last tested threshold is at levelMax.
            return levelMax;
        }

        /// <summary>
        /// The effect level minus battleRank, clamped at 0. With effect level 3 and battleRank 1,
        /// the result is 2. With battleRank 4, the result is 0.
        /// </summary>
        public static int GetBattleRankBySkillMaster(int battleRankMaxNum, int battleRank, int nowSkillMasterPoint)
        {
            int efLv = VelneroNewDungeon.GetEfLevelBySkillMaster(battleRankMaxNum, nowSkillMasterPoint);
            int ret = efLv - battleRank;
            if (ret < 0)
            {
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// Level 1 gives no bonus. Higher levels give (1.5/levelMaxNum)*level. With levelMaxNum 5
        /// and level 3, that is 0.3*3 = 0.9, and the top level 5 gives 1.5.
        /// </summary>
        public static float GetBattlePowerBySkillMaster(int levelMaxNum, int nowSkillMasterPoint)
        {
            int efLv = VelneroNewDungeon.GetEfLevelBySkillMaster(levelMaxNum, nowSkillMasterPoint);
            if (efLv == 1)
            {
                return 0f;
            }
            else
            {
                float addDamage = (1.5f / levelMaxNum) * efLv;
                return addDamage;
            }
        }

        /// <summary>
        /// Adds f scaled by (bar_point+50)/100, truncated to int. For example, f 40 and bar_point
        /// 80 give (int)(40*1.3) = 52 points. The total is then clamped at
        /// ATTACK_SKILL_MASTER_POINT_MAX. sd must already be loaded.
        /// </summary>
        public static void AddMasterPoint(int f, int bar_point)
        {
            int a = (int)(f * ((bar_point + 50) / 100f));
            sd.attack_skill_master_point += a;
            if (sd.attack_skill_master_point > ATTACK_SKILL_MASTER_POINT_MAX)
            {
                sd.attack_skill_master_point = ATTACK_SKILL_MASTER_POINT_MAX;
            }
        }

        private MyWork w;

        /// <summary>
        /// The current floor's grid size, written at the end of CreateMap. isMapSize and
        /// makeMagicMap read these for bounds. Locals in CreateMap shadow both names.
        /// </summary>
        public static int mapW = 0;
        public static int mapH = 0;
        /// <summary>
        /// ta produces the raw 0/1 grid in CreateMap. tCw supplies the random rolls, parsing and
        /// splitting used throughout.
        /// </summary>
        private tip_AutoMero ta = new tip_AutoMero();
        private tips_CLDC1_work tCw = new tips_CLDC1_work();

        public Map mapCtr;
        /// <summary>
        /// Static copy of mapCtr, so the static End and NextFloor can reach the controller.
        /// </summary>
        private static Map mapCtrStatic;

        public NewDungeon.Gimic.Dark.Dark darkSys;
        public static GameData gd;
        public static Library l;
        /// <summary>
        /// Upper limit of the darkness level. CreateMap sets it only on some floors; on others it
        /// keeps the component's current value.
        /// </summary>
        public int darkMax;

        /// <summary>
        /// Tileset number, set from the local mapID at the end of CreateMap and passed to
        /// mapCtr.CreateMap.
        /// </summary>
        private int mapID = 0;
        /// <summary>
        /// Levels for the steps and orb, set by CreateMap. When both are 0, Start still makes
        /// level-0 steps on non-boss floors.
        /// </summary>
        private int stepsLv;
        private int orbLv;
        /// <summary>
        /// Tile grid indexed map[x][y]. After CreateMap, 2 is plain floor, 3 a search spot and 4 a
        /// poison tile. 1 is a non-floor cell whose next cell in +y is floor, and 0 is the
        /// remaining non-floor. Placement and range code treats values of 2 and up as open.
        /// </summary>
        public int[][] map;
        private static int[][] mapStatic;
        /// <summary>
        /// A copy of map in which 0, 1 and 2 cells may be swapped for the variant codes 7 to 13.
        /// This copy goes to mapCtr.CreateMap.
        /// </summary>
        private int[][] mapTips;
        /// <summary>
        /// Allocated as all zeros in CreateMap. makeMapPosC only accepts cells where it is 0.
        /// </summary>
        public int[][] mapC;
        public bool[][] mapWalk;
        public int[][] itemMap;
        public int cameraX;
        public int cameraY;
        /// <summary>
        /// Slot 0 stays null, slot 1 is the player, and enemies fill from slot 2, so the length is
        /// enemyNum + 2.
        /// </summary>
        public ShiroMapChara[] mapChara;
        public bool noMove;

        public bool scroll;
        public float scrollX;
        public float scrollY;
        public int scrollMuki;
        /// <summary>
        /// Sized itemNum + 3. MakeItems fills from slot 0, while MakeSteps and MakeOrb take the
        /// first free slot from 1.
        /// </summary>
        public MapItem[] mapItem;
        public int[] stepsPos = new int[2];
        /// <summary>
        /// Every spot shares the same searchItems array built in CreateMap.
        /// </summary>
        public SerchPoint[] serchPoint;
        private static SerchPoint[] searchPointStatic;

        /// <summary>
        /// Step offsets by facing (muki): 0 is +y, 1 is -x, 2 is -y and 3 is +x. makeAttackMap
        /// pattern 1 treats 0 and 2 as the y-axis facings and widens them along x.
        /// </summary>
        private static int[] mukiX = { 0, -1, 0, 1};
        private static int[] mukiY = { 1, 0, -1, 0};

        /// <summary>
        /// Enemy id of this floor's boss, or 0. CreateMap sets it only on boss floors, and on other
        /// floors it keeps the component's current value.
        /// </summary>
        public int boss;
        private static int bossStatic;
        private ShiroMapChara playerVelneroMapChara;

        /// <summary>
        /// Lists of int[] {id, count} pairs built by CreateMap, which MakeEnemy and MakeItems
        /// expand into one object per count.
        /// </summary>
        private Vector vEnemy;
        private Vector vItem;
        private tips_txt_load ttl = new tips_txt_load();

        /// <summary>
        /// dark2 starts at darkMax in CreateMap and is raised to 2 under debug_dark.
        /// </summary>
        public int dark;
        public int dark2;

        private static bool boss_killed = false;
        /// <summary>
        /// When set, CreateMap forces darkMax and dark2 to 2 and sets the lamp value to 100.
        /// </summary>
        public static bool debug_dark = false;

        internal bool stop;

        /// <summary>
        /// Leaves the dungeon for scene s. For HOME without game over, the floor counter moves
        /// forward here, which mirrors CheckNextFloor skipping nextF when the result is HOME.
        /// </summary>
        public static void End(Map.NextScene s)
        {
            if (s == Map.NextScene.HOME && !Map.gameOver)
            {
                tempQVGA3_Canvas.gdStatic.nextF();
            }
            mapCtrStatic.End(s);
            VelneroInput.Disable();
        }

        /// <summary>
        /// CheckNextFloor may already have advanced the floor and set story flags. For another
        /// floor, both the skill-master save and the game save are written, the controller is told,
        /// and the scene reloads with 0.5 passed as the argument.
        /// </summary>
        public static void NextFloor()
        {
            Map.NextScene ns = CheckNextFloor();
            if (ns == Map.NextScene.DUNGEON)
            {
                Save();
                tempQVGA3_Canvas.gdStatic.save();
                mapCtrStatic.NextFloor();
                GameMain.NewDungeonUnloadAndLoad(0.5f);
            }
            else
            {
                End(ns);
            }
        }

        /// <summary>
        /// Chooses the next scene from the floor just finished. Every 100th floor goes HOME and
        /// records a first clear. Every 10th floor above 1 may start that block's story once.
        /// Floors 1 to 4 may start a one-time story with id 500 + floor. For example, on floor 100
        /// with story 10 unseen, the result is STORY with storyToDangeon false. Because the result
        /// is then not HOME, nextF runs here.
        /// </summary>
        private static Map.NextScene CheckNextFloor()
        {
            GameData gd = tempQVGA3_Canvas.gdStatic;
            int cc = 0;
            Map.NextScene ns = Map.NextScene.DUNGEON;
            bool home = false;
            // For floor 200, cc is 2, so clear[1] and clearInfo[1] are set only if that clear
            // wasn't recorded before.
            if (gd.dangeonF % 100 == 0)
            {
                ns = Map.NextScene.HOME;
                home = true;

                cc = gd.dangeonF / 100;
                // The array index is floor/100 - 1, so gd.clear must have an entry for each
                // hundred floors reached.
                if (gd.clear[cc - 1] == 0)
                {
                    gd.clear[cc - 1] = 1;
                    gd.clearInfo[cc - 1] = true;
                }
            }

            //storyComp_steps
            bool story = false;
            // Floor 30 gives cc 3 and checks storyComp_steps[2]. Once that entry is 1, later
            // visits fall through and the result stays DUNGEON or HOME.
            if (gd.dangeonF > 1 && gd.dangeonF % 10 == 0)
            {
                cc = gd.dangeonF / 10;
                if (gd.storyComp_steps[cc - 1] == 0)
                {
                    gd.storyComp_steps[cc - 1] = 1;
                    gd.storyID = cc;
                    ns = Map.NextScene.STORY;
                    // The story only returns to the dungeon when this floor isn't also a
                    // return-home floor.
                    if (!home)
                    {
                        gd.storyToDangeon = true;
                    }
                    else
                    {
                        gd.storyToDangeon = false;
                    }
                    story = true;
                }
            }
            else if (gd.dangeonF < 5)
            {
                // Floor 1 fails the dangeonF > 1 test above and lands here, so its story id is
                // 501.
                if (gd.storyComp_tu[gd.dangeonF - 1] == 0)
                {
                    gd.storyComp_tu[gd.dangeonF - 1] = 1;
                    gd.storyID = 500 + gd.dangeonF;
                    ns = Map.NextScene.STORY;
                    gd.storyToDangeon = true;
                    story = true;
                }
            }

            // The floor counter moves forward here; going home, End moves it forward instead.
            if (ns != Map.NextScene.HOME) gd.nextF();

            // When the result is DUNGEON, gd.dangeonF already holds the next floor, which
            // NextFloor relies on when it saves.
            return ns;
        }

        /// <summary>
        /// Fills every per-floor grid and list in order. It first sets the size and rates by floor
        /// range, then the spawn lists (fixed for floors 1 to 5, from the CSV up to 100, and from
        /// formulas above 100), then the grid. The grid pass turns floor cells into tile codes,
        /// converts a share of floor cells into search and poison spots, sizes the character and
        /// item arrays, and picks visual tile variants.
        /// </summary>
        private void CreateMap()
        {
            int num5;
            int searchIndex;
            string csv;

            // Defaults are 15x15 with tileset 1; the search spot and poison tile percentages are both
            // taken of the floor tiles.
            int mapW = 15;
            int mapH = 15;
            // Forwarded as the fourth argument of ta.make2. Only floors divisible by 10 raise it
            // to 80.
            int room = 40;

            // Local copy that the branches below overwrite and that is stored into the field at
            // the end.
            int mapID = 1;
            int itemNum = 5;
            int searchPercent = 0;
            int searchNum = 4;

            int poisonPercent = 0;
            int enemyNum = 2;

            Vector enemyList = new Vector();
            int enemyTotal = 0;
            Vector itemList = new Vector();
            int itemTotal = 0;
            Vector searchList = new Vector();
            int searchTotal = 0;

            // Every 10th floor is a fixed 15x15 map (20x20 on every 100th) with a different
            // room percent of 80.
            if (gd.dangeonF % 10 == 0)
            {
                // Floor 30 and every later tenth floor add 70% poison, although a CSV boss row
                // (floors up to 100) overrides this with its own value.
                mapW = 15;
                mapH = 15;
                room = 80;
                searchPercent = 1;
                if (gd.dangeonF % 100 == 0)
                {
                    mapW = 20;
                    mapH = 20;
                }
                if (gd.dangeonF >= 30)
                {
                    poisonPercent = 70;
                }
            }
            else if (gd.dangeonF <= 100)
            {
                // Floors up to 100 grow by one tile per 5 floors. Floor 47 gives 15 + (int)9.4 =
                // 24 per side. The random draw here does not affect the size.
                num5 = tCw.random2(5);
                mapW = 15 + (int)(0.2f * gd.dangeonF);
                mapH = 15 + (int)(0.2f * gd.dangeonF);
            }
            else if (gd.dangeonF <= 200)
            {
                num5 = tCw.random2(5);
                // Floors 101 to 200 start at 35 and grow one tile per 10 floors plus a random
                // extra. Floor 150 gives 40 + num5.
                mapW = 35 + (int)(0.1f * (gd.dangeonF - 100)) + num5;
                mapH = 35 + (int)(0.1f * (gd.dangeonF - 100)) + num5;
            }
            else if (gd.dangeonF <= 220)
            {
                num5 = tCw.random2(5);
                // Floors 201 to 220 restart small and grow a full tile per floor. Floor 210 gives
                // 25 + num5.
                mapW = 15 + (int)(1f * (gd.dangeonF - 200)) + num5;
                mapH = 15 + (int)(1f * (gd.dangeonF - 200)) + num5;
            }
            else if (gd.dangeonF <= 230)
            {
                num5 = tCw.random2(5);
                mapW = 35 + (int)(0.1f * (gd.dangeonF - 220)) + num5;
                mapH = 35 + (int)(0.1f * (gd.dangeonF - 220)) + num5;
            }
            else
            {
                num5 = tCw.random2(10);
                // Above floor 230, growth is about one tile per 14 floors, on top of a base of 45
                // and a larger random extra.
                mapW = 45 + (int)(0.07142857f * (gd.dangeonF - 230)) + num5;
                mapH = 45 + (int)(0.07142857f * (gd.dangeonF - 230)) + num5;
            }

            // Floors 1 to 5 use fixed spawn lists. Each addV returns its count, so the totals
            // match the lists exactly.
            if (gd.dangeonF == 1)
            {
                enemyNum = 0;
                itemNum = 2;
                itemTotal += this.addV(itemList, 1, 1);
                itemTotal += this.addV(itemList, 121, 1);
            }
            else if (gd.dangeonF == 2)
            {
                enemyNum = 2;
                enemyTotal += this.addV(enemyList, 1, 2);
            }
            else if (gd.dangeonF == 3)
            {
                enemyNum = 4;
                enemyTotal += this.addV(enemyList, 1, 3);
                enemyTotal += this.addV(enemyList, 2, 1);
                itemNum = 1;
                itemTotal += this.addV(itemList, 31, 1);
            }
            else if (gd.dangeonF == 4)
            {
                enemyNum = 2;
                enemyTotal += this.addV(enemyList, 1, 2);
                itemNum = 1;
                itemTotal += this.addV(itemList, 61, 1);
                searchPercent = 2;
                // Each search item is 250 or 251, or 254 on a 40% roll.
                num5 = 250 + MyWork.randomStatic(2);
                if (tCw.kakuritu(40))
                {
                    num5 = 254;
                }
                searchTotal += this.addV(searchList, num5, 1);
                num5 = 250 + MyWork.randomStatic(2);
                if (tCw.kakuritu(40))
                {
                    num5 = 254;
                }
                searchTotal += this.addV(searchList, num5, 1);
            }
            else if (gd.dangeonF == 5)
            {
                enemyNum = 3;
                enemyTotal += this.addV(enemyList, 1, 1);
                enemyTotal += this.addV(enemyList, 2, 2);
                itemNum = 1;
                itemTotal += this.addV(itemList, 121, 1);
                searchPercent = 2;
                num5 = 250 + MyWork.randomStatic(2);
                if (tCw.kakuritu(40))
                {
                    num5 = 254;
                }
                searchTotal += this.addV(searchList, num5, 1);
                num5 = 250 + MyWork.randomStatic(2);
                if (tCw.kakuritu(40))
                {
                    num5 = 254;
                }
                searchTotal += this.addV(searchList, num5, 1);
                searchTotal += this.addV(searchList, 260, 1);
                // Floor 5 is the only one of the fixed floors that sets a steps level, so it gets
                // level-1 steps. Floors 1 to 4 get level-0 steps from Start.
                this.stepsLv = 1;
            }
            else if (gd.dangeonF <= 100)
            {
                // Each block of 10 floors in the CSV is one row of floor settings, then a boss row
                // (read on tenth floors), then enemy, item and search rows each ended by a "//"
                // line. Blocks are separated by "//end" lines.
                csv = ttl.load_txt("data/dangeonData.csv");
                string[] lines = tCw.split(csv, "\n");
                int line = 0;
                if (gd.dangeonF > 10)
                {
                    int block = 1;
                    line = 0;
                    while (line < lines.Length)
                    {
                        if (lines[line].indexOf("//end") == 0)
                        {
                            block++;
                            if ((gd.dangeonF % 10 == 0) && (block == (gd.dangeonF / 10)))
                            {
                                break;
                            }
                            else if (block == ((gd.dangeonF / 10) + 1))
                            {
                                break;
                            }
                        }
                        line++;
                    }
                    // Four lines after the marker, the block's settings row begins.
                    line += 4;
                }
                else
                {
                    line += 3;
                }
                int[] row = null;
                // Floors ending in 0 count as the 10th of their block.
                int blockFloor = gd.dangeonF % 10;
                if (blockFloor == 0)
                {
                    blockFloor = 10;
                }
                // Floor 23 gives (1 + 3) + 4 + random2(3), so 8 plus a random part. Items give 2 +
                // 3 + random2(3).
                enemyNum = (1 + (gd.dangeonF / 10 + 1)) + ((gd.dangeonF / 10) * 2)
                    + tCw.random2(gd.dangeonF / 10 + 1);
                itemNum = 2 + (gd.dangeonF / 10 + 1) + tCw.random2(gd.dangeonF / 10 + 1);
                // Settings row layout: tileset and search percent come first, followed by
                // start/end pairs for poison, darkness, steps and orb, each interpolated across
                // the 10 floors of the block.
                row = this.split(lines[line]);
                mapID = row[0];
                searchPercent = row[1];
                // With row[2] 10, row[3] 30 and blockFloor 5, the result is 10 + (20/10f)*5 = 20.
                poisonPercent = row[2] + (int)(((row[3] - row[2]) / 10f) * blockFloor);
                if ((row[4] == 0) && (row[5] == 0))
                {
                    darkMax = 0;
                }
                else
                {
                    // The extra 1 lets the level reach the upper bound inside the block. A 0..2
                    // range at blockFloor 7 gives (int)(3/10f*7) = 2. A 0/0 pair turns darkness
                    // off.
                    darkMax = row[4] + (int)(((1 + row[5] - row[4]) / 10f) * blockFloor);
                }
                if ((row[6] == 0) && (row[7] == 0))
                {
                    stepsLv = 0;
                }
                else
                {
                    // Same interpolation for the steps level. A 0/0 pair leaves it at 0.
                    stepsLv = row[6] + (int)(((1 + row[7] - row[6]) / 10f) * blockFloor);
                }
                if ((row[8] == 0) && (row[9] == 0))
                {
                    orbLv = 0;
                }
                else
                {
                    orbLv = row[8] + (int)(((1 + row[9] - row[8]) / 10f) * blockFloor);
                }
                int lastDigit = gd.dangeonF % 10;
                // On floors ending in 2, 5, 8 or 0, the CSV steps and orb levels are cleared, so
                // Start makes level-0 steps, or nothing on a boss floor.
                if (((lastDigit == 2) || (lastDigit == 5)) || ((lastDigit == 8) || (lastDigit == 0)))
                {
                    stepsLv = 0;
                    orbLv = 0;
                }
                line += 2;
                // Boss row: boss id, poison, then up to five pairs of escort id and count.
                // enemyNum counts the boss plus every escort count, including pairs whose id is 0
                // and that are therefore not added.
                if (gd.dangeonF % 10 == 0)
                {
                    row = this.split(lines[line]);
                    boss = row[0];
                    poisonPercent = row[1];
                    searchPercent = 2;
                    itemNum = 3;
                    enemyNum = ((((1 + row[3]) + row[5]) + row[7]) + row[11]) + row[9];
                    enemyTotal += this.addV(enemyList, row[0], 1);
                    // A pair with id 0 is skipped, so its count adds to enemyNum but spawns
                    // nothing.
                    if (row[2] > 0)
                    {
                        enemyTotal += this.addV(enemyList, row[2], row[3]);
                    }
                    if (row[4] > 0)
                    {
                        enemyTotal += this.addV(enemyList, row[4], row[5]);
                    }
                    if (row[6] > 0)
                    {
                        enemyTotal += this.addV(enemyList, row[6], row[7]);
                    }
                    if (row[8] > 0)
                    {
                        enemyTotal += this.addV(enemyList, row[8], row[9]);
                    }
                    if (row[10] > 0)
                    {
                        enemyTotal += this.addV(enemyList, row[10], row[11]);
                    }
                    line += 2;
                    // The enemy rows of a boss block are skipped unread until the "//" line that
                    // ends them.
                    while (lines[line].indexOf("//") != 0)
                    {
                        line++;
                    }
                    line++;
                }
                else
                {
                    // Enemy rows hold id, start weight, first floor and end weight, and rows whose
                    // first floor is above this floor are left out.
                    line += 2;
                    while (lines[line].indexOf("//") != 0)
                    {
                        row = this.split(lines[line]);
                        if (row[2] <= gd.dangeonF)
                        {
                            // The division is done before the multiplication. A row {7, 20, 3, 60}
                            // at blockFloor 5 gives 20 + (40/8)*3 = 35.
                            this.addV(enemyList, row[0], row[1] + (row[3] - row[1]) / (10 - row[2] + 1) * (blockFloor - row[2] + 1));
                        }
                        line++;
                    }
                    // Rolls the real enemies from the weighted list. The list is replaced by the
                    // rolled pairs, and enemyNum becomes their sum, so mapChara is sized to match.
                    enemyTotal = this.makeEnemyA(enemyList, enemyNum - tCw.random(2), (enemyNum + tCw.random(3)) + 1);
                    enemyNum = enemyTotal;
                    line++;
                }
                while (lines[line].indexOf("//") != 0)
                {
                    row = this.split(lines[line]);
                    if (row[2] <= gd.dangeonF)
                    {
                        this.addV(itemList, row[0], row[1] + (row[3] - row[1]) / (10 - row[2] + 1) * (blockFloor - row[2] + 1));
                    }
                    line++;
                }
                // The item rows use the same layout and weighting, and the rolled total becomes
                // itemNum.
                itemTotal = this.makeEnemyA(itemList, itemNum - tCw.random(2), (itemNum + tCw.random(3)) + 1);
                itemNum = itemTotal;
                line++;
                while (lines[line].indexOf("//") != 0)
                {
                    row = this.split(lines[line]);
                    if (row[2] <= gd.dangeonF)
                    {
                        this.addV(searchList, row[0], row[1] + (row[3] - row[1]) / (10 - row[2] + 1) * (blockFloor - row[2] + 1));
                    }
                    line++;
                }
                // Search rows roll a total around searchNum 4. This total sizes searchItems later,
                // so it must equal the sum of the counts left in searchList.
                searchTotal = this.makeEnemyA(searchList, searchNum - tCw.random(2), (searchNum + tCw.random(2)) + 1);
                line++;
            }
            else if (gd.dangeonF <= 200)
            {
                // Tileset 5 for floors 101 to 119, then one more per 20 floors. Floor 150 gives 4
                // + 2 + 1 = 7.
                mapID = 4 + ((gd.dangeonF - 100) / 20) + 1;
                if ((gd.dangeonF % 10) == 0)
                {
                    searchPercent = 2;
                    enemyNum = 5;
                    num5 = 0;
                    while (num5 < l.enemy.Length)
                    {
                        // The boss is the library enemy whose column 5 equals this floor. enemyNum
                        // 5 is that boss plus the four random enemies from the next call.
                        if (tCw.parse(l.enemy[num5][5]) == gd.dangeonF)
                        {
                            boss = tCw.parse(l.enemy[num5][0]);
                            this.addV(enemyList, tCw.parse(l.enemy[num5][0]), 1);
                            break;
                        }
                        num5++;
                    }
                    this.setEnemyRandom(enemyList, 4f);
                }
                else
                {
                    // Usually 3% of floor cells become search spots. A 10% roll adds random(7),
                    // and failing that, another 10% roll drops the share to 1%.
                    searchPercent = 3;
                    if (tCw.kakuritu(10))
                    {
                        searchPercent += tCw.random(7);
                    }
                    else if (tCw.kakuritu(10))
                    {
                        searchPercent = 1;
                    }
                    // Darkness grows one level per 20 floors past 100. Floor 160 gives 3.
                    darkMax = (int)(0.05f * (gd.dangeonF - 100));
                    num5 = gd.dangeonF - 100;
                    // num5 is the floor within 101 to 200. On 21 to 39 ending in 3, 7 or 9, only
                    // steps get a level, and 33 gives (int)(13*2/19f) + 1 = 2.
                    if (((num5 >= 21) && (num5 <= 39)) && (((num5 % 10) == 3) || ((num5 % 10) == 7) || ((num5 % 10) == 9)))
                    {
                        stepsLv = (int)((2f / 19f) * (num5 - 20)) + 1;
                    }
                    else if (((num5 >= 41) && (num5 <= 69)) && (((num5 % 10) == 2) || ((num5 % 10) == 5) || ((num5 % 10) == 8)))
                    {
                        // On 41 to 69 ending in 2, 5 or 8, only the orb gets a level, and 55 gives
                        // (int)(15*3/29f) + 1 = 2.
                        orbLv = (int)((3f / 29f) * (num5 - 40)) + 1;
                    }
                    else if (num5 >= 71)
                    {
                        if ((((num5 % 10) == 3) || ((num5 % 10) == 5)) || ((num5 % 10) == 9))
                        {
                            // From 71 on, floors ending in 3, 5 or 9 get both. At 93 that is steps
                            // (int)(23/15f) + 1 = 2 and orb (int)2.3 + 1 = 3, before the caps
                            // below.
                            stepsLv = (int)((1f / 15f) * (num5 - 70)) + 1;
                            orbLv = (int)((1f / 10f) * (num5 - 70)) + 1;
                        }
                    }
                    // The caps are steps 2 and orb 3 for this range.
                    if (stepsLv > 2)
                    {
                        stepsLv = 2;
                    }
                    if (orbLv > 3)
                    {
                        orbLv = 3;
                    }
                    // num5 35 gives 15 + 8 + random2(10).
                    enemyNum = (15 + ((num5 / 10) + 1) * 2) + tCw.random2(10);
                    // Up to num5 59, 70% of enemies share one element (num5/10 + 1, so 4 for num5
                    // 35) and 30% are random. Each part is truncated, so with 23 enemies, 16 + 6 =
                    // 22 are spawned.
                    if (num5 < 60)
                    {
                        int element = (num5 / 10) + 1;
                        setEnemyElement(enemyList, enemyNum * 0.7f, element);
                        setEnemyRandom(enemyList, enemyNum * 0.3f);
                    }
                    else if (num5 < 90)
                    {
                        // For num5 60 to 89, the 70% share is split between two randomly chosen
                        // elements, which may be the same one.
                        setEnemyElement(enemyList, ((enemyNum * 0.7f) * 0.5f), tCw.random(6));
                        setEnemyElement(enemyList, ((enemyNum * 0.7f) * 0.5f), tCw.random(6));
                        setEnemyRandom(enemyList, enemyNum * 0.3f);
                    }
                    else
                    {
                        // From num5 90 on, every enemy comes from the random mix.
                        setEnemyRandom(enemyList, enemyNum);
                    }
                }
            }
            else if (gd.dangeonF <= 300)
            {
                // Floors 201 to 269 pick a random tileset. From 270 it is fixed, with 275 giving
                // 10 and both 280 and 290 giving 10 and 11.
                mapID = tCw.random(9) + 1;
                if (gd.dangeonF >= 270)
                {
                    if ((gd.dangeonF % 10) == 0)
                    {
                        mapID = 9 + ((gd.dangeonF - 270) / 10);
                    }
                    else
                    {
                        mapID = 9 + ((gd.dangeonF - 270) / 10) + 1;
                    }
                }
                if (gd.dangeonF % 10 == 0)
                {
                    searchPercent = 2;
                    enemyNum = 5;
                    num5 = 0;
                    while (num5 < l.enemy.Length)
                    {
                        if (tCw.parse(l.enemy[num5][5]) == gd.dangeonF)
                        {
                            boss = tCw.parse(l.enemy[num5][0]);
                            this.addV(enemyList, tCw.parse(l.enemy[num5][0]), 1);
                            break;
                        }
                        num5++;
                    }
                    setEnemyRandom(enemyList, 4f);
                }
                else
                {
                    searchPercent = 3;
                    if (tCw.kakuritu(10))
                    {
                        searchPercent += tCw.random(7);
                    }
                    else if (tCw.kakuritu(10))
                    {
                        searchPercent = 1;
                    }
                    darkMax = (int)(0.05f * (gd.dangeonF - 100));
                    // Darkness uses the same formula as floors 101 to 200 (floor 250 gives 7), but
                    // only from floor 221.
                    if (gd.dangeonF < 221)
                    {
                        darkMax = 0;
                    }
                    num5 = gd.dangeonF - 200;

                    if (num5 >= 21 && num5 <= 39)
                    {
                        if (num5 % 10 == 3 || num5 % 10 == 7 || num5 % 10 == 9)
                        {
                            stepsLv = (int)((2f / 19f) * (num5 - 20)) + 1;
                        }
                    }
                    else if (num5 >= 41 && num5 <= 69)
                    {
                        if (num5 % 10 == 2 || num5 % 10 == 5 || num5 % 10 == 8)
                        {
                            // In this range, orb levels climb faster, with 4/29 per floor instead
                            // of 3/29.
                            orbLv = (int)((4f / 29f) * (num5 - 40)) + 1;
                        }
                    }
                    else if (num5 >= 71)
                    {
                        if ((num5 % 10 == 3) || (num5 % 10 == 5) || (num5 % 10 == 9))
                        {
                            // From num5 71, floors ending in 3, 5 or 9 get both a steps level and
                            // an orb level. At 85 that is steps (int)1.5 + 1 = 2 and orb (int)2 +
                            // 1 = 3.
                            stepsLv = (int)((1f / 10f) * (num5 - 70)) + 1;
                            orbLv = (int)((2f / 15f) * (num5 - 70)) + 1;
                        }
                    }

                    // The caps rise to steps 3 and orb 4 here, though steps stay at 2 up to num5
                    // 39.
                    if (stepsLv > 3)
                    {
                        stepsLv = 3;
                    }

                    if (orbLv > 4)
                    {
                        orbLv = 4;
                    }

                    if (num5 <= 39)
                    {
                        if (stepsLv > 2)
                        {
                            stepsLv = 2;
                        }
                    }

                    enemyNum = (15 + ((num5 / 10) + 1) * 2) + tCw.random2(10);

                    if (num5 < 21)
                    {
                        // The first 20 floors of this range, where the maps restart small, use far
                        // fewer enemies. num5 5 gives 3 + random(5).
                        enemyNum = (1 + ((num5 / 10) + 1) * 2) + tCw.random(5);
                    }

                    setEnemyRandom(enemyList, enemyNum);
                }
            }
            if (gd.dangeonF > 100)
            {
                // Floors above 100 replace any item and search lists built above. Floor 157 gives
                // 7 + 5 + random(5) items, and searchTotal is the fixed 10 from setSerchRandom.
                itemNum = 7 + (((gd.dangeonF % 100) / 10) + tCw.random(5));
                itemTotal = setItemRandom(itemList, itemNum);
                searchTotal = setSerchRandom(searchList);
            }
            this.dark = 0;
            this.dark2 = this.darkMax;
            // With debug_dark on, darkness is forced to 2 whatever the floor rolled.
            if (VelneroNewDungeon.debug_dark)
            {
                this.dark2 = 2;
                this.darkMax = 2;
                tempQVGA3_Canvas.gdStatic.lamp = 100;
            }
            this.mapID = mapID;
            // The generator returns a grid of 0 and 1 cells. The size, room percent and the fixed
            // 40 and 90 are passed straight through.
            this.map = this.ta.make2(mapW, mapH, 40, room, 90);
            this.mapTips = Etc.newInt(mapW, mapH);
            VelneroNewDungeon.mapW = mapW;
            VelneroNewDungeon.mapH = mapH;
            this.mapC = Etc.newInt(mapW, mapH);
            this.mapWalk = Etc.newBool(mapW, mapH);
            this.itemMap = Etc.newInt(mapW, mapH);
            int floorNum = 0;
            // The outer loop walks y (k) and the inner loop walks x (m). The k + 1 test can see an
            // unconverted 1 because that column hasn't been visited yet, so the marked cell is a 0
            // directly before a floor cell in +y.
            for (int k = 0; k < this.map[0].Length; k++)
            {
                for (int m = 0; m < this.map.Length; m++)
                {
                    if (this.map[m][k] == 1)
                    {
                        this.map[m][k] = 2;
                        // The search spot and poison tile counts are percentages of floorNum.
                        floorNum++;
                    }
                    if ((((k + 1) < this.map[0].Length) && (this.map[m][k] == 0)) && (this.map[m][k + 1] == 1))
                    {
                        this.map[m][k] = 1;
                    }
                }
            }
            Vector itemV = new Vector();
            int i = 0;
            while (i < l.item.Length)
            {
                if (Integer.parseInt(l.item[i][5]) == gd.dangeonF)
                {
                    itemV.addElement(new Item(gd, tCw.parse(l.item[i][0]), 1));
                }
                i++;
            }
            int nearNum = 10;
            int nearRange = 15;
            if (gd.dangeonF >= 101)
            {
                nearNum = 20;
                nearRange = 20;
            }
            i = 0;
            int num = 0;
            // Adds up to nearNum items within ±nearRange floors of here; the loop gives up after 100 draws.
            while (i < nearNum)
            {
                int idx = tCw.random(l.item.Length);
                int itemF = tCw.parse(l.item[idx][5]);
                if ((itemF > 0) && (tCw.abs((gd.dangeonF - itemF)) <= nearRange))
                {
                    itemV.addElement(new Item(gd, tCw.parse(l.item[idx][0]), 1));
                    i++;
                }
                num++;
                if (num > 100)
                {
                    break;
                }
            }

            i = 0;
            num = 0;
            while (i < 3)
            {
                int idx = tCw.random(l.item.Length);
                int itemF = tCw.parse(l.item[idx][5]);
                if (itemF > 0 && (itemF - gd.dangeonF) >= 21)
                {
                    itemV.addElement(new Item(gd, tCw.parse(l.item[idx][0]), 1));
                    i++;
                }
                num++;
                if (num > 100)
                {
                    break;
                }
            }

            if (itemV.size() < 10)
            {
                i = 0;
                num = 0;
                while (i < 10)
                {
                    int idx = tCw.random(l.item.Length);
                    int itemF = tCw.parse(l.item[idx][5]);
                    if (itemF > 0)
                    {
                        itemV.addElement(new Item(gd, tCw.parse(l.item[idx][0]), 1));
                        i++;
                    }
                    num++;
                    if (num > 100)
                    {
                        break;
                    }
                }
            }

            Item[] items = new Item[itemV.size()];
            i = 0;
            while (i < items.Length)
            {
                items[i] = (Item)itemV.elementAt(i);
                i++;
            }
            // searchItems has exactly searchTotal slots, so the counts in searchList must add up to it.
            Item[] searchItems = new Item[searchTotal];
            searchIndex = 0;
            i = 0;
            num = 0;
            while (i < searchList.size())
            {
                int[] entry = (int[])searchList.elementAt(i);
                for (num = 0; num < entry[1]; num++)
                {
                    searchItems[searchIndex] = new Item(gd, entry[0], 1);
                    searchIndex++;
                }
                i++;
            }
            // The spot count is a percent of floor cells, so 150 floor cells at 3% give 4 spots.
            // Each draw repeats until it hits a cell still coded 2, with no attempt limit, so the
            // count must not exceed the plain floor cells. Each spot is distinct because the
            // chosen cell turns to 3.
            searchPointStatic = serchPoint
                = new SerchPoint[(floorNum * searchPercent) / 100];
            i = 0;
            while (i < ((floorNum * searchPercent) / 100))
            {
                int posX = tCw.random(mapW - 2) + 1;
                int posY = tCw.random(mapH - 2) + 1;
                if (this.map[posX][posY] == 2)
                {
                    this.map[posX][posY] = 3;
                    this.serchPoint[i] = new SerchPoint(gd, searchItems, posX, posY);
                    i++;
                }
            }
            i = 0;
            // This runs after the search spots, so poison (4) only replaces cells still coded 2
            // and never a spot. A 70% share can use up most of the plain floor that makeMapPos(1)
            // needs later.
            while (i < ((floorNum * poisonPercent) / 100))
            {
                int posX = tCw.random(mapW - 2) + 1;
                int posY = tCw.random(mapH - 2) + 1;
                if (this.map[posX][posY] == 2)
                {
                    this.map[posX][posY] = 4;
                    i++;
                }
            }
            // Enemy spawns are expanded from vEnemy counts into slots 2 and up, so those counts
            // must add up to at most enemyNum.
            this.mapChara = new ShiroMapChara[enemyNum + 2];
            this.mapChara[0] = null;
            this.vEnemy = enemyList;
            // Items take up to itemNum slots. The three extra slots leave room for the steps or
            // orb.
            this.mapItem = new MapItem[itemNum + 3];
            this.vItem = itemList;
            stepsPos[0] = 0;
            stepsPos[1] = 0;
            boss_killed = false;
            // In mapTips, each floor cell becomes 11, 12 or 13, or stays 2. If every roll hits its
            // stated percent, the chances are 20%, 0.8*15 = 12% and 0.8*0.85*10 = 6.8%. Search and
            // poison cells keep their codes.
            int tip = 0;
            for (int k = 0; k < this.map[0].Length; k++)
            {
                for (int m = 0; m < this.map.Length; m++)
                {
                    this.mapTips[m][k] = this.map[m][k];
                    tip = this.mapTips[m][k];
                    if (this.mapTips[m][k] == 2)
                    {
                        if (tCw.kakuritu(20))
                        {
                            tip = 11;
                        }
                        else if (tCw.kakuritu(15))
                        {
                            tip = 12;
                        }
                        else if (tCw.kakuritu(10))
                        {
                            tip = 13;
                        }
                    }
                    else if (this.mapTips[m][k] == 1)
                    {
                        // Cells coded 1 become 9 or 10, and cells coded 0 become 7 or 8, each on
                        // chained 20% rolls.
                        if (tCw.kakuritu(20))
                        {
                            tip = 9;
                        }
                        else if (tCw.kakuritu(20))
                        {
                            tip = 10;
                        }
                    }
                    else if (this.mapTips[m][k] == 0)
                    {
                        if (tCw.kakuritu(20))
                        {
                            tip = 7;
                        }
                        else if (tCw.kakuritu(20))
                        {
                            tip = 8;
                        }
                    }
                    this.mapTips[m][k] = tip;
                }
            }
        }

        private void MakePlayer()
        {
            // The first floor of a run creates the player and stores it in gd.p. Later floors
            // reuse gd.p, detach it from the previous floor with setD(null) and attach it to this
            // one. Both paths place the player in slot 1.
            ShiroMapChara playerChara;
            if (gd.p == null)
            {
                playerChara = new ShiroMapChara(null, gd, this, null);
                gd.p = playerChara;
                playerChara.mc = playerChara;
                playerChara.makeP();
                playerChara.setIndex(1);
                playerChara.setPos(makeMapPosC());
                this.mapChara[1] = playerChara;
            }
            else
            {
                gd.p.setD(null);
                playerChara = gd.p;
                playerChara.mc = gd.p;
                playerChara.setD(this);
                // The old coordinates are cleared before setPos writes a fresh random position.
                playerChara.mapX = 0;
                playerChara.mapY = 0;
                playerChara.setPos(makeMapPosC());
                this.mapChara[1] = playerChara;
            }
            playerVelneroMapChara = playerChara;
        }

        private void MakeEnemy()
        {
            // Each enemy is two objects: the inner one holds the enemy data from makeE, and the
            // outer one holds the slot index and position and points to the inner one through mc.
            // The inner object's coordinates are copied from the outer one after placement.
            ShiroMapChara velneroMapChara;
            ShiroMapChara mapChara;
            int index = 2;
            for (int i = 0; i < this.vEnemy.size(); i++)
            {
                int[] entry = (int[])this.vEnemy.elementAt(i);
                for (int j = 0; j < entry[1]; j++)
                {
                    ShiroMapChara mapChara2 = new ShiroMapChara(null, gd, this, null);
                    ShiroMapChara velneroMapChara2 = new ShiroMapChara(null, gd, this, mapChara2);
                    velneroMapChara2.mc = mapChara2;
                    velneroMapChara = velneroMapChara2;
                    mapChara = mapChara2;
                    mapChara.makeE(entry[0]);
                    velneroMapChara.setIndex(index);
                    velneroMapChara.setPos(makeMapPosC());
                    mapChara.mapX = velneroMapChara.mapX;
                    mapChara.mapY = velneroMapChara.mapY;
                    this.mapChara[index] = velneroMapChara;
                    // The controller receives the outer object, which is also what goes in
                    // mapChara.
                    mapCtr.FirstMakeEnemy(velneroMapChara2);
                    index = index + 1;
                }
            }
        }

        /// <summary>
        /// Takes the first free mapItem slot from index 1 and places the steps on a plain floor
        /// cell. Registering with Map.SetMapItem keeps later placements off that cell. Returns null
        /// when every slot is taken.
        /// </summary>
        private MapItem MakeSteps(int lv)
        {
            MapItem mapItem = null;
            for (int i = 1; i < this.mapItem.Length; i++)
            {
                if (this.mapItem[i] == null)
                {
                    mapItem = new ShiroMapItem(null, gd, null);
                    mapItem.makeSteps(null, lv);
                    mapItem.setIndex(i);
                    mapItem.setPos(makeMapPos(1));
                    Map.SetMapItem((ShiroMapItem)mapItem, mapItem.mapX, mapItem.mapY);
                    this.mapItem[i] = mapItem;
                    break;
                }
            }

            return mapItem;
        }

        /// <summary>
        /// Adds steps while the floor is running. The controller gets the item right away only if
        /// its cell is live, and the navigation map gets a Steps marker either way.
        /// </summary>
        public void SetSteps(int lv)
        {
            MapItem mapItem = this.MakeSteps(lv);
            Map.SetMapItem(((ShiroMapItem)mapItem), mapItem.mapX, mapItem.mapY);
            if (Map.IsMapAlive(mapItem.mapX, mapItem.mapY))
            {
                this.mapCtr.PutMapItem(((ShiroMapItem)mapItem), mapItem.mapX, mapItem.mapY);
            }
            Map.AddNaviObject(NaviMap.TipType.Steps, (ShiroMapItem)mapItem, mapItem.mapX, mapItem.mapY);
        }

        /// <summary>
        /// Same slot and cell rules as MakeSteps. The orb carries the steps level along with its
        /// own.
        /// </summary>
        private void MakeOrb(int orbLv, int stepsLv)
        {
            for (int i = 1; i < this.mapItem.Length; i++)
            {
                if (this.mapItem[i] == null)
                {
                    MapItem mapItem = new ShiroMapItem(null, gd, null);
                    mapItem.makeOrb(null, orbLv, stepsLv);
                    mapItem.setIndex(i);
                    mapItem.setPos(makeMapPos(1));
                    Map.SetMapItem((ShiroMapItem)mapItem, mapItem.mapX, mapItem.mapY);
                    this.mapItem[i] = mapItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Runs before MakeSteps and MakeOrb in Start, so items take the lowest slots, starting at
        /// 0. Each item is placed on a plain floor cell before it gets its slot.
        /// </summary>
        private void MakeItems()
        {
            for (int i = 0; i < this.vItem.size(); i++)
            {
                int[] entry = (int[])this.vItem.elementAt(i);
                for (int j = 0; j < entry[1]; j++)
                {
                    MapItem mapItem = new ShiroMapItem(null, gd, null);
                    mapItem.makeItem(entry[0], (Image)null);
                    mapItem.setPos(makeMapPos(1));
                    Map.SetMapItem((ShiroMapItem)mapItem, mapItem.mapX, mapItem.mapY);
                    for (int k = 0; k < this.mapItem.Length; k++)
                    {
                        if (this.mapItem[k] == null)
                        {
                            mapItem.setIndex(k);
                            this.mapItem[k] = mapItem;
                            break;
                        }
                    }
                }
            }
        }

        private void SetItemsToMap()
        {
            // The whole array goes to the controller, including null slots.
            Map.SetMapItems(mapItem);
        }

        internal void mes(string v)
        {
            Map.AddMesWindow(v);
        }

        internal void faceDamage()
        {
        }

        #region Etc.

        /// <summary>
        /// One CSV line becomes ints through tCw.parse.
        /// </summary>
        private int[] split(string st)
        {
            string[] s = tCw.split(st, ",");
            return tCw.parse(s);
        }

        /// <summary>
        /// Returns the count so callers can add it to their running totals.
        /// </summary>
        private int addV(Vector v, int id, int num)
        {
            int[] ed = {id, num};
            v.addElement(ed);
            return num;
        }

        /// <summary>
        /// The target count is min + random(max - min). Each round picks a random entry and keeps
        /// one copy of it if a roll at its weight succeeds, merging copies of the same id into one
        /// pair. v is then replaced by the kept {id, count} pairs, and the kept total is returned.
        /// An empty v returns 0 at once.
        /// </summary>
        private int makeEnemyA(Vector v, int min, int max)
        {
            Vector newData = new Vector();
            int target = min + tCw.random(max - min);
            int total = 0;
            while (((v.size() > 0) && (total < target)))
            {
                int index = tCw.random(v.size());
                int[] entry = (int[])v.elementAt(index);
                if (tCw.kakuritu(entry[1]))
                {
                    bool found = false;
                    for (int i = 0; i < newData.size(); i++)
                    {
                        int[] taken = (int[])newData.elementAt(i);
                        if (taken[0] == entry[0])
                        {
                            taken[1]++;
                            total++;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        int[] pair = { entry[0], 1 };
                        newData.addElement(pair);
                        total++;
                    }
                }
            }

            v.removeAllElements();
            for (int j = 0; j < newData.size(); j++)
            {
                v.addElement(newData.elementAt(j));
            }

            return total;
        }

        /// <summary>
        /// Candidates are non-boss enemies (floor column not ending in 0) from this floor or
        /// earlier whose column 21 matches element. Column 6 selects the weight from 40 down to 10.
        /// Each unit scans the candidates in order and gives itself to the first that passes its
        /// roll, so earlier candidates win more often. The fractional part of n is dropped.
        /// </summary>
        private void setEnemyElement(Vector v, float n, int element)
        {
            int target = (int)n;
            int[] weights = { 40, 35, 30, 25, 15, 10 };
            Vector cands = new Vector();
            int idx = 0;
            while (idx < l.enemy.Length)
            {
                if (((tCw.parse(l.enemy[idx][5]) % 10) != 0) && (tCw.parse(l.enemy[idx][5]) <= gd.dangeonF) &&
                    (tCw.parse(l.enemy[idx][21]) == element))
                {
                    int[] cand = { tCw.parse(l.enemy[idx][0]), weights[tCw.parse(l.enemy[idx][6])], 0 };
                    cands.addElement(cand);
                }
                idx++;
            }

            int total = 0;
            while (total < target)
            {
                for (int i = 0; i < cands.size(); i++)
                {
                    int[] cand = (int[])cands.elementAt(i);
                    if (tCw.kakuritu(cand[1]))
                    {
                        cand[2]++;
                        total++;
                        break;
                    }
                }
            }

            for (int j = 0; j < cands.size(); j++)
            {
                int[] cand = (int[])cands.elementAt(j);
                if (cand[2] > 0)
                {
                    int[] pair = { cand[0], cand[2] };
                    v.addElement(pair);
                }
            }
        }

        /// <summary>
        /// Draws 10 candidates at random from the same non-boss pool, with repeats possible. num3
        /// counts down to 0 for the draws and then back up for the units, so exactly (int)n units
        /// are assigned. A repeated id gives two separate pairs.
        /// </summary>
        private void setEnemyRandom(Vector v, float n)
        {
            int target = (int)n;

            // 敵の出現率
            int[] weights = { 40, 35, 30, 25, 15, 10 };

            Vector randomData = new Vector();

            int num3 = 10;
            while (num3 > 0)
            {
                int index = tCw.random(l.enemy.Length);
                if (((tCw.parse(l.enemy[index][5]) % 10) != 0) &&
                    (tCw.parse(l.enemy[index][5]) <= gd.dangeonF))
                {
                    int[] randomPoint = {
                        tCw.parse(l.enemy[index][0]),
                        weights[tCw.parse(l.enemy[index][6])],
                        0
                    };
                    randomData.addElement(randomPoint);
                    num3--;
                }
            }

            // ここで作った候補に合計 target 体分を割り振る。
            while (num3 < target)
            {
                for (int i = 0; i < randomData.size(); i++)
                {
                    int[] point = (int[])randomData.elementAt(i);
                    if (tCw.kakuritu(point[1]))
                    {
                        point[2]++;
                        num3++;
                        break;
                    }
                }
            }

            for (int j = 0; j < randomData.size(); j++)
            {
                int[] cand = (int[])randomData.elementAt(j);
                if (cand[2] > 0)
                {
                    int[] pair = { cand[0], cand[2] };
                    v.addElement(pair);
                }
            }
        }

        /// <summary>
        /// Mode 0 picks ordinary items (column 10 not 4), and mode 1 picks search finds (column 10
        /// equal to 4). First, 15 weighted candidates are collected, and then target units are
        /// handed out by random pick and roll. The return value is the target itself.
        /// </summary>
        private int setItemRandom(Vector v, int target, int mode)
        {
            Vector cands = new Vector();
            int num2 = 15;
            // On a 35% roll, search mode first adds items whose column 10 is 4 and column 11 is
            // 200, each on a 50% roll, if their floor is within ten of this one inside 101 to 300.
            // These get weight 100, and each one uses up one of the 15 candidate places.
            if ((mode == 1) && tCw.kakuritu(35))
            {
                for (int i = 0; i < l.item.Length; i++)
                {
                    if ((tCw.parse(l.item[i][10]) == 4) && (tCw.parse(l.item[i][11]) == 200))
                    {
                        if (tCw.kakuritu(50))
                        {
                            int maxF = gd.dangeonF + 10;
                            int minF = gd.dangeonF - 10;
                            if (maxF > 300)
                            {
                                maxF = 300;
                            }
                            if (minF < 101)
                            {
                                minF = 101;
                            }
                            int itemF = tCw.parse(l.item[i][5]);
                            if ((itemF >= minF) && (itemF <= maxF))
                            {
                                int[] cand = { tCw.parse(l.item[i][0]), 100, 0 };
                                cands.addElement(cand);
                                num2--;
                            }
                        }
                    }
                }
            }
            while (num2 > 0)
            {
                int idx = tCw.random(l.item.Length);
                int dangeonF = VelneroNewDungeon.gd.dangeonF;
                // Floors 201 to 230 are mapped onto a wider item range. Floor 210 allows items up
                // to floor 50, and 225 allows up to 150.
                if ((dangeonF >= 201) && (dangeonF <= 220))
                {
                    dangeonF = 5 * (dangeonF - 200);
                }
                else if ((dangeonF >= 221) && (dangeonF <= 230))
                {
                    dangeonF = (10 * (dangeonF - 220)) + 100;
                }
                if ((tCw.parse(l.item[idx][5]) <= 0) || (tCw.parse(l.item[idx][5]) > dangeonF))
                {
                    continue;
                }
                if (((mode == 0) && (tCw.parse(l.item[idx][10]) != 4)) || ((mode == 1) && (tCw.parse(l.item[idx][10]) == 4)))
                {
                    bool drop = false;
                    int weight = 35;
                    // Items with column 6 above 0 use column 11 as their weight. Items with column
                    // 6 at 0 gain 5 per floor past their own and are dropped above 45. Column 11
                    // 20 on item floor 150 gives 35 on floor 153 (kept) and 50 on floor 156
                    // (dropped). This uses the real floor number.
                    if ((tCw.parse(l.item[idx][6]) > 0) && (tCw.parse(l.item[idx][11]) > 0))
                    {
                        weight = tCw.parse(l.item[idx][11]);
                    }
                    else if ((tCw.parse(l.item[idx][6]) == 0) && (tCw.parse(l.item[idx][11]) > 0))
                    {
                        weight = tCw.parse(l.item[idx][11]) + (5 * (gd.dangeonF - tCw.parse(l.item[idx][5])));
                        if (weight > 45)
                        {
                            drop = true;
                        }
                    }
                    if (!drop)
                    {
                        int[] cand = { tCw.parse(l.item[idx][0]), weight, 0 };
                        cands.addElement(cand);
                        num2--;
                    }
                }
            }
            // num2 restarts from 0 here because the collection loop ends there.
            while (num2 < target)
            {
                int idx = tCw.random(cands.size());
                int[] cand = (int[])cands.elementAt(idx);
                if (tCw.kakuritu(cand[1]))
                {
                    cand[2]++;
                    num2++;
                }
            }
            for (int j = 0; j < cands.size(); j++)
            {
                int[] cand = (int[])cands.elementAt(j);
                if (cand[2] > 0)
                {
                    int[] pair = { cand[0], cand[2] };
                    v.addElement(pair);
                }
            }
            return target;
        }

        private int setItemRandom(Vector v, int target)
        {
            return this.setItemRandom(v, target, 0);
        }

        /// <summary>
        /// Search finds always get 10 units.
        /// </summary>
        private int setSerchRandom(Vector v)
        {
            return this.setItemRandom(v, 10, 1);
        }

        private void drawDark()
        {
            if (this.dark < this.darkMax && this.dark < this.dark2)
            {
                this.dark++;
            }
            else if (this.dark > this.dark2)
            {
                this.dark--;
            }
            if (tempQVGA3_Canvas.gdStatic.lamp > 0)
            {
                if (tempQVGA3_Canvas.gdStatic.lamp > 50)
                {
                    this.dark2 = 0;
                }
                else
                {
                    this.dark2 = 5 - (tempQVGA3_Canvas.gdStatic.lamp / 10);
                }
            }
        }

        #endregion

        /// <summary>
        /// Keeps drawing random cells until one has a tile of 2 or more, a zero mapC entry and no
        /// registered item. There is no attempt limit, so at least one such cell must exist.
        /// </summary>
        public int[] makeMapPosC()
        {
            while (true)
            {
                int x = tCw.random(map.Length);
                int y = tCw.random(map[0].Length);

                // キャラ配置場所
                if (
                    (map[x][y] >= 2) &&
                    (mapC[x][y] == 0) &&
                    (Map.GetMapItem(x, y) == null))
                {
                    int[] point = { x, y };
                    return point;
                }
            }
        }

        /// <summary>
        /// Mode 1 accepts only plain floor (2), so search and poison cells are excluded. Mode 0
        /// accepts any code from 2 up. Both modes skip cells holding an item and retry without
        /// limit.
        /// </summary>
        public int[] makeMapPos(int mode)
        {
            while (true)
            {
                int x = tCw.random(this.map.Length);
                int y = tCw.random(this.map[0].Length);
                if (((mode == 1) && (this.map[x][y] == 2)) ||
                    ((mode == 0) && (this.map[x][y] >= 2)))
                {
                    if (Map.GetMapItem(x, y) == null)
                    {
                        int[] point = { x, y };
                        return point;
                    }
                }
            }
        }

        /// <summary>
        /// Default placement that accepts search and poison cells as well.
        /// </summary>
        public int[] makeMapPos()
        {
            return this.makeMapPos(0);
        }

        public static int calcAttackNumForKill(ShiroMapChara attacker, ShiroMapChara target, bool barOn, int bar_point)
        {
            // The bar flag is passed through, and the boss id is the one Start stored for this
            // floor.
            DamageData data = CalcBattleDamage(attacker, target, barOn, bar_point, bossStatic);

            // Returns -1 when damage is 0 or less, or heals the target, to show it cannot be killed.
            if ((int)data.damage <= 0 || data.mode == Chara.EfPointMode.RECOVER)
            {
                return -1;
            }

            // Rounds up, so a remainder takes one more hit; it is never under 1.
            int needAttack = (target.hp + (int)data.damage - 1) / (int)data.damage;
            // For example, hp 25 and damage 10 give (25 + 9)/10 = 3 hits. An hp of 0 gives 0 hits,
            // which becomes 1.
            if (needAttack == 0)
            {
                needAttack = 1;
            }

            return needAttack;
        }

        /// <summary>
        /// ダメージを算出する。
        /// </summary>
        public static DamageData CalcBattleDamage(ShiroMapChara attacker, ShiroMapChara target, bool battle_skip_on, int bar_point, int bossMonsterID)
        {
            // Routes by attacker type and skill: skill 1 is a physical hit, 10 and above is magic,
            // and other ids return a DamageData with 0 damage. battle_skip_on is inverted, so with
            // skipping on the timing bar is ignored. For the player, a heal's negative damage is
            // turned positive but keeps RECOVER mode, which is how calcAttackNumForKill tells
            // heals apart.
            ShiroMapChara mc = attacker;
            int power = 0;
            DamageData damageData = new DamageData();
            if (mc.type == ShiroMapChara.T_PLAYER)
            {
                if (mc.skillID == 1)
                {
                    damageData = calcDamagePlayerToEnemy(mc, target, !battle_skip_on, bar_point);
                    if (damageData.damage < 0f)
                    {
                        damageData.damage *= -1;
                    }
                    else
                    {
                        if (damageData.damage <= 0f)
                        {
                            // A zero result is replaced by a small random value from
                            // MyWork.randomStatic(2).
                            damageData.damage = MyWork.randomStatic(2);
                        }
                        power = 0;
                    }
                }
                else if (mc.skillID >= 10)
                {
                    damageData = calcDamagePlayerToEnemyByMagic(mc, target, !battle_skip_on, bar_point, bossMonsterID);
                    if (damageData.damage < 0f)
                    {
                        damageData.damage *= -1;
                    }
                    else
                    {
                        if (damageData.damage <= 0f)
                        {
                            damageData.damage = MyWork.randomStatic(2);
                        }
                        power = 0;
                    }
                }
            }
            else
            {
                // Enemy results come back unchanged, because both enemy formulas already replace
                // non-positive damage.
                if (mc.skillID == 1)
                {
                    damageData = calcDamageEnemyToPlayer(mc, target, !battle_skip_on, bar_point);
                    power = 0;
                }
                else if (mc.skillID >= 10)
                {
                    damageData = calcDamageEnemyToPlayerByMagic(mc, target, !battle_skip_on, bar_point);
                    power = 0;
                }
            }
            return damageData;
        }
        #region Damage Math Functions

        /// <summary>
        /// The timing bar scales the attack. A bar of 100 gives 500%, 90 to 99 give 200% plus 5 per
        /// point (95 gives 225), 80 to 89 give 100% plus 5 per point (85 gives 125), 0 gives 0%,
        /// and 1 to 79 give 100 - (80 - bar)/2 (50 gives 85). Integer division truncates at each
        /// step.
        /// </summary>
        public static DamageData calcDamagePlayerToEnemy(ShiroMapChara mc, ShiroMapChara target, bool barOn, int bar_point)
        {
            DamageData damageData = new DamageData();
            int barRate = 100;
            if (barOn)
            {
                if (bar_point == 100)
                {
                    barRate = 500;
                }
                else if (bar_point >= 90)
                {
                    barRate = 200 + ((bar_point - 90) * 5);
                }
                else if (bar_point >= 80)
                {
                    barRate = 100 + ((bar_point - 80) * 5);
                }
                else if (bar_point == 0)
                {
                    barRate = 0;
                }
                else
                {
                    barRate = 100 - ((100 - (bar_point + 20)) / 2);
                }
            }

            int elemRate = 100;
            // Column 24 of the sword is its element, and 0 means none. A match with enemy column
            // 19 doubles the damage, column 20 halves it, and column 22 turns it into a heal. The
            // columns are tested in that order.
            if ((mc.equipSword != null) && (VelneroNewDungeon.l.getItem(mc.equipSword, 24) > 0))
            {
                if (VelneroNewDungeon.l.getEnemy(target.e_id, 19) == VelneroNewDungeon.l.getItem(mc.equipSword, 24))
                {
                    elemRate = 200;
                    damageData.mode = Chara.EfPointMode.CRITICAL;
                }
                else if (VelneroNewDungeon.l.getEnemy(target.e_id, 20) == VelneroNewDungeon.l.getItem(mc.equipSword, 24))
                {
                    elemRate = 50;
                    damageData.mode = Chara.EfPointMode.RESIST;
                }
                else if (VelneroNewDungeon.l.getEnemy(target.e_id, 22) == VelneroNewDungeon.l.getItem(mc.equipSword, 24))
                {
                    elemRate = -100;
                    damageData.mode = Chara.EfPointMode.RECOVER;
                }
            }

            int damage = 0;
            if (elemRate >= 0)
            {
                // Power 40, bar 125%, element 200% and guard 30 give 50*2 - 30 = 70. A heal skips
                // the guard, so power 40 at 100% gives -40.
                damage = (((mc.getPower() * barRate) / 100) * elemRate) / 100 - target.getGard();
                if (damage < 0)
                {
                    damage = 0;
                }
            }
            else
            {
                damage = ((mc.getPower() * barRate) / 100) * elemRate / 100;
            }

            if (damage < 0)
            {
            }
            else if (damage <= 0)
            {
                // Zero is replaced by the small random value, while negative heal values pass
                // through unchanged.
                damage = MyWork.randomStatic(2);
            }
            damageData.damage = damage;
            // A heal that came out at 0 or above, for example when the bar is 0, is shown as
            // RESIST instead of RECOVER.
            if (damage < 0)
            {
                damageData.mode = Chara.EfPointMode.RECOVER;
            }
            else if (damageData.mode == Chara.EfPointMode.RECOVER)
            {
                damageData.mode = Chara.EfPointMode.RESIST;
            }
            return damageData;
        }

        /// <summary>
        /// Same bar and element rules as the physical formula, but the power is the skill's column
        /// 8 and the guard is getGardm. The bar rate is doubled for any target that isn't the
        /// floor's boss, so 85% becomes 170%.
        /// </summary>
        public static DamageData calcDamagePlayerToEnemyByMagic(ShiroMapChara mc, ShiroMapChara target, bool barOn, int bar_point, int bossMonsterID)
        {
            DamageData damageData = new DamageData();

            int barRate = 100;
            if (barOn)
            {
                if (bar_point == 100)
                {
                    barRate = 500;
                }
                else if (bar_point >= 90)
                {
                    barRate = 200 + ((bar_point - 90) * 5);
                }
                else if (bar_point >= 80)
                {
                    barRate = 100 + ((bar_point - 80) * 5);
                }
                else if (bar_point == 0)
                {
                    barRate = 0;
                }
                else
                {
                    barRate = 100 - ((100 - (bar_point + 20)) / 2);
                }
            }

            // ボス以外はダメージ倍率アップ
            if (target.e_id != bossMonsterID)
            {
                barRate = (int)(barRate * 2f);
            }

            int elemRate = 100;
            if ((mc.equipSword != null) && (VelneroNewDungeon.l.getItem(mc.equipSword, 24) > 0))
            {
                if (VelneroNewDungeon.l.getEnemy(target.e_id, 19) == VelneroNewDungeon.l.getItem(mc.equipSword, 24))
                {
                    elemRate = 200;
                    damageData.mode = Chara.EfPointMode.CRITICAL;
                }
                else if (VelneroNewDungeon.l.getEnemy(target.e_id, 20) == VelneroNewDungeon.l.getItem(mc.equipSword, 24))
                {
                    elemRate = 50;
                    damageData.mode = Chara.EfPointMode.RESIST;
                }
                else if (VelneroNewDungeon.l.getEnemy(target.e_id, 22) == VelneroNewDungeon.l.getItem(mc.equipSword, 24))
                {
                    elemRate = -100;
                    damageData.mode = Chara.EfPointMode.RECOVER;
                }
            }
            int damage = 0;
            if (elemRate >= 0)
            {
                damage = (((VelneroNewDungeon.l.getSkill(mc.skillID, 8) * barRate) / 100) * elemRate) / 100 - target.getGardm();
                if (damage < 0)
                {
                    damage = 0;
                }
            }
            else
            {
                damage = ((VelneroNewDungeon.l.getSkill(mc.skillID, 8) * barRate) / 100) * elemRate / 100;
            }
            if (damage < 0)
            {
            }
            else if (damage <= 0)
            {
                damage = MyWork.randomStatic(2);
            }
            damageData.damage = damage;
            if (damage < 0)
            {
                damageData.mode = Chara.EfPointMode.RECOVER;
            }
            else if (damageData.mode == Chara.EfPointMode.RECOVER)
            {
                damageData.mode = Chara.EfPointMode.RESIST;
            }
            return damageData;
        }

        /// <summary>
        /// モンスターからプレイヤーへのダメージ算出
        /// </summary>
        public static DamageData calcDamageEnemyToPlayer(ShiroMapChara mc, ShiroMapChara target, bool barOn, int bar_point)
        {
            // The bar scales the player's guard instead of the enemy's attack, and it counts only
            // when the target is the player. A shield whose column 22 matches the enemy's column
            // 21 halves the attack. For example, power 60 halved to 30, guard 20 at a bar of 125%
            // (25) gives 5. Any result of 0 or below becomes the small random value.
            DamageData damageData = new DamageData();

            int barRate = 100;
            if (barOn)
            {
                if (bar_point == 100)
                {
                    barRate = 500;
                }
                else if (bar_point >= 90)
                {
                    barRate = 200 + ((bar_point - 90) * 5);
                }
                else if (bar_point >= 80)
                {
                    barRate = 100 + ((bar_point - 80) * 5);
                }
                else if (bar_point == 0)
                {
                    barRate = 0;
                }
                else
                {
                    barRate = 100 - ((100 - (bar_point + 20)) / 2);
                }
            }
            if (target.type != ShiroMapChara.T_PLAYER)
            {
                barRate = 0;
            }

            int elemRate = 100;
            if (((target.equipShield != null) && (VelneroNewDungeon.l.getItem(target.equipShield, 22) > 0))
                && (VelneroNewDungeon.l.getEnemy(mc.e_id, 21) == VelneroNewDungeon.l.getItem(target.equipShield, 22)))
            {
                elemRate = 50;
                damageData.mode = Chara.EfPointMode.RESIST;
            }

            // At a bar of 100, the guard counts five times, which is what pushes many hits down to
            // the random minimum.
            int damage = ((mc.getPower() * elemRate) / 100) - (((target.getGard() * barRate) / 100));
            if (damage <= 0)
            {
                damage = MyWork.randomStatic(2);
            }
            damageData.damage = damage;
            if (damage < 0)
            {
                damageData.mode = Chara.EfPointMode.RECOVER;
            }
            else if (damageData.mode == Chara.EfPointMode.RECOVER)
            {
                damageData.mode = Chara.EfPointMode.RESIST;
            }
            return damageData;
        }

        public static DamageData calcDamageEnemyToPlayerByMagic(ShiroMapChara mc, ShiroMapChara target, bool barOn, int bar_point)
        {
            // Same guard, bar and shield rules as the physical enemy hit, but with getGardm, and
            // the spell's power is raised to the enemy's own power if it is lower.
            DamageData damageData = new DamageData();

            int barRate = 100;
            if (barOn)
            {
                if (bar_point == 100)
                {
                    barRate = 500;
                }
                else if (bar_point >= 90)
                {
                    barRate = 200 + ((bar_point - 90) * 5);
                }
                else if (bar_point >= 80)
                {
                    barRate = 100 + ((bar_point - 80) * 5);
                }
                else if (bar_point == 0)
                {
                    barRate = 0;
                }
                else
                {
                    barRate = 100 - ((100 - (bar_point + 20)) / 2);
                }
            }
            if (target.type != ShiroMapChara.T_PLAYER)
            {
                barRate = 0;
            }
            int elemRate = 100;
            if (((target.equipShield != null) && (VelneroNewDungeon.l.getItem(target.equipShield, 22) > 0))
                && (VelneroNewDungeon.l.getEnemy(mc.e_id, 21) == VelneroNewDungeon.l.getItem(target.equipShield, 22)))
            {
                elemRate = 50;
                damageData.mode = Chara.EfPointMode.RESIST;
            }

            // 魔法の威力が攻撃力を下回る場合は攻撃力を使う
            int magicPowerPvE = VelneroNewDungeon.l.getSkill(mc.skillID, 8);
            if (magicPowerPvE < mc.power)
            {
                magicPowerPvE = mc.power;
            }

            int damage = ((magicPowerPvE * elemRate) / 100) - (((target.getGardm() * barRate) / 100));
            if (damage <= 0)
            {
                damage = MyWork.randomStatic(2);
            }
            damageData.damage = damage;
            if (damage < 0)
            {
                damageData.mode = Chara.EfPointMode.RECOVER;
            }
            else if (damageData.mode == Chara.EfPointMode.RECOVER)
            {
                damageData.mode = Chara.EfPointMode.RESIST;
            }
            return damageData;
        }

        #endregion Damage Math Functions

        #region After Action

        /// <summary>
        /// アイテムを入手した直後ならば報酬とかを表示。
        /// </summary>
        public static void CheckWhenGetItem()
        {
            // Called after any successful pickup. Both checks run, and each one returns null when
            // there is nothing new to report.
            checkFirstItem();
            checkSupplyComp();
        }

        private static void checkFirstItem()
        {
            // For each newly recorded item, three messages are shown and the score from item
            // column 7 is added to gd.
            Item[] a = gd.checkFirstItem();
            if (a != null)
            {
                for (int i = 0; i < a.Length; i++)
                {
                    int score = l.getItem(a[i], 7);
                    Map.AddMesWindow(Localize.GetLocalize("初めて") + l.getItemS(a[i], 1) + Localize.GetLocalize("を入手！"));
                    Map.AddMesWindow(Localize.GetLocalize("図鑑に記述した！"));
                    Map.AddMesWindow(Localize.GetLocalize("スコア+") + score);
                    gd.addScore(score);
                }
            }
        }

        private static void checkSupplyComp()
        {
            // Each finished supply item gets one message, and the same text is shown through
            // Supply.Show.
            Item[] a = gd.checkSupplyComp();
            if (a != null)
            {
                for (int i = 0; i < a.Length; i++)
                {
                    int itemid = l.getItem(a[i], 7);
                    string st = l.getItemS(a[i], 1) + Localize.GetLocalize("が調達完了！");
                    Map.AddMesWindow(st);
                    Supply.Show(st);
                }
            }
        }

        #endregion After Action

        #region Battle Action

        /// <summary>
        /// Consumes gd.useItem once. The field is cleared before the effect, so a second call does
        /// nothing. group2 chooses the effect: 0 restores HP and 1 restores SP on the scene object
        /// named "PlayerChara", 3 sets the lamp, 4 sets the poison values, 5 boosts action speed,
        /// and 6 raises stats.
        /// </summary>
        public static void useItem()
        {
            if (gd.useItem != null)
            {
                Item item = gd.useItem;
                gd.useItem = null;

                string s = l.getItemS(item, 1);
                Map.AddMesWindow(gd.p.name + Localize.GetLocalize("は") + s + Localize.GetLocalize("を使った！"));
                if (item.group2 == 0)
                {
                    int amount = item.getP();
                    Map.AddMesWindow(Localize.GetLocalize("HPが") + amount + Localize.GetLocalize("回復した！"));
                    Chara chr = GameObject.Find("PlayerChara").GetComponent<Chara>();
                    chr.Recover(amount);
                    // SE
                    Map.SE(Map.PATH_SHIRO_SOUND_SE + "recover");
                }
                else if (item.group2 == 1)
                {
                    int amount = item.getP();
                    Map.AddMesWindow(Localize.GetLocalize("SPが") + amount + Localize.GetLocalize("回復した！"));
                    Chara chr = GameObject.Find("PlayerChara").GetComponent<Chara>();
                    chr.RecoverSP(amount);
                }
                else if (item.group2 == 2)
                {
                }
                else if (item.group2 == 3)
                {
                    Map.AddMesWindow(l.getItemS(item, 1) + Localize.GetLocalize("が辺りを明るく照らす！"));
                    gd.lamp = item.getP();
                }
                else if (item.group2 == 4)
                {
                    Map.AddMesWindow(Localize.GetLocalize("痛い床が少し怖くなくなった！"));
                    gd.poison = item.getP();
                    gd.poisonP = l.getItem(item, 20);
                }
                else if (item.group2 == 5)
                {
                    Map.AddMesWindow(Localize.GetLocalize("アクションゲージの速度が上がった！"));
                    // The duration is getP times 40, and the speed value comes from item column
                    // 20.
                    gd.p.m_acSpeedTime = item.getP() * 40;
                    gd.p.m_acSpeed = l.getItem(item, 20);
                }
                else if (item.group2 == 6)
                {
                    // Item columns 19 to 24 hold the six stat raises in this order. Each one goes
                    // through getP, and only positive results are applied, with the index telling
                    // upPara which stat to raise.
                    string[] paraNames = { "HP", "SP", "力", "守", "魔", "探" };
                    for (int i = 0; i < 6; i++)
                    {
                        int amount = l.getItem(item, 19 + i);
                        amount = item.getP(amount);
                        if (amount > 0)
                        {
                            Map.AddMesWindow(Localize.GetLocalize(paraNames[i]) + Localize.GetLocalize("が") + amount + Localize.GetLocalize("上がった！"));
                            gd.p.upPara(amount, i);
                        }
                    }
                }
            }
        }

        #endregion Battle Action

        #region Skill

        public static void ChangeActiveSkill(SkillPlate skillPlate)
        {
            // Nothing is updated while the player has no skill.
            if (gd.p.skill == null)
            {
                return;
            }

            int sp = getSkillSp(gd.p);
            SkillPlate.SkillType skillType = GetSkillType(gd.p.skillID);
            skillPlate.Set(skillType, sp);
        }

        public static SkillPlate.SkillType GetSkillType(int skillID)
        {
            // The type comes from the player's current skill id: 2 maps to 1, ids from 10 take
            // skill column 7 plus 2, and everything else maps to 0. Any value past the last
            // SkillType member falls back to 0.
            int type = 0;
            if (gd.p.skillID == 2)
            {
                type = 1;
            }
            else if (gd.p.skillID >= 10)
            {
                type = l.getSkill(gd.p.skillID, 7) + 2;
            }
            if (type >= System.Enum.GetNames(typeof(SkillPlate.SkillType)).Length)
            {
                type = 0;
            }
            SkillPlate.SkillType skillType = (SkillPlate.SkillType)type;
            return skillType;
        }

        /// <summary>
        /// スキルの消費SPを取得
        /// </summary>
        public static int getSkillSp(ShiroMapChara mc)
        {
            // Magic costs its skill column 4. Skill 2 costs the player's glove column 22,
            // whichever character is passed. Every other skill costs 0, so isUseSkillSp passes for
            // them.
            int sp = 0;
            int skillID = mc.skillID;
            if (skillID >= 10)
            {
                // 魔法
                sp = l.getSkill(skillID, 4);
            }
            else if (skillID == 2)
            {
                sp = l.getItem(gd.p.equipGrove, 22);
            }
            return sp;
        }

        public static bool isUseSkillSp(ShiroMapChara mc)
        {
            // The character can act when its current SP covers the cost, with equality allowed.
            if (mc.sp >= getSkillSp(mc))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 探索
        /// </summary>
        public static bool Search(ShiroMapChara mc, SerchPoint sp, int x, int y)
        {
            // Runs only when both SP and the action gauge allow it, and returns false without
            // acting otherwise. Each found item is announced. Items that fit in the bag play the
            // pickup sound, the happy face is shown once, and CheckWhenGetItem runs once after the
            // loop.
            if (isUseSkillSp(mc) && mc.isUseAG())
            {
                Map.AddMesWindow(mc.name + Localize.GetLocalize("は探索した！"));
                mc.actionMagic();
                Item[] items = null;
                mc.mapX = x;
                mc.mapY = y;
                sp.mapX = x;
                sp.mapY = y;
                items = sp.serch(mc);
                if (items != null)
                {
                    bool hasGetItem = false;
                    bool isFace = false;
                    for (int i = 0; i < items.Length; i++)
                    {
                        Map.AddMesWindow(l.getItemS(items[i], 1) + "Lv" + items[i].lv + Localize.GetLocalize("を入手！"));
                        if (gd.addItem(items[i]))
                        {
                            if (!isFace)
                            {
                                Map.SetFaceThenReturn(PlayerPara.Face.HAPPY);
                                isFace = true;
                            }
                            // SE
                            Map.SE(Map.PATH_SHIRO_SOUND_SE + "get");
                            hasGetItem = true;
                        }
                        else
                        {
                            Map.AddMesWindow(Localize.GetLocalize("しかし鞄がいっぱいだ！"));
                        }
                    }
                    if (hasGetItem)
                    {
                        CheckWhenGetItem();
                    }
                }
                else
                {
                    Map.AddMesWindow(Localize.GetLocalize("何も見つけられなかった！"));
                }
                // Turning the spot back into plain floor stops the same cell from being searched
                // again. Gauge and SP are spent whether or not anything was found.
                Map.map[x][y] = 2;
                mc.useAG();
                mc.useSp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 窃盗
        /// </summary>
        public static void Steal(ShiroMapChara mc, Chara enemyChara)
        {
            // Does nothing when SP or the gauge is short. The chance is enemy column 16 plus glove
            // column 23. The item is enemy column 14, and its level comes from gd.getItemLvF for
            // this floor. Gauge and SP are spent whatever the outcome.
            if (isUseSkillSp(mc) && mc.isUseAG())
            {
                ShiroMapChara targetMc = enemyChara.cd.shiroMapChara.mc;

                int enemyID = targetMc.e_id;
                int itemIDOfEnemy = l.getEnemy(enemyID, 14);

                Map.AddMesWindow(mc.name + Localize.GetLocalize("は盗む！"));

                bool isSteal = false;
                // Setting e_steel to 1 after a successful steal makes later attempts on that enemy
                // report that it holds nothing.
                if (targetMc.e_steel == 1 || itemIDOfEnemy == 0)
                {
                    Map.AddMesWindow(Localize.GetLocalize("しかし") + targetMc.name + Localize.GetLocalize("は"));
                    Map.AddMesWindow(Localize.GetLocalize("何も持ってない！"));
                }
                else if (MyWork.kakurituStatic(l.getEnemy(enemyID, 16) + l.getItem(mc.equipGrove, 23)))
                {
                    Item item = new Item(gd, itemIDOfEnemy, gd.getItemLvF(gd.dangeonF, 5));
                    Map.AddMesWindow(l.getItemS(item, 1) + "Lv" + item.lv + Localize.GetLocalize("を盗んだ！"));
                    // With a full bag, the stolen item is lost, but the enemy is not marked, so it
                    // can be stolen from again.
                    if (!gd.addItem(item))
                    {
                        Map.AddMesWindow(Localize.GetLocalize("しかし鞄がいっぱいだ！"));
                    }
                    else
                    {
                        targetMc.e_steel = 1;
                        Map.SetFaceThenReturn(PlayerPara.Face.HAPPY);
                        CheckWhenGetItem();
                        isSteal = true;
                    }
                }
                else
                {
                    Map.AddMesWindow(Localize.GetLocalize("しかし失敗した！"));
                }
                enemyChara.EfStolen(isSteal);
                mc.useAG();
                mc.useSp();
            }
        }

        /// <summary>
        /// 攻撃可能範囲を算出
        /// </summary>
        public static int[][] makeActionMap(ShiroMapChara mc)
        {
            // The player's physical range pattern comes from sword column 20, while enemies always
            // use pattern 0 (the front cell). Magic uses skill column 5. Any other skill returns
            // null.
            int skillID = 0;

            if (mc.skillID == 1)
            {
                if (mc.type == ShiroMapChara.T_PLAYER)
                {
                    skillID = l.getItem(mc.equipSword, 20);
                }
                else
                {
                    skillID = 0;
                }

                return makeAttackMap(mc, skillID);
            }
            else if (mc.skillID >= 10)
            {
                skillID = l.getSkill(mc.skillID, 5);
                return makeMagicMap(mc, skillID);
            }

            return null;
        }

        /// <summary>
        /// Bounds test against the static floor size from CreateMap.
        /// </summary>
        private static bool isMapSize(int[] x)
        {
            if (x[0] >= 0 && x[0] < mapW && x[1] >= 0 && x[1] < mapH)
            {
                return true;
            }
            return false;
        }

        private static bool isMapSize(int x, int y)
        {
            int[] cell = { x, y };
            return isMapSize(cell);
        }

        /// <summary>
        /// Patterns: 0 is the cell ahead. 1 is that cell plus its two sideways neighbours, so
        /// facing 0 from (5,5) gives (5,6), (4,6) and (6,6). 2 is the four orthogonal cells. 3 and
        /// 4 are the 3x3 and 5x5 squares without the centre, keeping only cells of 2 or more in
        /// mapStatic. Patterns 0 to 2 ignore tile codes. An empty result is null.
        /// </summary>
        private static int[][] makeAttackMap(ShiroMapChara mc, int id)
        {
            int num4, num5;
            int[][] arrays = null;
            Vector v = new Vector();
            if (id == 0)
            {
                int[] numArray3 = { mc.mapX + mukiX[mc.muki], mc.mapY + mukiY[mc.muki] };
                if (isMapSize(numArray3))
                {
                    v.addElement(numArray3);
                }
            }
            else if (id == 1)
            {
                int[] front = { mc.mapX + mukiX[mc.muki], mc.mapY + mukiY[mc.muki] };
                if (isMapSize(front))
                {
                    v.addElement(front);
                }
                if ((mc.muki == 0) || (mc.muki == 2))
                {
                    int[] numArray8 = { front[0] - 1, front[1] };
                    if (isMapSize(numArray8))
                    {
                        v.addElement(numArray8);
                    }
                    int[] numArray9 = { front[0] + 1, front[1] };
                    if (isMapSize(numArray9))
                    {
                        v.addElement(numArray9);
                    }
                }
                else
                {
                    int[] numArray10 = { front[0], front[1] - 1 };
                    if (isMapSize(numArray10))
                    {
                        v.addElement(numArray10);
                    }
                    int[] numArray11 = { front[0], front[1] + 1 };
                    if (isMapSize(numArray11))
                    {
                        v.addElement(numArray11);
                    }
                }
            }
            else if (id == 2)
            {
                for (int i = 0; i < 4; i++)
                {
                    int[] numArray5 = { mc.mapX + mukiX[i], mc.mapY + mukiY[i] };
                    if (isMapSize(numArray5))
                    {
                        v.addElement(numArray5);
                    }
                }
            }
            else if (id == 3)
            {
                for (int j = 0; j < 3; j++)
                {
                    for (int num3 = 0; num3 < 3; num3++)
                    {
                        int[] numArray6 = { ((mc.mapX - 1) + num3), (mc.mapY - 1) + j };
                        if (((numArray6[0] != mc.mapX) || (numArray6[1] != mc.mapY)) && (isMapSize(numArray6) && (mapStatic[numArray6[0]][numArray6[1]] >= 2)))
                        {
                            v.addElement(numArray6);
                        }
                    }
                }
            }
            else if (id == 4)
            {
                for (int k = 0; k < 5; k++)
                {
                    for (num5 = 0; num5 < 5; num5++)
                    {
                        int[] numArray7 = { ((mc.mapX - 2) + num5), (mc.mapY - 2) + k };
                        if (((numArray7[0] != mc.mapX) || (numArray7[1] != mc.mapY)) && (isMapSize(numArray7) && (mapStatic[numArray7[0]][numArray7[1]] >= 2)))
                        {
                            v.addElement(numArray7);
                        }
                    }
                }
            }

            if (v.size() > 0)
            {
                arrays = Etc.newInt(v.size(), 2);
                for (num4 = 0; num4 < v.size(); num4++)
                {
                    arrays[num4] = (int[])v.elementAt(num4);
                }
            }
            return arrays;
        }

        /// <summary>
        /// Patterns: 3 returns null and is handled as whole-map through IsAllArea. 4 is the
        /// caster's own cell. 1 and 2 are diamonds of radius 3 and 5 that skip the centre and cells
        /// below 2, with at most 24 and 60 cells. 0 is a beam of up to 5 cells ahead that stops at
        /// the edge or the first cell below 2. Patterns 1, 2 and 0 return an empty array rather
        /// than null when nothing qualifies.
        /// </summary>
        private static int[][] makeMagicMap(ShiroMapChara mc, int id)
        {
            int k, step;
            int[][] arrays = null;
            if (id == 3)
            {
                return null;
            }
            else if (id == 4)
            {
                arrays = Etc.newInt(1, 2);
                arrays[0][0] = mc.mapX;
                arrays[0][1] = mc.mapY;
            }

            if ((id == 1) || (id == 2))
            {
                Vector v = new Vector();
                int radius = 3;
                if (id == 2)
                {
                    radius = 5;
                }

                for (int i = 0; i < ((radius * 2) + 1); i++)
                {
                    for (int j = 0; j < ((radius * 2) + 1); j++)
                    {
                        // This is the Manhattan distance from the centre of the (2r + 1)-wide
                        // square, so the kept cells form a diamond.
                        int dist = Mathf.Abs(radius - i) + Mathf.Abs(radius - j);
                        if (dist <= radius)
                        {
                            int[] cell = { (i + mc.mapX) - radius, (j + mc.mapY) - radius };
                            if (cell[0] >= 0 && cell[0] < mapW && cell[1] >= 0 && cell[1] < mapH)
                            {
                                if ((cell[0] != mc.mapX) || (cell[1] != mc.mapY))
                                {
                                    if (mapStatic[cell[0]][cell[1]] >= 2)
                                    {
                                        v.addElement(cell);
                                    }
                                }
                            }
                        }
                    }
                }

                arrays = Etc.newInt(v.size(), 2);
                for (k = 0; k < v.size(); k++)
                {
                    arrays[k] = (int[])v.elementAt(k);
                }
            }

            if (id == 0)
            {
                Vector v = new Vector();
                step = 1;
                while (true)
                {
                    if (step >= 6)
                    {
                        break;
                    }
                    int[] cell = { mc.mapX + (mukiX[mc.muki] * step), mc.mapY + (mukiY[mc.muki] * step) };
                    if (cell[0] >= 0 && cell[0] < mapW && cell[1] >= 0 && cell[1] < mapH)
                    {
                        if (mapStatic[cell[0]][cell[1]] < 2)
                        {
                            break;
                        }
                        v.addElement(cell);
                    }
                    else
                    {
                        break;
                    }
                    step++;
                }
                arrays = Etc.newInt(v.size(), 2);
                for (int i = 0; i < v.size(); i++)
                {
                    arrays[i] = (int[])v.elementAt(i);
                }
            }

            return arrays;
        }

        /// <summary>
        /// マップ上全て
        /// </summary>
        public static int[][] MakeMagicMapOfAll()
        {
            // Collects every cell the Map reports as live, reading Map.map rather than mapStatic.
            List<int[]> cells = new List<int[]>();
            for (int x = 0; x < Map.map.Length; x++)
            {
                for (int y = 0; y < Map.map[0].Length; y++)
                {
                    if (Map.IsMapAlive(x, y))
                    {
                        cells.Add(new int[] { x, y });
                    }
                }
            }
            return cells.ToArray();
        }

        /// <summary>
        /// Only magic can cover the whole map, namely when skill column 5 is 3, the pattern for
        /// which makeMagicMap returns null.
        /// </summary>
        public static bool IsAllArea(int skillID)
        {
            if (skillID < 10)
            {
                return false;
            }

            int areaKind = l.getSkill(skillID, 5);

            return (areaKind == 3);
        }

        /// <summary>
        /// buttle_targetMap から target を作成
        /// </summary>
        public static CharaData[] makeTarget(ShiroMapChara mc, int[][] buttle_targetMap)
        {
            // For each cell of the range, adds the first opposing character standing on it:
            // enemies for the player and the player for enemies. A null range means the whole map
            // for the player, who then gets every non-player, and no target at all for an enemy.
            // Returns null rather than an empty array when nothing is found.
            int i, j;
            int[][] targetMap = buttle_targetMap;
            List<CharaData> data = new List<CharaData>();

            if (targetMap != null)
            {
                for (i = 0; i < targetMap.Length; i++)
                {
                    for (j = 0; j < Map.l_chara.Count; j++)
                    {
                        if (Map.l_chara[j] == null)
                        {
                            continue;
                        }
                        ShiroMapChara mapChara = Map.l_chara[j].shiroMapChara.mc;
                        if (mapChara != null)
                        {
                            if (mc.type == ShiroMapChara.T_PLAYER)
                            {
                                if (mapChara.type == ShiroMapChara.T_PLAYER)
                                {
                                    continue;
                                }
                                if (mapChara.mapX == targetMap[i][0] && mapChara.mapY == targetMap[i][1])
                                {
                                    data.Add(Map.l_chara[j]);
                                    break;
                                }
                            }
                            else
                            {
                                if (mapChara.type != ShiroMapChara.T_PLAYER)
                                {
                                    continue;
                                }
                                if (mapChara.mapX == targetMap[i][0] && mapChara.mapY == targetMap[i][1])
                                {
                                    data.Add(Map.l_chara[j]);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            else
            {
                if (mc.type == ShiroMapChara.T_PLAYER)
                {
                    for (j = 0; j < Map.l_chara.Count; j++)
                    {
                        if (Map.l_chara[j] != null && Map.l_chara[j].shiroMapChara.mc.type != ShiroMapChara.T_PLAYER)
                        {
                            data.Add(Map.l_chara[j]);
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            if (data.Count > 0)
            {
                return data.ToArray();
            }
            return null;
        }

        /// <summary>
        /// チョイ適当に精度はあまりよくないです
        /// </summary>
        public static CharaData[] MakeTargetsAndAddOldList(CharaData[] oldList, CharaData attacker, int range)
        {
            // The targets around attacker are merged into oldList without duplicates.
            CharaData[] t = MakeTarget(attacker, range);
            return AddNewTarget(oldList, t);
        }

        /// <summary>
        /// チョイ適当に精度はあまりよくないです
        /// </summary>
        public static CharaData[] MakeTarget(CharaData attacker, int range)
        {
            // Selects opposing characters with a live chara within a circle. With range 2, dx² +
            // dy² may be up to 4, so (2,0) is in and (2,1) is out. Returns null when none qualify.
            List<CharaData> data = new List<CharaData>();
            int range2 = range * range;
            foreach (CharaData c in Map.l_chara)
            {
                if (c == null || c.shiroMapChara.mc.type == attacker.shiroMapChara.mc.type)
                {
                    continue;
                }
                if (c.chara == null)
                {
                    continue;
                }
                int x = c.shiroMapChara.mc.mapX - attacker.shiroMapChara.mc.mapX;
                int y = c.shiroMapChara.mc.mapY - attacker.shiroMapChara.mc.mapY;
                if (x * x + y * y > range2)
                {
                    continue;
                }
                data.Add(c);
            }
            if (data.Count == 0)
            {
                return null;
            }
            return data.ToArray();
        }

        /// <summary>
        /// target に newTarget をマージ
        /// </summary>
        public static CharaData[] AddNewTarget(CharaData[] targets, CharaData[] newTargets)
        {
            // Duplicates are judged by List.Contains, and the original order is kept with new
            // entries appended. targets must be non-null whenever newTargets is, because the List
            // constructor throws on null.
            if (newTargets == null)
            {
                return targets;
            }

            List<CharaData> list = new List<CharaData>(targets);
            foreach (CharaData d in newTargets)
            {
                if (list.Contains(d))
                {
                    continue;
                }
                list.Add(d);
            }
            return list.ToArray();
        }
        #endregion Skill

        /// <summary>
        /// Uses the boss id stored by Start.
        /// </summary>
        public static bool IsBattleSkip(ShiroMapChara player, ShiroMapChara baseEnemy, bool magic)
        {
            return IsBattleSkip(player, baseEnemy, magic, bossStatic);
        }

        /// <summary>
        /// With barOn false, the bar point is ignored and the bar rate stays at 100%. The fight is
        /// skipped when one no-bar hit does at least three times the enemy's maximum HP, using
        /// integer division, so damage 89 against hpMax 30 gives 2 and does not skip. hpMax must
        /// not be 0.
        /// </summary>
        public static bool IsBattleSkip(ShiroMapChara player, ShiroMapChara baseEnemy, bool magic, int bossid)
        {
            DamageData data;
            if (!magic)
            {
                data = VelneroNewDungeon.calcDamagePlayerToEnemy(
                    player, baseEnemy,
                    false, Map.BATTLENOBAR_POINT
                );
            }
            else
            {
                data = VelneroNewDungeon.calcDamagePlayerToEnemyByMagic(
                    player, baseEnemy,
                    false, Map.BATTLENOBAR_POINT, bossid
                );
            }
            int o = (int)data.damage / baseEnemy.hpMax;
            if (o >= 3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The guard phase is skipped when the enemy's no-bar hit is 2 or less, or at most 3% of
        /// the player's maximum HP. For hpMax 200, that is damage up to 6.
        /// </summary>
        public static bool IsBattleSkipGuard(ShiroMapChara player, ShiroMapChara attackEnemy)
        {
            DamageData data;
            if (attackEnemy.skillID == 1)
            {
                data = VelneroNewDungeon.calcDamageEnemyToPlayer(
                    attackEnemy, player,
                    false, Map.BATTLENOBAR_POINT
                );
            }
            else
            {
                data = VelneroNewDungeon.calcDamageEnemyToPlayerByMagic(
                    attackEnemy, player,
                    false, Map.BATTLENOBAR_POINT
                );
            }

            if (data.damage <= 2 || data.damage <= player.hpMax * 0.03f)
            {
                return true;
            }
            return false;
        }
    }
}
