/*
 * Runs one grid-based dungeon floor. Static per-cell arrays hold the tile grid, characters, items
 * and search points. 3D tile objects are built only once their cells come into the camera's view,
 * and enemies that are not shown wander in the background. Battles start from a target-area or
 * nearby-target check: the map freezes, a chance roll picks a battle bar or a direct exchange, and
 * play resumes through delegates that Update runs each frame, the same way menus do. CreateMap,
 * preceded by BeforeCreateMap, has to run before Init, because placing the player writes into the
 * tables CreateMap allocates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using NewDungeon.Navi;
using NewDungeon.UI;
using NewDungeon.Battle;
using NewDungeon.BattleBar;
using NewDungeon.BattleBar.CharaState;
using NewDungeon.MapObject;
using UnityEngine.PostProcessing;
using System;
using MyPost.Wipe;
using Random = UnityEngine.Random;

namespace NewDungeon
{
    /// <summary>
    /// One instance drives the floor. Init copies its inspector references into static fields, so
    /// the many static methods here work only after Init has run on this floor.
    /// </summary>
    public class Map : MonoBehaviour
    {
        /// <summary>
        /// GetMapType never returns Hole. Hole appears only when MakeTip swaps a Block for it at
        /// random, and the grid value stays unchanged.
        /// </summary>
        public enum MapType
        {
            Block,
            Ground,
            Search,
            Poison,
            Hole,
        }
        /// <summary>
        /// Each value is used as an index into menuTypeString by GetMenuTypeName, so the order here
        /// must match that array's six entries.
        /// </summary>
        public enum MenuType
        {
            NONE,
            ITEM,
            STATUS,
            BOOK,
            SUPPLY,
            ESCAPE,
        }
        /// <summary>
        /// TARGET shows the attack area and waits for a key before fighting. NEAR goes straight
        /// into the battle with targets already found.
        /// </summary>
        public enum BattleMode
        {
            NONE,
            TARGET, 
            NEAR,   
        }
        /// <summary>
        /// EndSub casts these to int and passes them to Dangeon.AfterEnd, so the numbers themselves
        /// are what the receiver sees.
        /// </summary>
        public enum NextScene
        {
            HOME = 6,
            DUNGEON = 7,
            STORY = 8,
        }
        /// <summary>
        /// Default chance handed to MyWork.kakurituStatic when deciding whether a battle uses the
        /// bar. At exactly 100, IsBarByBattle returns true before any other check.
        /// </summary>
        public static int BATTLEBAR_PER = 20;
        /// <summary>
        /// Chance passed to MyWork.kakurituStatic in NoBarBattle for an enemy's direct attack to be
        /// answered by a PetitCounter.
        /// </summary>
        public static int BATTLE_PETITCOUNTER_PER = 20;
        /// <summary>
        /// Passed as the last argument of calcAttackNumForKill in both branches of IsBarByBattle.
        /// </summary>
        public static int BATTLENOBAR_POINT = 70;
        
        /// <summary>
        /// Resource path prefixes that get a file name appended before being handed to the MyWork
        /// loaders.
        /// </summary>
        public static string PATH_RES = "3DDungeon/";
        public static string PATH_MAP = PATH_RES + "Map/";
        public static string PATH_BATTLE = PATH_RES + "Battle/";
        public static string PATH_EF = PATH_RES + "Ef/";
        public static string PATH_UI = PATH_RES + "UI/";
        public static string PATH_SOUND = PATH_RES + "Sound/";

        public static string PATH_SOUND_SE = PATH_SOUND + "Se/";
        public static string PATH_SOUND_BGM = PATH_SOUND + "Bgm/";
        
        /// <summary>
        /// Second resource root. The map images, sound effects and BGM used by this class are built
        /// on it.
        /// </summary>
        public static string PATH_SHIRO = "ShiroMini/res_fix/";
        public static string PATH_MAPDOT = PATH_SHIRO + "img/dangeon/";
        
        public static string PATH_SHIRO_SOUND = PATH_SHIRO + "sound/";
        public static string PATH_SHIRO_SOUND_SE = PATH_SHIRO_SOUND + "se/";
        public static string PATH_SHIRO_SOUND_BGM = PATH_SHIRO_SOUND + "bgm/";

        public GameObject charaSample;
        /// <summary>
        /// Selects the tile folder in GetTipPath, the Poison tile variant in MakeTipOb, and the
        /// image in LoadMapTile. CreateMap overwrites it.
        /// </summary>
        private int mapID = 1;
        /// <summary>
        /// Replaced by the grid's width and height in CreateMap. AutoMakeMap clamps its scan to
        /// these.
        /// </summary>
        private int mapW = 100;
        private int mapH = 100;
        private int baseScreenW;
        private int baseScreenH;
        public Material mainMaterial;
        public GameObject Layer_map;
        public Transform Layer_battle;
        /// <summary>
        /// Static copies like this one are filled in Init so that static methods called from other
        /// classes can reach the scene objects.
        /// </summary>
        static private Transform Layer_battle_static;
        public Transform Layer_InfoBar; 
        static private Transform Layer_InfoBar_static;
        public Transform cameraBall;
        public Transform player;
        static private Chara playerStatic;
        public NaviMap navi;
        static private NaviMap naviStatic;
        public PlayerPara playerPara;
        static private PlayerPara playerParaStatic;
        public MesWindow mesWindow;
        static private MesWindow mesWindowStatic;
        public SkillPlate skillPlate;
        static private SkillPlate skillPlateStatic;
        public Image originalScreen;
        public NowLoading nowloading;
        public HoleUIImage wipeHole;
        public CanvasScaler canvasScaler;
        public MyUIImageNum floorNum;
        static public MyUIImageNum floorNumStatic;
        public UI.Menu.Ctr menu;
        static private UI.Menu.Ctr menuStatic;
        public MyUIImageNum score;
        static private MyUIImageNum scoreStatic;
        public Transform Layer_BattleEf;
        static private Transform Layer_BattleEf_static;
        public QualitySettings qualitySettings;
        public GameObject subButtons;
        static private GameObject subButtonsStatic;
        /// <summary>
        /// Every character on the floor, player and enemies. CreateMap clears it, so FirstMakeEnemy
        /// calls must come after CreateMap.
        /// </summary>
        public static List<CharaData> l_chara = new List<CharaData>();

        /// <summary>
        /// Grid of raw cell values indexed [x][y]. Grid y maps to world -z throughout this class.
        /// </summary>
        public static int[][] map;
        private Texture2D[] mapTiles;
        /// <summary>
        /// Reset to false at each Init.
        /// </summary>
        public static bool gameOver = false;
        
        private DeviceOrientation deviceOri;
        /// <summary>
        /// Save data read in Start; EndSub uses its rotate-lock settings to restore the screen when
        /// the floor ends.
        /// </summary>
        private SaveData sd;
        /// <summary>
        /// Recorded by End and passed on by EndSub.
        /// </summary>
        private NextScene nextScene = NextScene.DUNGEON;

        public void Test_escape()
        {
            End(NextScene.HOME);
        }

        public void ButtonQualitySettings()
        {
            qualitySettings.Show();
        }
        
        void Awake()
        {

        }
        /// <summary>
        /// The opening coroutine starts first; sd is only read by EndSub, so it is set long before
        /// it is needed.
        /// </summary>
        void Start()
        {
            StartCoroutine(EfIn());
            sd = GameObject.Find("GameData").GetComponent<My.GameData>().sd;
        }

        /// <summary>
        /// Opening sequence. The screen is forced to landscape and poison damage is switched off,
        /// the wipe is filled and then opened half a second later, and after another half second
        /// play is unfrozen. Poison damage returns 1.5 seconds after that, 2.5 seconds from the
        /// start in all.
        /// </summary>
        IEnumerator EfIn()
        {
            deviceOri = Input.deviceOrientation;
            
            Screen.orientation = ScreenOrientation.LandscapeLeft;

            // Damage stays off until the last line of this coroutine, so standing on poison during
            // the wipe costs nothing.
            Poison.NoDamage(true);
            nowloading.FadeIn();
            wipeHole.Fill();
            yield return new WaitForSeconds(0.5f);
            wipeHole.Open();
            yield return new WaitForSeconds(0.5f);
            QualitySettings.EnableData();
            // Releasing the freeze also calls VelneroInput.DisableTime, as AllStop does on every
            // resume.
            AllStop(false);
            CharaCtr.AllOff(IsMenu());     // a menu list opened in the opening keeps the map's keys off
            // Brings the skill plate and OK-button icon in line with the player's current skill
            // before control returns.
            ChangeActiveSkill();
            yield return new WaitForSeconds(0.5f + 1f);
            Poison.NoDamage(false);
        }

        /// <summary>
        /// Starts leaving the floor. The wipe closes now, and EndSub waits half a second before
        /// restoring the screen and handing control back.
        /// </summary>
        public void End(NextScene s)
        {
            nextScene = s;
            wipeHole.Close();
            StartCoroutine(EndSub());
        }

        IEnumerator EndSub()
        {
            yield return new WaitForSeconds(0.5f);
            // With rotation locked, a landscape lock keeps or restores the default resolution, and
            // any other lock uses the flipped resolution. The locked DeviceOrientation is then
            // cast straight to ScreenOrientation.
            if (sd.customize_rotatelock)
            {
                if (sd.customize_rotatelock_orientation == DeviceOrientation.LandscapeLeft || sd.customize_rotatelock_orientation == DeviceOrientation.LandscapeRight)
                {
                    if(!GameMain.IsDefaultResolution())
                        GameMain.DefaultResolution();
                }
                else
                {
                    GameMain.DefaultResolutionFlip();
                }
                Screen.orientation = (ScreenOrientation)sd.customize_rotatelock_orientation;
                VirtualPadPositioning.UpOrientation(sd.customize_rotatelock_orientation);
            }
            else
            {
                // Without a lock, the default resolution returns and auto-rotation is allowed
                // again, while the virtual pad is laid out as for LandscapeLeft.
                if (!GameMain.IsDefaultResolution())
                    GameMain.DefaultResolution();
                Screen.orientation = ScreenOrientation.AutoRotation;
                VirtualPadPositioning.UpOrientation(DeviceOrientation.LandscapeLeft);
            }
            // The scene number goes out before this object is destroyed, and destroying it also
            // stops any coroutine still running on it.
            Dangeon.AfterEnd((int)nextScene);
            Destroy(gameObject);
        }

        /// <summary>
        /// Only closes the wipe; unlike End it records no scene and schedules no hand-off.
        /// </summary>
        public void NextFloor()
        {
            wipeHole.Close();
        }

        void OnDestroy()
        {
        }
        
        static private GameObject alldrawoff_camera;
        static private GameObject alldrawoff_canvas;
        /// <summary>
        /// Switches the main camera and the object named Canvas off or on. Once they are inactive,
        /// Camera.main and GameObject.Find no longer return them, so the last objects found are
        /// kept in the two static fields and used to switch them back on.
        /// </summary>
        static private void AllDrawOff(bool off)
        {
            GameObject camera = Camera.main != null ? Camera.main.gameObject : null;
            if (camera == null && alldrawoff_camera != null)
            {
                camera = alldrawoff_camera;
            }
            if (camera != null)
            {
                camera.SetActive(!off);
                alldrawoff_camera = camera;
            }
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null && alldrawoff_canvas != null)
            {
                canvas = alldrawoff_canvas;
            }
            if(canvas != null)
            {
                canvas.SetActive(!off);
                alldrawoff_canvas = canvas;
            }
        }

        /// <summary>
        /// Sets up the floor after CreateMap. It resets battle state, publishes the inspector
        /// references to the statics, resets sound, measures the camera view, slices the map image,
        /// places the player, gives navigation the grid, shows the floor number and picks the floor
        /// BGM.
        /// </summary>
        public void Init(Vector3 playerStartPos, ShiroMapChara player, int floorNum)
        {
            InitReset();
            Layer_battle_static = Layer_battle;
            playerParaStatic = playerPara;
            mesWindowStatic = mesWindow;
            skillPlateStatic = skillPlate;
            naviStatic = navi;
            Layer_InfoBar_static = this.Layer_InfoBar;
            menuStatic = this.menu;
            scoreStatic = this.score;
            floorNumStatic = this.floorNum;
            Layer_BattleEf_static = this.Layer_BattleEf;
            postTargetStatic = this.postTarget;
            postEffectStatic = this.postEffect;
            subButtonsStatic = this.subButtons;
            gameOver = false;
            InitSound();
            InitBattleBGM();
            // Must run before AutoMakeMap's first pass, which reads the mapping fields it sets.
            CalcMappingRange();
            mapTiles = LoadMapTile(mapID);
            // InitPlayer writes the player into map_chara, which only exists after CreateMap. It
            // runs before navi.Init so the player's Chara has been initialised when navigation
            // reads its data.
            InitPlayer(playerStartPos, player);
            navi.Init(map, this.player.GetComponent<Chara>().cd);

            this.floorNum.init();
            this.floorNum.setNum(floorNum);

            GameData gd = tempQVGA3_Canvas.gdStatic;
            int bgm_index = 1;
            // BGM bands by dungeon floor: 1 up to 100, 2 up to 200, 3 up to 280, 4 beyond. For
            // example, floor 150 plays dangeon2 and floor 281 plays dangeon4.
            if(gd.dangeonF <= 100)
            {
                bgm_index = 1;
            }
            else if (gd.dangeonF <= 200)
            {
                bgm_index = 2;
            }
            else if (gd.dangeonF <= 280)
            {
                bgm_index = 3;
            }
            else
            {
                bgm_index = 4;
            }
            BGM(PATH_SHIRO_SOUND_BGM + "dangeon" + bgm_index);
        }
        
        static private bool allstop_on = false;
        /// <summary>
        /// Freezes or resumes enemies, player control and characters together.
        /// VelneroInput.DisableTime is called only on resume.
        /// </summary>
        static public void AllStop(bool stop)
        {
            // IsAllStop reports only the last call, with no nesting count, so a single
            // AllStop(false) from anywhere resumes play after several stops.
            allstop_on = stop;
            Enemy.Stop(stop);
            CharaCtr.MoveEnable(!stop);
            Chara.AllStop(stop);
            if (!stop)
            {
                VelneroInput.DisableTime();
            }
        }
        static public bool IsAllStop()
        {
            return allstop_on;
        }

        /// <summary>
        /// Places the player at its start position and builds its CharaData from the resulting
        /// cell. The z is negated first, so a start of (5, 0, 3) lands at local (5, 0, -3), which
        /// is cell (5, 3).
        /// </summary>
        private void InitPlayer(Vector3 startPos, ShiroMapChara smc)
        {
            Chara chara = this.player.GetComponent<Chara>();
            startPos.z *= -1;
            this.player.transform.localPosition = startPos;
            CharaData cd = new CharaData((int)(this.player.transform.localPosition.x), (int)-(this.player.transform.localPosition.z), CharaData.Group.PLAYER, chara);
            chara.Init(cd);
            cd.name = "シロ";
            cd.shiroMapChara = smc;
            cd.chara = chara;
            cd.shiroMapChara.chara = chara;
            // The player joins l_chara and the cell table like any enemy, so IsWalkable treats its
            // cell as occupied.
            Map.l_chara.Add(cd);
            SetMapChara(cd, cd.x, cd.y);
            playerPara.Init(cd);
            cd.UpPos((int)player.localPosition.x, (int)-(player.localPosition.z));
            playerStatic = chara;
        }

        /// <summary>
        /// Clearing battleBar lets StartBattleBar create a bar on the new floor, since it refuses
        /// while one is recorded.
        /// </summary>
        private void InitReset()
        {
            battleBar = null;
            
            Dangeon.KilledBossReset();
        }

        /// <summary>
        /// Tile building and hidden-enemy wandering run on their own timers. The menu and battle
        /// delegates run every frame while set.
        /// </summary>
        void Update()
        {
            AutoMakeMap();
            AutoWalkNoVisibleEnemy();
            if (menuLoop != null)
            {
                menuLoop.Invoke();
            }
            if (battleLoop != null)
            {
                battleLoop.Invoke();
            }
        }
        
        /// <summary>
        /// Ground footprint of the camera view, stored as offsets from cameraBall. CalcMappingRange
        /// computes them once, and they are only valid as long as the camera keeps its angle
        /// relative to cameraBall.
        /// </summary>
        private int mappingYMin;
        private int mappingYMax;
        private int mappingYRange;
        private int mappingXFrontL;
        private int mappingXBackL;
        private int mappingXLRange;
        //マップが見えるかどうかを判定するエリアを取得（カメラで映るエリア）
        private void CalcMappingRange()
        {
            // A 1000 by 1000 thin collider placed at the camera rig gives the corner rays a ground
            // to hit. It is destroyed at the end of this method.
            var monitor = new GameObject();
            monitor.transform.position = cameraBall.position;
            var ground = monitor.AddComponent<BoxCollider>();
            ground.size = new Vector3(1000, 0.1f, 1000);

            Vector3[] points = new Vector3[4];
            // Screen corners in order top-left, top-right, bottom-right, bottom-left, since screen
            // y starts at the bottom.
            int[] xys = new int[] {
                0, Screen.height,       //左下
                Screen.width, Screen.height, 
                Screen.width, 0,
                0, 0
            };
            int fix_mini = 4;//誤差分
            // Sign pairs per corner, x then z. Each hit point is pushed fix_mini cells outward, so
            // corner 0 moves 4 cells to -x and +z, and corner 3 moves 4 to -x and -z.
            int[] sxys = new int[] {
                -1, 1,
                1, 1,
                1, -1,
                -1, -1,
            };
            for (int i = 0; i < xys.Length; i += 2)
            {
                RaycastHit hit = MyWork.hitRayStatic(new Vector2(xys[i], xys[i + 1]), "Default");
                int j = i / 2;
                points[j] = hit.point;
                points[j].y = 0f;
                // The hit coordinates are truncated to whole cells before the margin is added. For
                // example, an x of 45.7 becomes 45 and then 41 for a corner with sign -1.
                points[j].x = (int)points[j].x + sxys[i] * fix_mini;
                points[j].z = (int)points[j].z + sxys[i + 1] * fix_mini;
            }
            
            //前下
            mappingYMin = (int)points[3].z - (int)cameraBall.transform.position.z;
            //後上
            mappingYMax = (int)points[0].z - (int)cameraBall.transform.position.z;
            //前後長辺
            mappingYRange = (int)(points[0].z - points[3].z);

            //前下横(左)位置
            mappingXFrontL = (int)points[3].x - (int)cameraBall.transform.position.x;
            //後上横(左)位置
            mappingXBackL = (int)points[0].x - (int)cameraBall.transform.position.x;
            //横辺
            mappingXLRange = mappingXBackL - mappingXFrontL;
            
            // The temporary collider must go, or later rays using the Default layer would keep
            // hitting it.
            Destroy(monitor);
        }

        //マッピングエリア判定
        private bool IsInMappingArea(int x, int y)
        {
            //Y座標から
            if (y > (int)-cameraBall.transform.position.z + -mappingYMin)
            {
                // Grid y is world -z, so this test keeps y at or below the row of the bottom-left
                // corner and the next keeps it at or above the row of the top-left corner.
                return false;
            }
            if (y < (int)-cameraBall.transform.position.z + -mappingYMax)
            {
                return false;
            }
            //対象Y座標の左右端から
            int xmin = GetMappingXMin(y);
            if (x < xmin + cameraBall.transform.position.x)
            {
                return false;
            }
            if (x > -xmin + cameraBall.transform.position.x)
            {
                return false;
            }
            return true;
        }

        //マッピングエリア左右端
        private int GetMappingXMin(int y)
        {
            // Linear in y. At the top-left corner's row (y + cameraZ + mappingYMax == 0) it
            // returns mappingXFrontL, and one mappingYRange further along y it reaches
            // mappingXFrontL + mappingXLRange, which is mappingXBackL.
            int x = (int)(mappingXLRange * (1f) / mappingYRange * (y - (int)-cameraBall.transform.position.z + mappingYMax)) + mappingXFrontL;
            return x;
        }
        
        private float automakemap_skip = 0f;
        private GameObject appearPlate_temp;

        //マッピング範囲マップチップを生成
        private void AutoMakeMap()
        {
            // The scan runs at most once per second; the timer is reset to 0 rather than reduced
            // by 1.
            automakemap_skip += Time.deltaTime;
            if (automakemap_skip < 1f)
            {
                return;
            }
            automakemap_skip = 0f;

            int px = (int)player.localPosition.x;
            int py = -(int)player.localPosition.z;
            int fix_maxmin = 0;
            //横マッピング
            int minx = px + mappingXBackL - fix_maxmin;
            if (minx < 0)
            {
                minx = 0;
            }
            int maxx = px - mappingXBackL + fix_maxmin;
            if (maxx > mapW)
            {
                maxx = mapW;
            }

            //縦マッピング
            int miny = Mathf.Clamp(py - mappingYRange / 2 - fix_maxmin, 0, mapH);
            int maxy = Mathf.Clamp(py + mappingYRange / 2 + fix_maxmin, 0, mapH);

            //全探索
            for (int x = minx; x < maxx; x++)
            {
                for (int y = miny; y < maxy; y++)
                {
                    if (map_alive[x][y])
                    {
                        continue;
                    }
                    
                    // The cell is flagged at once so later passes skip it while it is still
                    // waiting in l_automakemap. The appear plate gives immediate feedback before
                    // the tile is built.
                    map_alive[x][y] = true;
                    l_automakemap.Add(new MyWork.TilePos(x, y));
                    MakeAppearPlate(x, y);
                }
            }
            // Queued cells are built later, in batches, by AutoMakeMapSub rather than all in this
            // frame.
            if (l_automakemap.Count > 0)
            {
                StopCoroutine(AutoMakeMapSub());
                StartCoroutine(AutoMakeMapSub());
            }
        }
        
        //空いたセルに薄い板を生成
        private void MakeAppearPlate(int x, int y)
        {
            if (appearPlate_temp == null)
            {
                // The template is loaded and turned -90° about x once; every later plate copies
                // it, including its scale.
                appearPlate_temp = (GameObject)MyWork.loadRStatic(PATH_MAP + "Common/AppearPlate");
                appearPlate_temp.transform.localRotation = Quaternion.Euler(-90f, 0, 0);
            }
            GameObject plate = Instantiate(appearPlate_temp);
            plate.transform.SetParent(Layer_map.transform);
            plate.transform.localPosition = new Vector3(x, 0f, -y);
            plate.transform.localScale = appearPlate_temp.transform.localScale;
            plate.SetActive(true);
            // Each plate removes itself after 0.75 seconds.
            Destroy(plate, 0.75f);
        }

        //マッピング範囲を段階的に生成
        IEnumerator AutoMakeMapSub()
        {
            // Every 0.05 seconds, up to 15 random queued cells are built. For example, 40 queued
            // cells finish after three batches of 15, 15 and 10.
            while (l_automakemap.Count > 0)
            {
                for (int i = 0; i < 15 && l_automakemap.Count > 0; i++)
                {
                    //ランダム抽選で生成
                    int index = MyWork.randomStatic(l_automakemap.Count);
                    int mapx = l_automakemap[index].x;
                    int mapy = l_automakemap[index].y;
                    
                    //柱、床を生成
                    MakeTip(GetMapType(map[mapx][mapy]), mapx, mapy, Layer_map.transform);
                    //生成済みリストから除外
                    l_automakemap.RemoveAt(index);
                    index--;

                    //キャラチェック、生成
                    CharaData cd = map_chara[mapx][mapy];
                    // A character recorded on this cell gets its object only while it is not
                    // visible; MakeEnemy marks it visible, so it is not made twice.
                    if(cd != null && !cd.IsVisible())
                    {
                        MakeEnemy(mapx, mapy, cd);
                    }

                    //アイテムチェック、生成
                    if(mapitems_map[mapx][mapy] != null)
                    {
                        PutMapItem(mapitems_map[mapx][mapy], mapx, mapy);
                    }
                }
                yield return new WaitForSeconds(0.05f);
            }
        }
        
        //生成されていないキャラを取得し、生成（初動）
        public void FirstMakeEnemy(ShiroMapChara c)
        {
            CharaData cd = new CharaData(c.mc.mapX, c.mc.mapY, CharaData.Group.ENEMY, null);
            cd.shiroMapChara = c;
            navi.AddEnemy(cd);

            l_chara.Add(cd);

            SetMapChara(cd, c.mc.mapX, c.mc.mapY);
        }
        
        //Enemyを生成
        private Chara MakeEnemy(int x, int y, CharaData cd)
        {
            GameObject o = Instantiate(charaSample);
            o.transform.SetParent(Layer_map.transform);
            o.transform.localPosition = new Vector3(x, 0, -y);
            o.transform.localScale = Vector3.one;

            DotAnime dotanime = o.GetComponent<DotAnime>();
            var charaIndex = cd.shiroMapChara.mc.imgID;
            // The sprite set comes from the map character's imgID.
            dotanime.charaID = charaIndex;

            Chara chara = o.GetComponent<Chara>();
            if (cd == null)
            {
                cd = new CharaData(x, y, CharaData.Group.ENEMY, chara);
            }
            cd.chara = chara;
            cd.shiroMapChara.chara = chara;
            chara.Init(cd);
            cd.SetVisible(CharaData.VisibleState.Visible);

            o.SetActive(true);
            cd.name = cd.shiroMapChara.mc.name;
            return chara;
        }

        /// <summary>
        /// Maps raw grid values to kinds: up to 1 is Block, 2 is Ground, 3 is Search, 4 to 6 are
        /// Poison, 7 to 10 are Block, and 11 or more are Ground. Negative values are Block.
        /// </summary>
        public static MapType GetMapType(int x)
        {
            if (1 >= x)		//スライムフィールドと同じ
            {
                return MapType.Block;
            }
            else if (3 == x) //検索
            {
                return MapType.Search;
            }
            else if (4 <= x && x <= 6)
            {
                return MapType.Poison;
            }
            else if (7 <= x && x <= 10)
            {
                return MapType.Block;
            }
            return MapType.Ground;
        }
        /// <summary>
        /// This overload takes a raw grid value; the public two-int overload below takes cell
        /// coordinates.
        /// </summary>
        private static bool IsWalkable(int maptype)
        {
            return IsWalkable(GetMapType(maptype));
        }
        private static bool IsWalkable(MapType mt)
        {
            if (mt == MapType.Block || mt == MapType.Hole)
            {
                return false;
            }
            return true;
        }

        //マップチップをランダムで返す（分類ごとに）
        private int GetTipIDRandom(MapType t)
        {
            switch (t)
            {
                case MapType.Block:
                    return Random.Range(1, 2 + 1);  //ブロックの場合は1,2
                case MapType.Ground:
                    if(MyWork.kakurituStatic(60))
                    {
                        return 1;
                    }
                    return Random.Range(1, 4 + 1);
                case MapType.Search:
                    return 1;
                case MapType.Poison:
                    return 1;
                case MapType.Hole:
                    return 1;
            }
            return -1;
        }

        //マップチップのオブジェクトの高さ補正
        private float GetTipHeight(MapType t)
        {
            if (t == MapType.Block)
            {
                return 0.5f;
            }
            else if (t == MapType.Hole)
            {
                return -0.5f;
            }
            return 0f;
        }

        //マップ生成前処理
        public void BeforeCreateMap(SerchPoint[] sp)
        {
            l_serchpoint = new List<SerchPoint>(sp);
        }

        //マップを生成
        public void CreateMap(int mapid, int[][] map)
        {
            mapID = mapid;

            mapW = map.Length;
            mapH = map[0].Length;
            Map.map = map;

            map_alive = new bool[mapW][];
            map_chara = new CharaData[mapW][];
            l_chara.Clear();
            for (int i = 0; i < map_alive.Length; i++)
            {
                map_alive[i] = new bool[mapH];
                map_chara[i] = new CharaData[mapH];
            }
            InitMapItems(mapW, mapH);
            InitMapSearch(mapW, mapH);
            
            MakeAllMap(map);
        }
        public void MakeAllMap(int[][] map)
        {
            // Only cells inside the camera's footprint are built here; AutoMakeMap fills in the
            // rest as the player moves.
            for (int i = 0; i < map.Length; i++)
            {
                for (int j = 0; j < map[0].Length; j++)
                {
                    //マッピング範囲内のみ生成
                    if (!IsInMappingArea(i, j))
                    {
                        continue;
                    }
                    MakeTip(GetMapType(map[i][j]), i, j, Layer_map.transform);
                }
            }
        }

        //マップチップを生成
        private GameObject MakeTip(MapType mt, int x, int y, Transform parent)
        {
            // A Block may be shown as a Hole when MyWork.kakurituStatic(20) is true. Only the
            // object changes; the grid keeps its Block value, so walkability is unaffected.
            if (mt == MapType.Block)
            {
                if (MyWork.kakurituStatic(20))
                {
                    mt = MapType.Hole;
                }
            }
            int tipid = GetTipIDRandom(mt);
            GameObject o = MakeTipOb(mt, x, y, parent, tipid);
            // Poison is drawn on top of its own Ground tile: the poison object becomes a child of
            // that ground object, and the poison object is what is returned.
            if (mt == MapType.Poison)
            {
                GameObject og = MakeTipOb(MapType.Ground, x, y, parent, 1);
                o.transform.SetParent(og.transform);
            }
            o.SetActive(true);
            o.isStatic = true;
            return o;
        }

        //UVマップチップを生成
        private GameObject MakeTipOb(MapType mt, int x, int y, Transform parent, int tipid)
        {
            // Poison tiles use one shared folder, so the map id picks the variant: maps 4, 11 and
            // 12 use ids 2, 3 and 4, and any other map keeps the given id.
            if(mt == MapType.Poison)
            {
                if (this.mapID == 4)
                {
                    tipid = 2;
                }
                else if (this.mapID == 11)
                {
                    tipid = 3;
                }
                else if (this.mapID == 12)
                {
                    tipid = 4;
                }
            }
            // For example, map 3 with a Ground tile of id 2 gives "3DDungeon/Map/3/Ground2". The
            // loaded prefab is cached by that path, and a new instance is made on every call.
            string path = GetTipPath(mt) + tipid;
            GameObject ob = cache_tipOb.Get(path);
            if (ob == null)
            {
                ob = (GameObject)MyWork.loadRStatic(path);
                cache_tipOb.Add(ob, path);
            }
            ob = Instantiate(ob);
            ob.transform.SetParent(parent);
            ob.transform.localPosition = new Vector3(x, 0, -y);
            ob.transform.localScale = Vector3.one;
            ob.isStatic = true; //これで多少負荷改善になるのか？

            MapTip tip = ob.AddComponent<MapTip>();
            tip.Init(player);

            // Marking the cell here means cells built by MakeAllMap are never queued again by
            // AutoMakeMap.
            map_alive[x][y] = true;

            //検索なら、検索用データを割り当て
            if (mt == MapType.Search)
            {
                // The component is used without a null check, so every Search prefab must carry a
                // SearchPoint.
                SearchPoint sp = ob.GetComponent<SearchPoint>();
                SerchPoint serchPoint = null;
                // Each Search tile takes the SerchPoint made for its cell. The list keeps it, so a
                // tile taken down and built again gets the same data.
                foreach(SerchPoint p in l_serchpoint)
                {
                    if(p == null || p.mapX != x || p.mapY != y)
                    {
                        continue;
                    }
                    serchPoint = p;
                    break;
                }
                // If no entry matches the cell, the tile gets null data but is still registered in
                // map_search.
                sp.serchPoint = serchPoint;
                SetSearchPoint(sp, x, y);
            }

            return ob;
        }

        private string GetTipPath(MapType mt)
        {
            if (mt == MapType.Poison)
            {
                return PATH_MAP + "Common/" + mt;
            }
            return PATH_MAP + mapID + "/" + mt;
        }

        private List<MyWork.TilePos> l_automakemap = new List<MyWork.TilePos>();
        
        //マップ画像を32px四方のタイルに分割
        private Texture2D[] LoadMapTile(int id)
        {
            string path = PATH_MAPDOT + "map" + id;
            Texture2D tex = cache_mapImg.Get(path);
            if (tex == null)
            {
                tex = (Texture2D)MyWork.loadRStatic(path);
                cache_mapImg.Add(tex, path);
            }

            int imgTipNum = 32;
            int w = tex.width / imgTipNum;
            int h = tex.height / imgTipNum;

            Texture2D[] tiles = new Texture2D[w * h];
            for (int i = 0; i < tiles.Length; i++)
            {
                Texture2D tile = new Texture2D(imgTipNum, imgTipNum);
                tile.SetPixels(tex.GetPixels(i % w * imgTipNum, (h - 1 - i / w) * imgTipNum, imgTipNum, imgTipNum));
                tile.Apply();
                tiles[i] = tile;
            }
            return tiles;
        }

        /// <summary>
        /// A cell is walkable only when it is inside the grid, its raw value is not a Block kind,
        /// and no character is recorded on it.
        /// </summary>
        static public bool IsWalkable(int x, int y)
        {
            //マップ範囲内をチェック
            if(!MyWork.IsInsideMap(map, x, y))
            {
                return false;
            }

            //ブロックではないか
            if (!IsWalkableMap(x, y))
            {
                return false;
            }

            //キャラがいるか
            if(IsCharaAri(x, y))
            {
                return false;
            }
            
            return true;
        }

        static private bool IsWalkableMap(int x, int y)
        {
            //マップ範囲内をチェック
            if(!MyWork.IsInsideMap(map, x, y))
            {
                return false;
            }
            
            return IsWalkable(map[x][y]);
        }

        static private bool IsCharaAri(int x, int y)
        {
            //マップ範囲内をチェック
            if(!MyWork.IsInsideMap(map, x, y))
            {
                return false;
            }
            return map_chara[x][y] != null;
        }

        //マップを死亡させる
        static public void mapDead(int x, int y)
        {
            map_alive[x][y] = false;
        }

        static public bool IsMapAlive(int x, int y)
        {
            return map_alive[x][y];
        }

        /// <summary>
        /// True once a cell's tile has been built or queued.
        /// </summary>
        static bool[][] map_alive;
        /// <summary>
        /// At most one character per cell. Movement updates it through UpMapChara, and DeathEnemy
        /// clears it.
        /// </summary>
        static CharaData[][] map_chara;

        //キャラを持っておく
        static public void SetMapChara(CharaData c, int x, int y)
        {
            map_chara[x][y] = c;
        }
        /// <summary>
        /// The old cell is cleared only if it still holds cd, and the new cell is written only if
        /// it is empty, so an occupant already there keeps its place. AutoWalkNoVisibleEnemy checks
        /// IsWalkable first, so it only moves characters into empty cells.
        /// </summary>
        static public void UpMapChara(CharaData cd, int oldX, int oldY, int x, int y)
        {
            CharaData temp = map_chara[oldX][oldY];
            if(temp == cd)
            {
                map_chara[oldX][oldY] = null;
            }
            if(map_chara[x][y] == null)
            {
                map_chara[x][y] = cd;
            }
        }

        static public bool IsMapChara(int x, int y)
        {
            return map_chara[x][y] != null;
        }

        static public CharaData GetCharaData(int x, int y)
        {
            return map_chara[x][y];
        }

        //Enemyが死亡時の処理
        static public void DeathEnemy(CharaData cd)
        {
            // Clears every cell that holds the enemy (a step books the cell it goes into too) and
            // drops the enemy from navigation, so it no longer blocks movement.
            Map.l_chara.Remove(cd);
            foreach (CharaData[] column in map_chara)
            {
                for (int y = 0; y < column.Length; y++) if (column[y] == cd) column[y] = null;
            }
            naviStatic.RemoveEnemy(cd);
        }
        
        private float autowalknovisibleenemy_skip = 0f;

        //非表示のエネミーの移動
        private void AutoWalkNoVisibleEnemy()
        {
            // Runs again after a random pause of 0.2 to 3 seconds.
            autowalknovisibleenemy_skip -= Time.deltaTime;
            if(autowalknovisibleenemy_skip > 0f)
            {
                return;
            }
            autowalknovisibleenemy_skip = Random.Range(0.2f, 3f);

            //配列にあるキャラのみを移動させる
            int num_nowalk = Map.l_chara.Count / 2; //歩かないキャラ数
            
            List<CharaData> tempcharas = new List<CharaData>(Map.l_chara.ToArray());
            int loop_count = 100;
            // Visible characters are skipped but stay in the copy, and a blocked step also leaves
            // its character in it. loop_count ends the round after 100 draws, for example when
            // every character is visible.
            while (num_nowalk > 0 && tempcharas.Count > 0 && loop_count > 0)
            {
                loop_count--;
                CharaData cd = tempcharas[MyWork.randomStatic(tempcharas.Count)];
                if (cd.IsVisible())
                {
                    continue;
                }
                num_nowalk--;

                int oldx = cd.x;
                int oldy = cd.y;
                // The candidate cell is built from the current cell and a random Direction value
                // from 0 to 3.
                MyWork.TilePos pos = new MyWork.TilePos(oldx, oldy, (MyWork.Direction)MyWork.randomStatic(4));
                if (!Map.IsWalkable(pos.x, pos.y))
                {
                    continue;
                }
                
                // The cell table is updated before the character's own position, because
                // UpMapChara checks that the old cell still holds it.
                Map.UpMapChara(cd, oldx, oldy, pos.x, pos.y);
                cd.UpPos(pos.x, pos.y);
                tempcharas.Remove(cd);

                //生成済みマップなら生成
                if (!Map.IsMapAlive(cd.x, cd.y))
                {
                    continue;
                }
                //表示
                MakeEnemy(cd.x, cd.y, cd);
            }
        }

        /// <summary>
        /// Per-cell item table, sized by CreateMap through InitMapItems.
        /// </summary>
        static private ShiroMapItem[][] mapitems_map;
        private void InitMapItems(int w, int h)
        {
            mapitems_map = new ShiroMapItem[w][];
            for (int i = 0; i < w; i++)
            {
                mapitems_map[i] = new ShiroMapItem[h];
            }
        }
        //マップに直接配置するアイテム
        static public void SetMapItem(ShiroMapItem m, int x, int y)
        {
            mapitems_map[x][y] = m;
        }
        /// <summary>
        /// Clears the cell only if it still holds this item, so removing an item that is already
        /// gone leaves a newer one there untouched.
        /// </summary>
        static public void RemoveMapItem(ShiroMapItem m, int x, int y)
        {
            if (mapitems_map[x][y] == m)
            {
                mapitems_map[x][y] = null;
            }
        }
        static public bool IsMapItemExist(int x, int y)
        {
            return mapitems_map[x][y] != null;
        }
        //マップに直接配置するアイテム
        static public ShiroMapItem GetMapItem(int x, int y)
        {
            if (mapitems_map == null)
            {
                return null;
            }
            return mapitems_map[x][y];
        }

        static private MapItem[] mapitems;
        /// <summary>
        /// Null entries are skipped. Only T_ITEM is shown to navigation as Item; every other type,
        /// orbs included, is registered as Steps.
        /// </summary>
        static public void SetMapItems(MapItem[] m)
        {
            foreach (MapItem mi in m)
            {
                if (mi == null)
                {
                    continue;
                }
                mapitems_map[mi.mapX][mi.mapY] = (ShiroMapItem)mi;
                var tipType = NaviMap.TipType.Item;
                if (mi.type != MapItem.T_ITEM)
                {
                    tipType = NaviMap.TipType.Steps;
                }
                naviStatic.AddObject((ShiroMapItem)mi, tipType, mi.mapX, mi.mapY);
            }
            mapitems = m;
        }

        /// <summary>
        /// Makes the object for a map item. Nothing is made while smi.IsAlive() is true. The item
        /// type picks the prefab, and the prefab's Root component is initialised with the item and
        /// stored back on it as mapObject.
        /// </summary>
        public GameObject PutMapItem(ShiroMapItem smi, int x, int y)
        {
            //アイテム取得済みか
            if (smi.IsAlive())
            {
                return null;
            }

            smi.WhenPutMap();

            //どのアイテムか
            GameObject t = null;
            if(smi.type == MapItem.T_STEPS)
            {
                t = PutSteps(x, y, smi.stepsLv);
            }
            else if (smi.type == MapItem.T_ORB)
            {
                t = PutOrb(smi.orbLv, x, y);
            }
            else if (smi.type == MapItem.T_ITEM)
            {
                t = PutItem(smi.img_index, x, y);
            }
            Root i = t.GetComponent<Root>();
            i.Init(smi);
            smi.mapObject = i;
            return t;
        }
        private GameObject PutItem(int itemPrefabIndex, int x, int y)
        {
            Vector3 pos = new Vector3(x, 0, -y);
            GameObject t = MyWork.loadInstantiateLocalStatic(PATH_MAP + "Common/Item" + itemPrefabIndex, Layer_map.transform, pos);
            return t;
        }
        private GameObject PutOrb(int orbLv, int x, int y)
        {
            Vector3 pos = new Vector3(x, 0, -y);
            GameObject t = MyWork.loadInstantiateLocalStatic(PATH_MAP + "Common/Orb" + orbLv, Layer_map.transform, pos);
            return t;
        }
        /// <summary>
        /// The tile already on the cell is destroyed first, and the steps sit at a height of -0.5
        /// in its place.
        /// </summary>
        private GameObject PutSteps(int x, int y, int stepsLv)
        {
            Vector3 pos = new Vector3(x, 3, -y);
            //すでにそのマス地点に生成されているマップチップを取得し、削除する
            RemoveTipOb(x, y);
            pos.y = -0.5f;
            GameObject t = MyWork.loadInstantiateLocalStatic(PATH_MAP + "Common/Steps" + stepsLv, Layer_map.transform, pos);
            return t;
        }

        /// <summary>
        /// Casts down from 3 units above the cell against the Ground layer. The hit part is traced
        /// up to the object directly under Layer_Map, so the whole tile goes, including a Poison
        /// tile's ground parent.
        /// </summary>
        private void RemoveTipOb(int x, int y)
        {
            Vector3 pos = new Vector3(x, 3, -y);
            Ray ray = new Ray(pos, Vector3.down);
            RaycastHit hit;
            Physics.Raycast(ray, out hit, 1000, 1 << LayerMask.NameToLayer("Ground"));
            if (hit.transform == null)
            {
                return;
            }
            Destroy(GetObjectOfParent("Layer_Map", hit.transform).gameObject);
        }

        /// <summary>
        /// Walks up the hierarchy until the parent has the given name. For example, with Layer_Map
        /// &gt; Tile &gt; Mesh, starting at Mesh returns Tile. The starting object must sit
        /// somewhere under an object with that name.
        /// </summary>
        private Transform GetObjectOfParent(string parentName, Transform checkOb)
        {
            if (checkOb.parent.name == parentName)
            {
                return checkOb;
            }
            return GetObjectOfParent(parentName, checkOb.parent);
        }

        /// <summary>
        /// Per-cell SearchPoint components, filled as Search tiles are built.
        /// </summary>
        static SearchPoint[][] map_search;
        private void InitMapSearch(int w, int h)
        {
            map_search = new SearchPoint[w][];
            for (int i = 0; i < w; i++)
            {
                map_search[i] = new SearchPoint[h];
            }
        }

        static public void SetSearchPoint(SearchPoint sp, int x, int y)
        {
            map_search[x][y] = sp;
        }

        static public SearchPoint GetSearchPoint(int x, int y)
        {
            return map_search[x][y];
        }

        static public void RemoveNaviObject(int x, int y)
        {
            naviStatic.RemoveObject(x, y);
        }

        static public void AddNaviObject(NaviMap.TipType t, ShiroMapItem item, int x, int y)
        {
            naviStatic.AddObject(item, t, x, y);
        }

        List<SerchPoint> l_serchpoint;

        /// <summary>
        /// One cache for tile prefabs and one for map images, so each path is loaded only once
        /// while slots remain.
        /// </summary>
        private Cache<GameObject> cache_tipOb = new Cache<GameObject>();
        private Cache<Texture2D> cache_mapImg = new Cache<Texture2D>();

        //キャッシュ
        private class Cache<T>
        {
            /// <summary>
            /// Twenty slots filled in order. Get stops at the first empty slot, since nothing after
            /// it can be filled. Once all 20 are used, Add stores nothing and Get keeps missing, so
            /// callers load that path again each time.
            /// </summary>
            private T[] obs = new T[20];
            private string[] path = new string[20];

            public T Get(string p)
            {
                for(int i = 0; i < path.Length; i++)
                {
                    if(path[i] == null)
                    {
                        return default(T);
                    }
                    if (path[i].Equals(p))
                    {
                        return obs[i];
                    }
                }
                return default(T);
            }

            public void Add(T ob, string path)
            {
                for (int i = 0; i < this.path.Length; i++)
                {
                    if(this.path[i] == null)
                    {
                        this.path[i] = path;
                        this.obs[i] = ob;
                        break;
                    }
                }
            }
        }

        #region Battle

        //メニュー
        static private bool menuBan = false;
        /// <summary>
        /// Indexed by MenuType; slot 0 belongs to NONE.
        /// </summary>
        static private string[] menuTypeString = new string[]{ "", "道具", "ステータス", "図鑑", "調達", "脱出" };

        /// <summary>
        /// Set and cleared together with battles by StopWhenBattle, so the menu list cannot open
        /// mid-fight.
        /// </summary>
        static public void MenuBan(bool ban)
        {
            menuBan = ban;
        }
        static public bool IsMenuBan()
        {
            return menuBan;
        }

        static private GameObject menuOb;
        static private MenuLoop menuLoop;
        /// <summary>
        /// Does nothing while banned or while the menu is already showing. It turns the character
        /// controls off but leaves the map running; OpenMenu is what freezes it.
        /// </summary>
        static public void OpenMenuList()
        {
            if (IsMenuBan()) return;

            if (menuStatic.gameObject.activeSelf) return;
            CharaCtr.AllOff(true);
            menuStatic.Show();
            subButtonsStatic.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides only the sub buttons; the menu object itself is left as it is.
        /// </summary>
        static public void CloseMenuList()
        {
            subButtonsStatic.SetActive(false);
        }

        static public string GetMenuTypeName(MenuType t)
        {
            return menuTypeString[(int)t];
        }

        /// <summary>
        /// Freezes the map and shows the first child of OriginalScreen, found once and kept in
        /// menuOb. Each menu type adds a closure to menuLoop that Update runs every frame: it steps
        /// the screen, forwards pad input, and calls EndSubMenu once the screen reports it is done.
        /// </summary>
        static public void OpenMenu(MenuType t)
        {
            Map.AllStop(true);
            if (menuOb == null)
            {
                menuOb = GameObject.Find("OriginalScreen").transform.GetChild(0).gameObject;
            }
            menuOb.SetActive(true);
            commonCanvas.processEvent(commonCanvas.EVENT_TYPE_UP, 0);

            switch (t)
            {
                case MenuType.ITEM:
                    MenuItem mi = new MenuItem(Dangeon.gStatic, Dangeon.soStatic, Dangeon.gdStatic, Dangeon.keyStatic);
                    menuLoop += () =>
                    {
                        mi.exe();
                        MenuInput();
                        if (!mi.isEnd()) return;
                        EndSubMenu();
                    };
                    break;
                case MenuType.STATUS:
                    MenuStatus ms = new MenuStatus(Dangeon.gStatic, Dangeon.soStatic, Dangeon.gdStatic, Dangeon.keyStatic);
                    menuLoop += () =>
                    {
                        ms.exe();
                        MenuInput();
                        if (!ms.isEnd()) return;
                        EndSubMenu();
                    };
                    break;
                case MenuType.BOOK:
                    MenuBook mb = new MenuBook(Dangeon.gStatic, Dangeon.soStatic, Dangeon.gdStatic, Dangeon.keyStatic);
                    menuLoop += () =>
                    {
                        mb.exe();
                        MenuInput();
                        if (!mb.isEnd()) return;
                        EndSubMenu();
                    };
                    break;
                case MenuType.SUPPLY:
                    MenuSupply msp = new MenuSupply(Dangeon.gStatic, Dangeon.soStatic, Dangeon.gdStatic, Dangeon.keyStatic);
                    menuLoop += () =>
                    {
                        msp.exe();
                        MenuInput();
                        if (!msp.isEnd()) return;
                        EndSubMenu();
                    };
                    break;
            }
        }

        /// <summary>
        /// Clearing menuOb makes the next OpenMenu search for the screen again, and clearing
        /// menuLoop drops every handler, not just the one that ended.
        /// </summary>
        static private void EndSubMenu()
        {
            if (menuOb != null)
            {
                menuOb.SetActive(false);
            }
            menuOb = null;
            menuLoop = null;
        }

        static public bool IsMenu()
        {
            return menuStatic.gameObject.activeSelf;
        }
        static public bool IsSubMenu()
        {
            return menuOb != null;
        }
        
        /// <summary>
        /// Translates virtual pad presses into Display key events: SELECT to KEY_SELECT, CANCEL to
        /// KEY_1, and the four directions to their own keys. Down is checked before Up in each
        /// pair, so a frame with both sends only the down event.
        /// </summary>
        static private void MenuInput()
        {
            if (VelneroVirtualPad.Down(VelneroVirtualPad.Key.SELECT))
            {
                vpadButtonDown(Display.KEY_SELECT);
            }
            else if (VelneroVirtualPad.Up(VelneroVirtualPad.Key.SELECT))
            {
                vpadButtonUp(Display.KEY_SELECT);
            }
            if (VelneroVirtualPad.Down(VelneroVirtualPad.Key.CANCEL))
            {
                vpadButtonDown(Display.KEY_1);
            }
            else if (VelneroVirtualPad.Up(VelneroVirtualPad.Key.CANCEL))
            {
                vpadButtonUp(Display.KEY_1);
            }
            if (VelneroVirtualPad.Down(VelneroVirtualPad.Key.UP))
            {
                vpadButtonDown(Display.KEY_UP);
            }
            else if (VelneroVirtualPad.Up(VelneroVirtualPad.Key.UP))
            {
                vpadButtonUp(Display.KEY_UP);
            }
            if (VelneroVirtualPad.Down(VelneroVirtualPad.Key.DOWN))
            {
                vpadButtonDown(Display.KEY_DOWN);
            }
            else if (VelneroVirtualPad.Up(VelneroVirtualPad.Key.DOWN))
            {
                vpadButtonUp(Display.KEY_DOWN);
            }
            if (VelneroVirtualPad.Down(VelneroVirtualPad.Key.LEFT))
            {
                vpadButtonDown(Display.KEY_LEFT);
            }
            else if (VelneroVirtualPad.Up(VelneroVirtualPad.Key.LEFT))
            {
                vpadButtonUp(Display.KEY_LEFT);
            }
            if (VelneroVirtualPad.Down(VelneroVirtualPad.Key.RIGHT))
            {
                vpadButtonDown(Display.KEY_RIGHT);
            }
            else if (VelneroVirtualPad.Up(VelneroVirtualPad.Key.RIGHT))
            {
                vpadButtonUp(Display.KEY_RIGHT);
            }
        }
        /// <summary>
        /// Last key sent. vpadButtonEnter compares against it so that a key is sent down only when
        /// it differs from the previous one.
        /// </summary>
        static private int oldkey = -1;
        static void vpadButtonDown(int displaykey)
        {
            commonCanvas.processEvent(commonCanvas.EVENT_TYPE_DOWN, displaykey);
            oldkey = displaykey;
        }
        static void vpadButtonUp(int displaykey)
        {
            commonCanvas.processEvent(commonCanvas.EVENT_TYPE_UP, displaykey);
            oldkey = displaykey;
        }
        static void vpadButtonEnter(int displaykey)
        {
            if(oldkey == displaykey)
            {
                return;
            }
            commonCanvas.processEvent(commonCanvas.EVENT_TYPE_DOWN, displaykey);
            oldkey = displaykey;
        }

        //バトル
        static private CharaData targetarea_attacker;

        //選択範囲の表示をしてからバトル
        static public void StartBattleByTargetArea(CharaData attacker, Ctr.Mode barMode)
        {
            if (attacker.shiroMapChara.mc.type == ShiroMapChara.T_PLAYER && attacker.shiroMapChara.mc.equipSword == null)
            {
                return;
            }

            if (HelpMagic(attacker, barMode))
            {
                return;
            }

            StartBattle(BattleMode.TARGET, attacker, null, barMode);
        }

        //攻撃範囲内に他キャラがいるかどうかを調べる
        static public void StartBattleByNear(CharaData attacker, Ctr.Mode barMode)
        {
            if (HelpMagic(attacker, barMode))
            {
                return;
            }

            int[][] map = VelneroNewDungeon.makeActionMap(attacker.shiroMapChara.mc);
            if (map == null && !VelneroNewDungeon.IsAllArea(attacker.shiroMapChara.mc.skillID))
            {
                return;
            }
            
            //マップのどこか1つでも攻撃可能対象がいるか？
            CharaData[] targets = VelneroNewDungeon.makeTarget(attacker.shiroMapChara.mc, map);
            if (targets == null)
            {
                return;
            }
            //キャラがいる場合、バトルへ
            StartBattle(BattleMode.NEAR, attacker, targets, barMode);
        }

        /// <summary>
        /// The attacker and bar mode go into statics because the later steps, KeyWaitOfTargetArea,
        /// BattleSceneStart and the delegate handlers, read them from there.
        /// </summary>
        static private void StartBattle(BattleMode mode, CharaData attacker, CharaData[] targets, Ctr.Mode barMode)
        {
            StopWhenBattle(true);

            targetarea_attacker = attacker;
            battleBarMode = barMode;
            if (mode == BattleMode.TARGET)
            {
                //攻撃範囲表示
                ShowTargetArea(attacker);
            }
            else
            {
                BattleSceneStart(targets, barMode);
            }
        }
        static private void StopWhenBattle(bool stop)
        {
            // A fallen player keeps the map frozen (Chara.Damage) until the floor ends.
            if (stop || !playerStatic.cd.IsDead())
            {
                AllStop(stop);
            }
            // The menu ban and the skill-change lock always follow the flag, even when a fallen
            // player keeps the map frozen.
            MenuBan(stop);
            CharaCtr.SkillChangeOff(stop);
        }

        static private void BattleSceneStart(CharaData[] targets, Ctr.Mode barMode)
        {
            //バトルバー
            if (IsBarByBattle(targets))
            {
                StartBattleBar(VelneroNewDungeon.MakeTargetsAndAddOldList(targets, targetarea_attacker, 3), barMode, targetarea_attacker);
            }
            else
            {
                NoBarBattle(targets);
            }
        }

        /// <summary>
        /// Returns true when the battle uses the bar, with barper as the chance passed to
        /// kakurituStatic. For a player attacker, a skip gives 0, kill above 3 with hit exactly 1
        /// gives 60, kill of 7 or more gives 40, and anything else keeps 20. For example, kill 8
        /// with hit 1 gives 60. Only the first target is considered.
        /// </summary>
        static bool IsBarByBattle(CharaData[] targets)
        {
            if(BATTLEBAR_PER == 100)
            {
                return true;
            }
            int barper = Map.BATTLEBAR_PER;
            if (targetarea_attacker.shiroMapChara.mc.type == ShiroMapChara.T_PLAYER)
            {
                if (VelneroNewDungeon.IsBattleSkip(targetarea_attacker.shiroMapChara.mc, targets[0].shiroMapChara.mc, targetarea_attacker.shiroMapChara.mc.skillID != 1))
                {
                    barper = 0;
                }
                else
                {
                    int kill = VelneroNewDungeon.calcAttackNumForKill(targetarea_attacker.shiroMapChara.mc, targets[0].shiroMapChara.mc, false, Map.BATTLENOBAR_POINT);
                    int hit = VelneroNewDungeon.calcAttackNumForKill(targetarea_attacker.shiroMapChara.mc, targets[0].shiroMapChara.mc, true, 85);
                    if (kill > 0 && kill > 3 && hit > 0 && hit <= 1)
                    {
                        barper = 60;
                    }
                    else if (kill > 0 && kill >= 7)
                    {
                        barper = 40;
                    }
                }
            }
            else
            {
                if (VelneroNewDungeon.IsBattleSkipGuard(targets[0].shiroMapChara.mc, targetarea_attacker.shiroMapChara.mc))
                {
                    barper = 0;
                }
                else
                {
                    int kill = VelneroNewDungeon.calcAttackNumForKill(targetarea_attacker.shiroMapChara.mc, targets[0].shiroMapChara.mc, false, Map.BATTLENOBAR_POINT);
                    if (kill > 0 && kill <= 1)
                    {
                        barper = 100;
                    }
                    else if (kill > 0 && kill <= 2)
                    {
                        barper = 40;
                    }
                }
            }
            if (MyWork.kakurituStatic(barper))
            {
                return true;
            }
            return false;
        }

        static private void NoBarBattle(CharaData[] targets)
        {
            //近接、必中以外は攻撃しない
            if (targetarea_attacker.shiroMapChara.mc.skillID < 10)
            {
                Ctr.AttackAndDamage(targetarea_attacker, targets, false);

                //プチカウンター
                if (targetarea_attacker.shiroMapChara.mc.type == ShiroMapChara.T_ENEMY
                    && MyWork.kakurituStatic(BATTLE_PETITCOUNTER_PER))
                {
                    petitcounter_attacker = targets[0];
                    petitcounter_target = targetarea_attacker;
                    petitcounter_wait = 0.3f;
                    battleLoop += PetitCounter;
                }
                else
                {
                    StopWhenBattle(false);
                }
            }
            else
            {
                magicattack_targets = targets;
                //BattleBarがない攻撃において（魔法）
                battleLoop += MagicAttack;
                magicattack_wait = Ctr.AttackEf(targetarea_attacker, targets, ScoreEf.ScoreGroup.NORMAL, false);
            }
        }

        private static CharaData[] magicattack_targets;
        private static float magicattack_wait = 0f;
        //魔法攻撃（BattleBarがない）
        private static void MagicAttack()
        {
            // Counts down the effect time; once it runs out, damage is applied, play resumes, and
            // the handler removes itself.
            magicattack_wait -= Time.deltaTime;
            if (magicattack_wait > 0f)
            {
                return;
            }
            Ctr.EnableDamageByNoBar(targetarea_attacker, magicattack_targets);
            StopWhenBattle(false);
            battleLoop -= MagicAttack;
        }

        private static CharaData petitcounter_attacker;
        private static CharaData petitcounter_target;
        private static float petitcounter_wait = 0f;
        /// <summary>
        /// The roles are swapped: the first target strikes the former attacker, and the counter
        /// effect appears 1.5 units above it.
        /// </summary>
        private static void PetitCounter()
        {
            petitcounter_wait -= Time.deltaTime;
            if (petitcounter_wait > 0f)
            {
                return;
            }
            Ctr.AttackAndDamage(petitcounter_attacker, new CharaData[] { petitcounter_target }, true);
            MyWork.loadInstantiateLocalStatic(PATH_BATTLE + "PetitCounter", petitcounter_attacker.chara.transform, new Vector3(0, 1.5f, 0));
            battleLoop -= PetitCounter;
            StopWhenBattle(false);
        }

        static int[][] targetMap;
        static private bool targetmap_on = false;
        //攻撃範囲表示
        static public void ShowTargetArea(CharaData attacker)
        {
            // The action map is a list of [x, y] cells. All-area skills get a map of every
            // target's cell so the markers cover them, and any other skill without a map ends the
            // attempt and resumes play.
            targetMap = VelneroNewDungeon.makeActionMap(attacker.shiroMapChara.mc);
            if (targetMap == null && !VelneroNewDungeon.IsAllArea(attacker.shiroMapChara.mc.skillID))
            {
                TargetAreaEnd();
                StopWhenBattle(false);
                return;
            }
            //全体攻撃なら、対象が反応するようにする
            if (targetMap == null)
            {
                targetMap = VelneroNewDungeon.MakeMagicMapOfAll();
            }
            MakeTargetMapEf(targetMap);
            // From here, Update polls for Select or Cancel through this handler.
            battleLoop += KeyWaitOfTargetArea;
        }

        static public void CloseTargetArea()
        {
            TargetGroundEf.on = false;
        }

        /// <summary>
        /// On Select, the skill needs its action gauge and enough SP. With targets found, the gauge
        /// is spent, the player also spends one AB, the battle starts with a message, and SP is
        /// spent last. Every path that starts no battle resumes play.
        /// </summary>
        static void KeyWaitOfTargetArea()
        {
            if (VelneroInput.Select())
            {
                //次の画面へ行くか、戻るか
                TargetAreaEnd();
                if (!targetarea_attacker.shiroMapChara.mc.isUseAG())
                {
                    StopWhenBattle(false);
                }
                else if (!targetarea_attacker.shiroMapChara.mc.isUseSp())
                {
                    AddMesWindow(Localize.GetLocalize("SPが足りない！"));
                    StopWhenBattle(false);
                }
                else
                {
                    CharaData[] targets = null;
                    if (!VelneroNewDungeon.IsAllArea(targetarea_attacker.shiroMapChara.mc.skillID))
                    {
                        targets = VelneroNewDungeon.makeTarget(targetarea_attacker.shiroMapChara.mc, targetMap);
                    }
                    else
                    {
                        targets = VelneroNewDungeon.makeTarget(targetarea_attacker.shiroMapChara.mc, null);
                    }

                    if (targets != null)
                    {
                        targetarea_attacker.shiroMapChara.mc.useAG();

                        //シロ、なら
                        if (targetarea_attacker.shiroMapChara.mc.type == ShiroMapChara.T_PLAYER)
                        {
                            Map.UseAB(1);
                        }

                        BattleSceneStart(targets, battleBarMode);

                        // Skill 1 gets the plain attack message; other skills get the casting
                        // message only when column 9 of the skill is 0.
                        if (targetarea_attacker.shiroMapChara.mc.skillID == 1)
                        {
                            AddMesWindow(targetarea_attacker.shiroMapChara.mc.name + Localize.GetLocalize("の攻撃！"));
                        }
                        else if (tempQVGA3_Canvas.gdStatic.l.getSkill(targetarea_attacker.shiroMapChara.mc.skillID, 9) == 0)
                        {
                            AddMesWindow(targetarea_attacker.shiroMapChara.mc.name 
                                + Localize.GetLocalize("は") 
                                + tempQVGA3_Canvas.gdStatic.l.getSkillS(targetarea_attacker.shiroMapChara.mc.skillID, 1) 
                                + Localize.GetLocalize("を唱えた！"));
                        }
                        targetarea_attacker.shiroMapChara.mc.useSp();
                    }
                    else
                    {
                        StopWhenBattle(false);
                    }
                }
            }
            else if (VelneroInput.Cancel())
            {
                TargetAreaEnd();
                StopWhenBattle(false);
            }
        }

        //既存魔法（ヘルプ）
        static private bool HelpMagic(CharaData attacker, Ctr.Mode mode)
        {
            if (mode != Ctr.Mode.MAGIC)
            {
                return false;
            }
            int page = tempQVGA3_Canvas.gdStatic.l.getSkill(attacker.shiroMapChara.mc.skillID, 9);
            if (page == 0)
            {
                return false;
            }

            //使用
            var mc = attacker.shiroMapChara.mc;
            Library l = tempQVGA3_Canvas.gdStatic.l;
            if (VelneroNewDungeon.isUseSkillSp(mc) && mc.isUseAG())
            {
                AddMesWindow(mc.name + Localize.GetLocalize("は") + l.getSkillS(mc.skillID, 1) + Localize.GetLocalize("を唱えた！"));
                mc.useAG();
                mc.useSp();

                Ctr.Magic(attacker, new CharaData[] { attacker });

                int velg = l.getSkill(mc.skillID, 9);
                if (velg == 1)
                {
                    //回復
                    int recoveryPoint = l.getSkill(mc.skillID, 8);
                    attacker.chara.Recover(recoveryPoint);
                }
                else if (velg == 2)
                {
                    //バフ魔法（味方のみ適用。敵の場合は不可視化魔法）
                    for (int i = 0; i < 4; i++)
                    {
                        int timing = l.getSkill(mc.skillID, 10 + i);
                        if (timing > 0)
                        {
                            if (i == 0)
                            {
                                // The multiplier shown is an integer division: a value of 200
                                // shows 2, and 150 shows 1.
                                AddMesWindow(Localize.GetLocalize("力が") + (timing / 100) + Localize.GetLocalize("倍になった！"));
                                mc.helpMagic(mc.skillID);
                            }
                            else if (i == 1)
                            {
                                AddMesWindow(Localize.GetLocalize("守が") + (timing / 100) + Localize.GetLocalize("倍になった！"));
                                mc.helpMagic(mc.skillID);
                            }
                            else if (i == 2)
                            {
                                AddMesWindow(Localize.GetLocalize("魔が") + (timing / 100) + Localize.GetLocalize("倍になった！"));
                                mc.helpMagic(mc.skillID);
                            }
                            else if (i == 3)
                            {
                                AddMesWindow(Localize.GetLocalize("アクションゲージの速度が上がった！"));
                                mc.helpMagic(mc.skillID);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Drops every battleLoop handler, not only KeyWaitOfTargetArea.
        /// </summary>
        static private void TargetAreaEnd()
        {
            CloseTargetArea();
            battleLoop = null;
        }

        static private Battle.TargetGroundEf targetGroundTemp;
        /// <summary>
        /// Each row holds one cell as [x, y], and one marker is made per row.
        /// </summary>
        static private void MakeTargetMapEf(int[][] map)
        {
            TargetGroundEf.on = true;
            for (int i = 0; i < map.Length; i++)
            {
                MakeTargetMapEfSub(map[i][0], map[i][1]);
            }
        }

        static private void MakeTargetMapEfSub(int x, int y)
        {
            if (targetGroundTemp == null)
            {
                targetGroundTemp = ((GameObject)MyWork.loadRStatic(PATH_BATTLE + "TargetGroundEf")).GetComponent<TargetGroundEf>();
            }
            GameObject o = Instantiate(targetGroundTemp.gameObject);
            o.transform.localScale = Vector3.one;
            // Markers are placed by world position at (x, 0, -y), while tiles use a local position
            // under Layer_map.
            o.transform.position = new Vector3(x, 0, -y);
            o.SetActive(true);
        }

        static private Ctr battleBar;
        static private Ctr.Mode battleBarMode;
        /// <summary>
        /// Only one bar at a time: the call returns while battleBar is set, and InitReset clears it
        /// for a new floor.
        /// </summary>
        static private void StartBattleBar(CharaData[] targets, Ctr.Mode mode, CharaData attacker)
        {
            if (battleBar != null) return;

            Map.SE(Map.PATH_SHIRO_SOUND_SE + "ab_start");

            GameObject o = MyWork.loadInstantiateUIStatic(Map.PATH_BATTLE + "BattleBar", Layer_battle_static);
            Ctr c = o.GetComponent<Ctr>();

            c.Init(mode, playerStatic, targets, attacker);
            battleBar = c;
        }

        static public void CounterEf()
        {
            MyWork.loadInstantiateLocalStatic(PATH_BATTLE + "CounterEf", Layer_BattleEf_static, Vector3.zero);
        }

        /// <summary>
        /// Returns the effect's TimeDestroy time so the caller can wait out the effect.
        /// </summary>
        static public float SpecialEf(int level)
        {
            GameObject o = MyWork.loadInstantiateLocalStatic(PATH_BATTLE + "SpecialEf"+level, Layer_BattleEf_static, Vector3.zero);
            return o.GetComponent<TimeDestroy>().time;
        }
        
        public PostProcessingBehaviour postEffect;
        static public PostProcessingBehaviour postEffectStatic;
        public GameObject postTarget;
        static private GameObject postTargetStatic;
        /// <summary>
        /// Focuses on postTarget's distance from the main camera. The aperture scales with screen
        /// height, so a 768-pixel screen gets 1.0 and a 1536-pixel screen gets 2.0. The settings
        /// are copied into a local, changed, and written back as a whole.
        /// </summary>
        static public void SetDepthOfField()
        {
            var depthOfField = postEffectStatic.profile.depthOfField;
            var smsetting = depthOfField.settings;

            smsetting.focusDistance =  Vector3.Distance(postTargetStatic.transform.position, Camera.main.transform.position);
            smsetting.aperture = Mathf.Clamp(2f * (Screen.height / 1536f), 0, int.MaxValue);

            postEffectStatic.profile.depthOfField.settings = smsetting;
        }

        #endregion

        #region UI

        static public void AddMesWindow(string text)
        {
            mesWindowStatic.Add(text);
        }

        static public void ShowNextFloorUI()
        {
            GameObject o = MyWork.loadInstantiateUIStatic("3DDungeon/UI/NextFloor", Layer_InfoBar_static);
        }

        /// <summary>
        /// The prompt is created under the info bar layer and receives the yes callback.
        /// </summary>
        static public void ShowYesNoBar(string title, Action yes)
        {
            GameObject o = MyWork.loadInstantiateUIStatic(Map.PATH_UI + "YesNo", Layer_InfoBar_static);
            YesNo yn = o.GetComponent<YesNo>();
            yn.Init(title, yes);
        }

        static public void SetScore(int score)
        {
            scoreStatic.SetNumByCount(score);
        }

        static public void SetFace(PlayerPara.Face f)
        {
            playerParaStatic.SetFace(f);
        }
        static public void SetFaceThenReturn(PlayerPara.Face f)
        {
            playerParaStatic.SetFaceThenReturn(f, 0.5f);
        }

        /// <summary>
        /// Spends nothing and returns false when the player cannot pay num.
        /// </summary>
        static public bool UseAB(int num)
        {
            if (!playerParaStatic.IsUseAB(num))
            {
                return false;
            }
            playerParaStatic.UseAB(num);
            return true;
        }

        static public void ChangeSkill(SkillPlate.SkillType type, int sp)
        {
            skillPlateStatic.Change(type, sp);
            CharaCtr.ChangeOKButtonIcon(type, false);
        }

        static public void ChangeActiveSkill()
        {
            VelneroNewDungeon.ChangeActiveSkill(skillPlateStatic);
            SkillPlate.SkillType type = VelneroNewDungeon.GetSkillType(tempQVGA3_Canvas.gdStatic.p.skillID);
            CharaCtr.ChangeOKButtonIcon(type, false);
        }

        #endregion

        #region Sound
        /// <summary>
        /// With a GameData object present, all sound goes through My.GameData. Without one, two
        /// AudioSources are added to this object, and the BGM source loops.
        /// </summary>
        void InitSound()
        {
            if (GameObject.Find("GameData") != null)
            {
                sound_map = false;
            }
            else
            {
                sound_map = true;
                sound_audio_se = gameObject.AddComponent<AudioSource>();
                sound_audio_bgm = gameObject.AddComponent<AudioSource>();
                sound_audio_bgm.loop = true;
            }
        }
        
        static private bool sound_map;
        static private AudioSource sound_audio_se;
        static private AudioSource sound_audio_bgm;
        static private string bgmLastPath = "";

        static public void BGM(string path)
        {
            // The path is recorded even if nothing plays, so BattleBgmOff can go back to it. The
            // AudioClip overload records nothing.
            bgmLastPath = path;
            if (!sound_map)
            {
                My.GameData.BGM(path);
            }
            else
            {
                if (sound_audio_bgm == null)
                {
                    return;
                }
                sound_audio_bgm.clip = (AudioClip)MyWork.loadRStatic(path);
                sound_audio_bgm.Play();
            }
        }


        static public void SE(string path)
        {
            if (!sound_map)
            {
                My.GameData.SE(path);
            }
            else
            {
                if (sound_audio_se == null)
                {
                    return;
                }
                // PlayOneShot lets effects overlap on the one source.
                sound_audio_se.PlayOneShot((AudioClip)MyWork.loadRStatic(path));
            }
        }
        static public void BGM(AudioClip clip)
        {
            
            if (!sound_map)
            {
                My.GameData.BGM(clip);
            }
            else
            {
                if (sound_audio_bgm == null)
                {
                    return;
                }
                sound_audio_bgm.clip = clip;
                sound_audio_bgm.Play();
            }
        }

        static public void SE(AudioClip clip)
        {
            if (!sound_map)
            {
                My.GameData.SE(clip);
            }
            else
            {
                if (sound_audio_se == null)
                {
                    return;
                }
                sound_audio_se.PlayOneShot(clip);
            }
        }

        static public void SE_Select()
        {
            SE(PATH_SHIRO_SOUND_SE + "select");
        }
        static public void SE_Cancel()
        {
            SE(PATH_SHIRO_SOUND_SE + "cancel");
        }
        static public void SE_Carsol()
        {
            SE(PATH_SHIRO_SOUND_SE + "carsol");
        }

        /// <summary>
        /// Cleared at each Init so a new floor starts without battle music.
        /// </summary>
        private void InitBattleBGM()
        {
            battleBgmOn = false;
            battleBgm_lastbgm = string.Empty;
        }

        static bool battleBgmOn = false;
        static string battleBgm_lastbgm = string.Empty;
        /// <summary>
        /// Later calls are ignored while battle music is on. The current BGM path is saved and a
        /// track is picked by floor: on a multiple of 10 with the boss alive, floor 300 gets
        /// lastboss, other multiples of 100 get boss100, and the rest get buttle_boss1. For
        /// example, floor 120 gets buttle_boss1 and floor 57 gets buttle1.
        /// </summary>
        static public void BattleBgm()
        {
            if (battleBgmOn)
            {
                return;
            }
            battleBgmOn = true;

            battleBgm_lastbgm = bgmLastPath;
            string[] bgmpath = { "buttle1", "buttle_boss1", "boss100", "lastboss" };
            
            var gd = tempQVGA3_Canvas.gdStatic;
            var bgmIndex = 0;
            if(gd.dangeonF % 10 == 0 && !Dangeon.isKilledBoss())
            {
                if(gd.dangeonF == 300)
                {
                    bgmIndex = 3;
                }
                else if (gd.dangeonF % 100 == 0)
                {
                    bgmIndex = 2;
                }
                else
                {
                    bgmIndex = 1;
                }
            }
            else
            {
                bgmIndex = 0;
            }
            Map.BGM(Map.PATH_SHIRO_SOUND_BGM + bgmpath[bgmIndex]);
        }

        /// <summary>
        /// Battle music stays on while any character on the floor still has playerTracking set;
        /// otherwise the saved BGM returns.
        /// </summary>
        static public void BattleBgmOff()
        {
            if (!battleBgmOn)
            {
                return;
            }
            foreach(CharaData cd in Map.l_chara)
            {
                if (cd.playerTracking)
                {
                    return;
                }
            }
            battleBgmOn = false;
            Map.BGM(battleBgm_lastbgm);
        }

        #endregion

        private delegate void BattleLoop();
        /// <summary>
        /// Handlers added here run every frame from Update until they remove themselves or
        /// TargetAreaEnd clears them.
        /// </summary>
        static private BattleLoop battleLoop;
        static private BattleLoop bp;
        static private BattleLoop bq;
        static private BattleLoop br;
        static private BattleLoop bs;
        static private BattleLoop bt;
        /// <summary>
        /// Signature of the per-frame menu handler that OpenMenu builds and EndSubMenu clears.
        /// </summary>
        private delegate void MenuLoop();
    }
}
