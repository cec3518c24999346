/*
 * Draws a minimap on a UI canvas. NaviMap paints the static terrain into a 100x100 point-filtered
 * texture, places clone markers for fixed objects and moving characters, and scrolls the map so
 * the player stays centred. GetPos turns map cells into anchored UI positions, with the map
 * centred on the origin and y growing downwards. Every marker uses GetPos, so Init(map, player)
 * must run first to set the static map size. DrawStatic only records a tile change, and Update
 * applies it later. ChangeDisplay cycles the panel through normal, full-screen and hidden views.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


namespace NewDungeon
{
    namespace Navi
    {
        /// <summary>
        /// Minimap marker for one character. NORMAL markers follow their CharaData position;
        /// TRACKING markers stay at their parent's origin.
        /// </summary>
        public class MoveChara : MonoBehaviour
        {
            RectTransform r;
            public CharaData cd;

            public enum Mode
            {
                NORMAL,
                TRACKING
            }
            Mode mode;
            // Use this for initialization
            void Start()
            {

            }

            // Update is called once per frame
            void Update()
            {
                Up();
            }

            public void Init(CharaData cd, Mode mode)
            {
                this.cd = cd;
                r = GetComponent<RectTransform>();
                this.mode = mode;
                if( mode == Mode.NORMAL)
                {
                    SetPos();
                }
                else
                {
                    r.anchoredPosition = Vector2.zero;
                }
            }

            /// <summary>
            /// Adds up frame time so that NORMAL markers move at most once every 0.5 seconds
            /// instead of every frame.
            /// </summary>
            float skip;
            void Up()
            {
                if (mode == Mode.TRACKING) return;
                skip += Time.deltaTime;
                if (skip < 0.5f) return;
                skip = 0f;
                SetPos();
            }

            void SetPos()
            {
                // When the CharaData reference is null, the marker destroys its own GameObject.
                if (cd == null)
                {
                    Destroy(gameObject);
                    return;
                }
                // Positions are in unscaled map cells. The parent container is scaled by mapScale
                // in NaviMap.Start.
                r.anchoredPosition3D = NaviMap.GetPos(cd.x, cd.y);
            }
        }

        public class NaviMap : MonoBehaviour
        {
            public Image img;
            public Image imgMove;
            public RectTransform mapSetrTra;
            public MoveChara player;

            /// <summary>
            /// Enemy markers, looked up by CharaData reference in RemoveEnemy.
            /// </summary>
            List<MoveChara> l_enemy = new List<MoveChara>();
            public MoveChara enemyBase;
            public MoveChara bossBase;

            /// <summary>
            /// Fixed-object markers, looked up by map cell in RemoveObject.
            /// </summary>
            List<NoMoveTip> l_object = new List<NoMoveTip>();
            /// <summary>
            /// Template markers indexed by TipType. Each clone is parented next to its template.
            /// </summary>
            public RectTransform[] noMoveTip;
            public RectTransform mapRTra;
            public GameObject obGuard;
            RectTransform playerRTra;
            public CanvasScaler canvasScaler;

            private Texture2D tex;
            /// <summary>
            /// Static because the static GetPos reads them for every marker. The values come from
            /// the last Init(map, player) call.
            /// </summary>
            private static int mapW;
            private static int mapH;
            private static int startX;
            private static int startY;


            /// <summary>
            /// Scale of the map container. TrackingPlayer multiplies GetPos by the same factor so
            /// the scroll target matches.
            /// </summary>
            static float mapScale=10f;
            // Use this for initialization
            void Start()
            {
                mapSetrTra.localScale = Vector3.one * mapScale;
                playerRTra = player.GetComponent<RectTransform>();
                rtra = GetComponent<RectTransform>();
                // The starting position is kept so ToHide can restore the panel after the
                // full-screen move.
                basePos = rtra.anchoredPosition3D;
                
            }

            RectTransform rtra;

            // Update is called once per frame
            void Update()
            {
                // Each frame scrolls toward the player and applies at most one pending DrawStatic
                // request.
                TrackingPlayer();
                DrawByDrawStatic();
            }

            /// <summary>
            /// Builds a fully transparent texture, so cells that are never painted stay invisible.
            /// Point filtering keeps each cell a hard-edged pixel.
            /// </summary>
            void Init()
            {
                tex = new Texture2D(100, 100);
                var colorlist = new Color[tex.width * tex.height];
                for (int i = 0; i < colorlist.Length; i++)
                {
                    colorlist[i] = Color.clear;
                }
                tex.filterMode = FilterMode.Point;
                tex.SetPixels(colorlist);
                tex.Apply();
                img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
            }

            public enum DisplayMode
            {
                NORMAL,
                FULL,
                HIDE
            }

            /// <summary>
            /// These values index both the tips colour table and the noMoveTip template array, so
            /// their order must match both.
            /// </summary>
            public enum TipType
            {
                None,
                Block,
                WalkOK,
                Ground,
                Search,
                Steps,
                Item,
                Enemy,
                Player
            }

            /// <param name="player">プレイヤーのチャラデータをセット</param>
            public void Init(int[][] map, CharaData player)
            {
                // mapW is the length of the first index (x) and mapH the length of the second (y).
                // Column lengths are all read from map[0].
                mapW = map.Length;
                mapH = map[0].Length;
                // TrackingPlayer reads player.cd on every Update, so this marker must be
                // initialised before those frames.
                this.player.Init(player, MoveChara.Mode.NORMAL);
                Init();
                MapAllDraw(map, tex);
            }
            /// <summary>
            /// One colour per TipType, in enum order. None is transparent and Block is translucent
            /// black.
            /// </summary>
            Color[] tips = new Color[]
			{
				Color.clear,				//None
				new Color(0f,0f,0f,150f/255f),		//Block
				new Color(60f/255f,120f/255f,200f/255f),	    //WalkOK
				new Color(40f/255f,70f/255f,150f/255f),		//Ground
				new Color(100f/255f,170f/255f,100f/255f),	//Search
				new Color(255f/255f,230f/255f,120f/255f),	//Steps
				new Color(0f,255f/255f,50f/255f),	//Item
				new Color(255f/255f, 130f/255f,30f/255f),	//Enemy
				Color.red,					//Player

			};

            void MapAllDraw(int[][] map, Texture2D tex)
            {
                // Covers only the map area. Cells left at the default Color are (0,0,0,0), which
                // is transparent.
                Color[] c = new Color[map.Length * map[0].Length];
                for (int x = 0; x < map.Length; x++)
                {
                    for (int y = 0; y < map[0].Length; y++)
                    {
                        Map.MapType mt = Map.GetMapType(map[x][y]);
                        // Poison tiles are drawn in the ground colour.
                        if (mt == Map.MapType.Poison) mt = Map.MapType.Ground;
                        // Row is flipped so map y grows downwards on the texture: with mapH 20 and
                        // y 0, the row is 19.
                        int n = (mapH - 1 - y) * (map.Length) + x;
                        Color co = Color.clear;
                        switch (mt)
                        {
                            case Map.MapType.Ground:
                                co = tips[(int)TipType.Ground];
                                break;
                            case Map.MapType.Search:
                                co = tips[(int)TipType.Search];
                                // Search tiles also get a fixed marker that has no map item.
                                AddObject(null, TipType.Search, x, y);
                                break;
                            default:
                                break;
                        }
                        // Only ground and search cells get a colour. All other cells keep the
                        // transparent default.
                        if (co == Color.clear) continue;
                        c[n] = co;
                    }
                }
                // Centres the map in the texture. A 60x40 map in the 100-pixel texture gives
                // startX 20 and startY 30.
                startX = (tex.width - map.Length) / 2;
                startY = (tex.height - map[0].Length) / 2;
                // The block width is map.Length, which matches the x + row * map.Length index used
                // to fill the buffer.
                tex.SetPixels(startX, startY, map.Length, map[0].Length, c);
                tex.Apply();
            }

            /// <summary>
            /// Holds a single pending draw request. Only the most recent one is kept until the next
            /// Update.
            /// </summary>
            private struct drawstatic
            {
                public TipType tip;
                public int x;
                public int y;
            }

            static bool drawstatic_on = false;
            static drawstatic drawstatic_d;

            /// <summary>
            /// スレッドから呼ぶ場合はこちら変数代入だけ
            /// </summary>
            public static void DrawStatic(TipType t,int x,int y)
            {
                // Each call overwrites any request that has not been drawn yet, so several calls
                // in one frame leave only the last.
                drawstatic_on = true;
                drawstatic d;
                d.tip = t;
                d.x = x;
                d.y = y;
                drawstatic_d = d;
            }

            //スレッドが使えないのでUpdateで呼んで読み込む
            void DrawByDrawStatic()
            {
                if (!drawstatic_on) return;
                // The flag is cleared before drawing, so a request stored during Draw is picked up
                // on the next frame.
                drawstatic_on = false;
                Draw(drawstatic_d.tip, drawstatic_d.x, drawstatic_d.y);
            }

            public void Draw(TipType t, int x, int y)
            {
                Texture2D tex = this.tex;
                // Uses the same vertical flip as MapAllDraw plus the centring offset. Cell (2, 0)
                // on a 20-high map with startX and startY of 40 reads pixel (42, 59).
                Color c = tex.GetPixel(startX + x, startY + mapH - 1 - y);
                // Skips Apply, which uploads the whole texture, when the pixel already has the
                // target colour.
                if (c == tips[(int)t]) return;
                tex.SetPixel(startX + x, startY + mapH - 1 - y, tips[(int)t]);
                tex.Apply();

            }

            public static Vector3 GetPos(int x, int y)
            {
                // Centres the map on the origin with y flipped. On a 40x20 map, cell (0, 0) maps
                // to (-20, 10) and cell (40, 20) to (20, -10).
                return new Vector3(-mapW * 1f / 2f + x, mapH * 1f / 2f - y, 0);
            }

            public void AddObject(ShiroMapItem item, TipType t, int x, int y)
            {
                // SetParent keeps the world transform by default, so the clone's scale is reset to
                // one afterwards.
                GameObject g = Instantiate(noMoveTip[(int)t].gameObject);
                g.transform.SetParent(noMoveTip[(int)t].parent);
                g.transform.localScale = Vector3.one;
                NoMoveTip n = g.GetComponent<NoMoveTip>();
                n.Init(item, x, y);
                g.SetActive(true);
                l_object.Add(n);
            }

            public void RemoveObject(int x,int y)
            {
                foreach(NoMoveTip n in l_object)
                {
                    if (n.x==x && n.y == y)
                    {
                        Destroy(n.gameObject);
                        // The break right after Remove stops the enumeration, so only the first
                        // marker at that cell is removed.
                        l_object.Remove(n);
                        break;
                    }
                }
            }

            public void AddEnemy(CharaData cd)
            {
                GameObject use_go = enemyBase.gameObject;
                // Bosses use their own template. All enemy markers follow their data in NORMAL
                // mode.
                if (cd.shiroMapChara.mc.boss)
                {
                    use_go = bossBase.gameObject;
                }
                GameObject g = Instantiate(use_go);
                g.transform.SetParent(use_go.transform.parent);
                g.transform.localScale = Vector3.one;
                MoveChara m = g.GetComponent<MoveChara>();
                m.Init(cd, MoveChara.Mode.NORMAL);
                g.SetActive(true);
                l_enemy.Add(m);
            }

            public void RemoveEnemy(CharaData cd)
            {
                foreach (MoveChara m in l_enemy)
                {
                    if (m.cd == cd)
                    {
                        Destroy(m.gameObject);
                        l_enemy.Remove(m);
                        break;
                    }
                }
            }
        
            float trackingplayer_skip;
            void TrackingPlayer()
            {
                // Scroll steps run at most every 0.15 seconds. Each step uses only the current
                // frame's deltaTime, so at 60 fps one step moves at most about 16.7 units.
                trackingplayer_skip += Time.deltaTime;
                if (trackingplayer_skip < 0.15f) return;
                trackingplayer_skip = 0f;
                // The target is the player's cell position negated and scaled, which brings that
                // cell to the container's origin.
                mapSetrTra.anchoredPosition = Vector2.MoveTowards(mapSetrTra.anchoredPosition, GetPos(player.cd.x, player.cd.y) * -1f * mapScale, 1000f * Time.deltaTime);
            }

            DisplayMode displayMode;
            IEnumerator toFull;
            public void ChangeDisplay()
            {
                // Cycles NORMAL, FULL, HIDE, then back to NORMAL. The index wraps at 3, the number
                // of DisplayMode values.
                int n = (int)displayMode + 1;
                if (n >= 3) n = 0;
                displayMode = (DisplayMode)n;
                Map.SE(Map.PATH_SHIRO_SOUND_SE + "select");
                // Stops any running full-screen animation so it cannot keep moving the panel after
                // the mode changes.
                if (toFull != null) StopCoroutine(toFull);
                switch (displayMode)
                {
                    case DisplayMode.NORMAL:
                        ToNormal();
                        break;
                    case DisplayMode.FULL:
                        toFull = ToFull();
                        StartCoroutine(toFull);
                        break;
                    case DisplayMode.HIDE:
                        ToHide();
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// The cycle reaches NORMAL only from HIDE, which has already restored position and
            /// scale, so only visibility changes here.
            /// </summary>
            void ToNormal()
            {
                mapRTra.gameObject.SetActive(true);
                obGuard.SetActive(false);
            }

            IEnumerator ToFull()
            {
                // Map.AllStop(true) here and AllStop(false) in ToHide bracket the full-screen
                // view, with obGuard shown in between.
                Map.AllStop(true);
                obGuard.SetActive(true);
                mapRTra.gameObject.SetActive(true);
                float actual = Screen.height * 1f / Screen.width;
                float vertual = canvasScaler.referenceResolution.y / canvasScaler.referenceResolution.x;
                // addHeight is the extra canvas height when the screen is taller than the
                // reference aspect. With a 1080x1920 reference on a 1080x2400 screen, it is (2.222
                // - 1.778) * 1080, about 480, so the target y is -1200.
                float addHeight = (actual - vertual) * canvasScaler.referenceResolution.x;
                Vector3 targetPos = new Vector3(-canvasScaler.referenceResolution.x / 2f, -(canvasScaler.referenceResolution.y + addHeight) / 2f, 0f);
                Vector3 targetScale = Vector3.one * 4;
                float move_speed = 10000f;
                float scale_speed = 100f;
                while (true)
                {
                    rtra.anchoredPosition3D = Vector3.MoveTowards(rtra.anchoredPosition3D, targetPos, move_speed * Time.deltaTime);
                    rtra.localScale = Vector3.MoveTowards(rtra.localScale, targetScale, scale_speed * Time.deltaTime);
                    // The loop ends once both position and scale are within 0.01 of their targets.
                    if (Vector3.Distance(rtra.anchoredPosition3D, targetPos) < 0.01f && Vector3.Distance(rtra.localScale, targetScale) < 0.01f)
                    {
                        break;
                    }
                    yield return null;
                }
            }

            Vector3 basePos;
            void ToHide()
            {
                Map.AllStop(false);
                obGuard.SetActive(false);
                // Puts the panel back where Start found it, at unit scale, before hiding the map.
                rtra.anchoredPosition = basePos;
                rtra.localScale = Vector3.one;
                mapRTra.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Marker for a fixed object at one map cell. Its x and y are stored so RemoveObject can
        /// find it.
        /// </summary>
        public class NoMoveTip : MonoBehaviour
        {
            public ShiroMapItem mapItem;
            public int x;
            public int y;
            RectTransform rect;
            public void Init(ShiroMapItem item,int x,int y)
            {
                mapItem = item;
                this.x = x;
                this.y = y;
                rect = GetComponent<RectTransform>();
                rect.anchoredPosition3D = NaviMap.GetPos(x, y);
            }

            // Use this for initialization
            void Start()
            {

            }

            // Update is called once per frame
            void Update()
            {

            }

        }
    }
}
