/*
 * Builds the dungeon floor's object tree by hand, wiring each controller's fields to the UI,
 * camera, lights and template objects it reads, and registers blank prefabs under the resource
 * paths the map loads from. Build stores the floor in the shared game data and registers scene
 * builders, so a later change back to the dungeon scene rebuilds from that stored floor. Show
 * finds objects by name and prints the floor as text: player stats, music, darkness, mini map, a
 * 7x7 grid around the player, nearby enemies, battle bar, points, messages and open popups. When
 * no floor is built, Show hands over to the home scene's report or prints no floor.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using NewDungeon;
using NewDungeon.Navi;
using NewDungeon.UI;

/// <summary>
/// The 3D dungeon scene as the editor holds it: "GameData" (kept through loads), "GameCtr", "MainCtr" with the floor
/// controller, "Map", "PlayerChara" with the camera looking down on it, "Layer_Map", the canvas (mini map, player
/// panel, messages, skill plate, quality settings, menu, pad, wipe and loading screen), and the prefabs the map loads.
/// </summary>
public static class DungeonScene
{
    public static int Floor = 1;

    public static void Build(int floor)
    {
        // AppearPlate is one of the paths RegisterPrefabs registers, so the whole set is
        // registered only when that path does not already load.
        if (Resources.Load(Map.PATH_MAP + "Common/AppearPlate") == null) RegisterPrefabs();
        EngineHost.RegisterScene(HomeCtr.DUNGEON_SCENE, () => Build(tempQVGA3_Canvas.gdStatic.dangeonF));
        EngineHost.RegisterScene(HomeCtr.HOME_SCENE, () => HomeScene.Build("dan"));
        // Both game-data holders are created only when missing, so repeated Build calls reuse the
        // existing ones and keep their state.
        if (GameObject.Find("GameData") == null) new GameObject("GameData").AddComponent<My.GameData>();
        if (tempQVGA3_Canvas.gdStatic == null) tempQVGA3_Canvas.gdStatic = new GameData();
        tempQVGA3_Canvas.gdStatic.dangeonF = floor;

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(CanvasScaler));
        GameMain gameMain = new GameObject("GameCtr").AddComponent<GameMain>();
        // The loading screen is a child of the canvas; the same instance is handed to the map at
        // the end of Build.
        gameMain.nowloading = UI(canvas, "NowLoading", typeof(Image)).AddComponent<NowLoading>();

        GameObject layerMap = new GameObject("Layer_Map");
        Map map = new GameObject("Map").AddComponent<Map>();
        map.Layer_map = layerMap;
        // The battle, battle-effect and info-bar layers are canvas children, so battle UI spawned
        // into them draws on the canvas.
        map.Layer_battle = UI(canvas, "Layer_battle").transform;
        map.Layer_BattleEf = UI(canvas, "Layer_BattleEf").transform;
        map.Layer_InfoBar = UI(canvas, "Layer_InfoBar").transform;
        map.canvasScaler = canvas.GetComponent<CanvasScaler>();

        // the player, the camera rig that follows it, and the enemy every enemy is copied from
        GameObject player = Chara("PlayerChara", 1);
        player.AddComponent<CharaCtr>();
        map.player = player.transform;
        // The player is also the target the post-processing follows.
        map.postTarget = player;
        GameObject ball = Child(player, "CameraBall");
        map.cameraBall = ball.transform;
        // The camera hangs under CameraBall, which hangs under the player, so it moves with the
        // player; 8 up and 6 back, tilted 50 degrees about x, it looks down on the player from
        // behind.
        GameObject cam = Child(ball, "Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 8f, -6f);
        cam.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);
        map.postEffect = cam.AddComponent<PostProcessingBehaviour>();
        map.postEffect.profile = new PostProcessingProfile();
        GameObject sample = Chara("CharaSample", 1);
        sample.AddComponent<Enemy>();
        // Kept inactive so the template's Enemy script does not run and it is not drawn; the map
        // copies it for each enemy.
        sample.SetActive(false);
        map.charaSample = sample;

        // darkness: the sun, the player's light and the dark overlay
        NewDungeon.Gimic.Dark.Dark dark = new GameObject("Dark").AddComponent<NewDungeon.Gimic.Dark.Dark>();
        dark.dictional = new GameObject("Directional Light").AddComponent<Light>();
        // The point light is a child of the player so it moves with it; it starts off.
        dark.light = Child(player, "Point Light", typeof(Light)).GetComponent<Light>();
        dark.light.gameObject.SetActive(false);
        dark.dark = new Material((Shader)null);
        dark.lightMin = 0.5f;
        dark.lightMax = 2f;
        dark.darkMin = 0.9f;
        dark.darkMax = 0.5f;
        // The darkness object starts inactive, so Show prints no darkness until something turns it
        // on.
        dark.gameObject.SetActive(false);

        VelneroNewDungeon vnd = new GameObject("MainCtr").AddComponent<VelneroNewDungeon>();
        vnd.mapCtr = map;
        vnd.darkSys = dark;

        // the player panel, messages, skill plate, floor and score
        PlayerPara para = UI(canvas, "PlayerPara").AddComponent<PlayerPara>();
        para.hp = HP(para.gameObject, "HP");
        para.sp = HP(para.gameObject, "SP");
        para.ab = UI(para.gameObject, "AB", typeof(Image)).AddComponent<Gauge>();
        para.face = UI(para.gameObject, "Face", typeof(Image)).GetComponent<Image>();
        // One blank sprite per Face name, so every Face value indexes inside the array; the skill
        // icons below follow the same rule with SkillType.
        para.faces = Sprites(Enum.GetNames(typeof(PlayerPara.Face)).Length);
        map.playerPara = para;
        MesWindow mes = UI(canvas, "MesWindow").AddComponent<MesWindow>();
        mes.text = UI(mes.gameObject, "Text", typeof(Text)).GetComponent<Text>();
        map.mesWindow = mes;
        SkillPlate plate = UI(canvas, "SkillPlate").AddComponent<SkillPlate>();
        plate.icon = UI(plate.gameObject, "Icon", typeof(Image)).GetComponent<Image>();
        plate.icons = Sprites(Enum.GetNames(typeof(SkillPlate.SkillType)).Length);
        plate.spText = UI(plate.gameObject, "SP", typeof(Text)).GetComponent<Text>();
        map.skillPlate = plate;
        // Floor counter with 3 digits and score with 8, both starting at 0 through Num.
        map.floorNum = Num(canvas, "FloorNum", 3);
        map.score = Num(canvas, "Score", 8);

        map.navi = MiniMap(canvas);
        map.qualitySettings = Quality(canvas);
        map.menu = UI(canvas, "Menu").AddComponent<NewDungeon.UI.Menu.Ctr>();
        // One Text per MenuType name except the first, each named after its entry; Show marks the
        // white one as chosen.
        map.menu.entries = Enum.GetNames(typeof(Map.MenuType)).Skip(1).Select(t => UI(map.menu.gameObject, t, typeof(Text)).GetComponent<Text>()).ToArray();
        map.menu.gameObject.SetActive(false);
        Supply supply = UI(canvas, "Supply").AddComponent<Supply>();
        supply.window = UI(supply.gameObject, "Window", typeof(Image));
        supply.text = UI(supply.window, "Text", typeof(Text)).GetComponent<Text>();
        // The supply popup's window starts hidden, and Show prints the supply text only while it
        // is active.
        supply.window.SetActive(false);
        map.subButtons = UI(canvas, "SubButtons");
        map.subButtons.SetActive(false);

        // the on-screen pad (shown on phones) with the OK button that shows the skill
        CharaCtr ctr = player.GetComponent<CharaCtr>();
        ctr.virtualPad = UI(canvas, "VirtualPad");
        ctr.virtualPad.AddComponent<VelneroVirtualPad>();
        GameObject ok = UI(ctr.virtualPad, "OKButton", typeof(Image));
        ok.AddComponent<VirtualPadPositioning>();
        ctr.OKButtonImg = ok.GetComponent<Image>();
        ctr.OKButtonText = UI(ok, "Text", typeof(Text)).GetComponent<Text>();
        // Twenty-one blank icons for the OK button.
        ctr.OKButtonIcons = Sprites(21);

        // the phone screen the old menus draw on (its first child), the wipe and the loading cover on top
        map.originalScreen = UI(canvas, "OriginalScreen", typeof(Image)).GetComponent<Image>();
        UI(map.originalScreen.gameObject, "MenuScreen").SetActive(false);
        map.wipeHole = UI(canvas, "Wipe").AddComponent<MyPost.Wipe.HoleUIImage>();
        // The wipe gets a Hole child whose RectTransform is handed to it.
        map.wipeHole.hole = UI(map.wipeHole.gameObject, "Hole").GetComponent<RectTransform>();
        map.nowloading = gameMain.nowloading;
    }

    // A character: controller, walk animation, the sprite under CharaSet.
    static GameObject Chara(string name, int charaID)
    {
        // A 0.3 radius controller; the character's sprite hangs under CharaSet, raised 0.5 so it
        // stands on the ground.
        GameObject g = new GameObject(name, typeof(CharacterController));
        g.GetComponent<CharacterController>().radius = 0.3f;
        NewDungeon.Chara c = g.AddComponent<NewDungeon.Chara>();
        c.charaSet = Child(g, "CharaSet").transform;
        c.sRend = Child(c.charaSet.gameObject, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        c.sRend.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        // the sprite the character is made from, as an editor prefab carries it before DotAnime's first frame
        c.sRend.sprite = Sprite.Create(Resources.Load<Texture2D>("ShiroMini/res_fix/img/dangeon/c" + charaID), new Rect(0, 0, 32, 32), Vector2.one / 2);
        // DotAnime draws onto the same SpriteRenderer the character holds.
        DotAnime anime = g.AddComponent<DotAnime>();
        anime.charaID = charaID;
        anime.sr = c.sRend;
        return g;
    }

    static NaviMap MiniMap(GameObject canvas)
    {
        NaviMap navi = UI(canvas, "MiniMap").AddComponent<NaviMap>();
        navi.canvasScaler = canvas.GetComponent<CanvasScaler>();
        // The map image, the walked overlay, the markers and the tips all sit under MapSet, so
        // moving MapSet moves them together; Show counts markers among MapSet's children.
        GameObject mapR = UI(navi.gameObject, "Map");
        navi.mapRTra = mapR.GetComponent<RectTransform>();
        GameObject set = UI(mapR, "MapSet");
        navi.mapSetrTra = set.GetComponent<RectTransform>();
        navi.img = UI(set, "MapImage", typeof(Image)).GetComponent<Image>();
        navi.imgMove = UI(set, "MapMove", typeof(Image)).GetComponent<Image>();
        navi.player = UI(set, "Player", typeof(Image)).AddComponent<MoveChara>();
        navi.enemyBase = UI(set, "Enemy", typeof(Image)).AddComponent<MoveChara>();
        // Enemy and boss markers are inactive templates; Show counts only active children, so only
        // their copies appear as marks.
        navi.enemyBase.gameObject.SetActive(false);
        navi.bossBase = UI(set, "Boss", typeof(Image)).AddComponent<MoveChara>();
        navi.bossBase.gameObject.SetActive(false);
        string[] tips = Enum.GetNames(typeof(NaviMap.TipType));
        navi.noMoveTip = new RectTransform[tips.Length];
        // One inactive tip per TipType name, stored at the enum's index so a tip type finds its
        // own marker.
        for (int i = 0; i < tips.Length; i++)
        {
            GameObject tip = UI(set, tips[i], typeof(Image));
            tip.AddComponent<NoMoveTip>();
            tip.SetActive(false);
            navi.noMoveTip[i] = tip.GetComponent<RectTransform>();
        }
        navi.obGuard = UI(navi.gameObject, "Guard", typeof(Image));
        navi.obGuard.SetActive(false);
        return navi;
    }

    static NewDungeon.QualitySettings Quality(GameObject canvas)
    {
        NewDungeon.QualitySettings q = UI(canvas, "QualitySettings").AddComponent<NewDungeon.QualitySettings>();
        // Sliders run from 0 to the given max in whole steps: post, level and tier 0 to 2,
        // resolution and frame rate 0 to 1; resolution sits inside its own row object.
        q.post = Slider(q.gameObject, "Post", 2);
        q.resolution = Slider(UI(q.gameObject, "ResolutionRow"), "Resolution", 1);
        q.framerate = Slider(q.gameObject, "Framerate", 1);
        q.level = Slider(q.gameObject, "Level", 2);
        q.tier = Slider(q.gameObject, "Tier", 2);
        q.gameObject.SetActive(false);
        return q;
    }

    static Slider Slider(GameObject parent, string name, int max)
    {
        Slider s = UI(parent, name).AddComponent<Slider>();
        s.wholeNumbers = true;
        s.maxValue = max;
        return s;
    }

    /// <summary>
    /// An HP display: a 4-digit number and a gauge as children.
    /// </summary>
    static HPNumAndGauge HP(GameObject parent, string name)
    {
        HPNumAndGauge hp = UI(parent, name).AddComponent<HPNumAndGauge>();
        hp.num = Num(hp.gameObject, "Num", 4);
        hp.gauge = UI(hp.gameObject, "Gauge", typeof(Image)).AddComponent<Gauge>();
        return hp;
    }

    /// <summary>
    /// A UI number with an Image child named base as its digit template, the given digit count and
    /// a starting value of 0.
    /// </summary>
    static MyUIImageNum Num(GameObject parent, string name, int digit)
    {
        MyUIImageNum n = UI(parent, name).AddComponent<MyUIImageNum>();
        n.baseImageGO = UI(n.gameObject, "base", typeof(Image));
        n.digit = digit;
        n.num = 0;
        return n;
    }

    static Sprite[] Sprites(int n)
    {
        // n blank 16x16 sprites, each on its own new texture with a centered pivot.
        return Enumerable.Range(0, n).Select(i => Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), Vector2.one / 2)).ToArray();
    }

    static GameObject UI(GameObject parent, string name, params Type[] components)
    {
        // Every UI child gets a RectTransform in front of the requested components.
        return Child(parent, name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        // Parented with worldPositionStays false so the child sits at its parent's origin.
        GameObject g = new GameObject(name, components);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>The prefabs the dungeon loads, at their Resources paths: blank objects with the scripts the code reads.</summary>
    static void RegisterPrefabs()
    {
        // Twelve map sets, each with seven tiles and one search tile under Map.PATH_MAP + id +
        // "/".
        for (int id = 1; id <= 12; id++)
        {
            foreach (string t in new[] { "Block1", "Block2", "Ground1", "Ground2", "Ground3", "Ground4", "Hole1" })
                Prefab(Map.PATH_MAP + id + "/" + t, Tile(t.StartsWith("Block") ? 0.5f : t.StartsWith("Hole") ? -1.5f : -0.5f));
            GameObject search = Tile(-0.5f);
            // The search spot is a ground-height tile holding a single search effect child.
            search.AddComponent<NewDungeon.MapObject.SearchPoint>().searchEf = new[] { Child(search, "SearchEf") };
            Prefab(Map.PATH_MAP + id + "/Search1", search);
        }
        string common = Map.PATH_MAP + "Common/";
        for (int i = 1; i <= 4; i++)
        {
            // Four poison triggers, each 0.9 by 0.9 and 0.2 high, and four orbs whose orb child
            // starts hidden.
            GameObject poison = new GameObject("Poison" + i, typeof(BoxCollider), typeof(Poison));
            poison.GetComponent<BoxCollider>().isTrigger = true;
            poison.GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.2f, 0.9f);
            Prefab(common + "Poison" + i, poison);
            NewDungeon.MapObject.Orb orb = new GameObject("Orb" + i).AddComponent<NewDungeon.MapObject.Orb>();
            orb.orb = Child(orb.gameObject, "orb");
            orb.orb.SetActive(false);
            Prefab(common + "Orb" + i, orb.gameObject);
        }
        Prefab(common + "Steps0", new GameObject("Steps0", typeof(NewDungeon.MapObject.Steps)));
        // Steps0 is plain stairs; Steps1 to Steps3 are locked stairs, each with one door child.
        for (int i = 1; i <= 3; i++)
        {
            NewDungeon.MapObject.LockSteps steps = new GameObject("Steps" + i).AddComponent<NewDungeon.MapObject.LockSteps>();
            steps.doors = new[] { Child(steps.gameObject, "door") };
            Prefab(common + "Steps" + i, steps.gameObject);
        }
        for (int i = 1; i <= 14; i++) Prefab(common + "Item" + i, new GameObject("Item" + i, typeof(NewDungeon.MapObject.Item)));
        Prefab(common + "AppearPlate", new GameObject("AppearPlate"));
        Prefab(common + "KeyUnlock", Effect("KeyUnlock"));

        // One balloon per BalloonType name, named Balloon_ plus the type; Show strips that prefix
        // to name the balloon above the player.
        foreach (string b in Enum.GetNames(typeof(NewDungeon.Chara.BalloonType))) Prefab(Map.PATH_EF + "Balloon_" + b, new GameObject("Balloon_" + b));
        foreach (string e in new[] { "Stolen", "Get", "Miss", "LevelUp" }) Prefab(Map.PATH_EF + e, Effect(e));

        NewDungeon.Battle.EnemyGauge gauge = new GameObject("EnemyGauge").AddComponent<NewDungeon.Battle.EnemyGauge>();
        // The enemy gauge holds AB and HP gauges and a level Text that Show reads for nearby
        // enemies.
        gauge.ab = Child(gauge.gameObject, "AB", typeof(RectTransform), typeof(Image)).AddComponent<Gauge>();
        gauge.hp = Child(gauge.gameObject, "HP", typeof(RectTransform), typeof(Image)).AddComponent<Gauge>();
        gauge.lv = Child(gauge.gameObject, "Lv", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        Prefab(Map.PATH_BATTLE + "EnemyGauge", gauge.gameObject);
        Prefab(Map.PATH_BATTLE + "BossRing", new GameObject("BossRing"));
        foreach (string e in new[] { "EnemyIcon_ex", "EnemyIcon_Attack", "PetitCounter", "CounterEf", "ShiroDead" })
            Prefab(Map.PATH_BATTLE + e, Effect(e));
        // One special effect per attack level from 1 to ATTACK_EF_LEVEL_MAX.
        for (int i = 1; i <= NewDungeon.VelneroNewDungeon.ATTACK_EF_LEVEL_MAX; i++) Prefab(Map.PATH_BATTLE + "SpecialEf" + i, Effect("SpecialEf" + i));
        BouncePoint point = new GameObject("BouncePoint").AddComponent<BouncePoint>();
        point.num = Child(point.gameObject, "Num").AddComponent<MySpriteNum>();
        // The point number's digit template sits two levels down, under Digits.
        point.num.baseSprite = Child(Child(point.num.gameObject, "Digits"), "base", typeof(SpriteRenderer));
        Prefab(Map.PATH_BATTLE + "BouncePoint", point.gameObject);
        Prefab(Map.PATH_BATTLE + "BoxBurst", new GameObject("BoxBurst", typeof(BoxBurst)));
        Prefab(Map.PATH_BATTLE + "TargetGroundEf", new GameObject("TargetGroundEf", typeof(NewDungeon.Battle.TargetGroundEf)));
        NewDungeon.BattleBar.Ctr bar = new GameObject("BattleBar", typeof(RectTransform)).AddComponent<NewDungeon.BattleBar.Ctr>();
        bar.cursor = UI(bar.gameObject, "Cursor", typeof(Image)).GetComponent<RectTransform>();
        bar.score = UI(bar.gameObject, "Score", typeof(Text)).AddComponent<NewDungeon.BattleBar.ScoreEf>();
        bar.score.text = bar.score.GetComponent<Text>();
        // The score text and the fighter template start hidden; the fighter gets its own name Text
        // and HP display.
        bar.score.gameObject.SetActive(false);
        bar.fighterBase = UI(UI(bar.gameObject, "Fighters"), "Fighter").AddComponent<NewDungeon.BattleBar.CharaState.Fighter>();
        bar.fighterBase.nameText = UI(bar.fighterBase.gameObject, "Name", typeof(Text)).GetComponent<Text>();
        bar.fighterBase.hp = HP(bar.fighterBase.gameObject, "HP");
        bar.fighterBase.gameObject.SetActive(false);
        Prefab(Map.PATH_BATTLE + "BattleBar", bar.gameObject);
        NewDungeon.Battle.Ef.Sword sword = new GameObject("Sword").AddComponent<NewDungeon.Battle.Ef.Sword>();
        sword.swordSpriteRen = Child(sword.gameObject, "Blade", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        sword.trail = Child(sword.gameObject, "Trail", typeof(TrailRenderer)).GetComponent<TrailRenderer>();
        sword.particle = Child(sword.gameObject, "Hit", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        sword.smoke = Child(sword.gameObject, "Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        sword.circle = Child(sword.gameObject, "Circle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Prefab(Map.PATH_BATTLE + "Sword", sword.gameObject);
        // Every Element name except the first gets four sword effects, levels 0 to 3.
        foreach (string e in Enum.GetNames(typeof(VelneroNewDungeon.Element)).Skip(1))
            for (int i = 0; i <= 3; i++) Prefab(Map.PATH_BATTLE + "SwordElement/" + e + i, Effect(e + i));
        Prefab(Map.PATH_BATTLE + "Magic", Effect("Magic"));
        // NextFloor is a yes/no bar with a NextFloor script added; YesNo is the bare bar.
        GameObject next = YesNoBar("NextFloor");
        next.AddComponent<NextFloor>();
        Prefab(Map.PATH_UI + "NextFloor", next);
        Prefab(Map.PATH_UI + "YesNo", YesNoBar("YesNo"));
    }

    // A question bar: its title and the answers はい and いいえ.
    static GameObject YesNoBar(string name)
    {
        YesNo yn = new GameObject(name, typeof(RectTransform)).AddComponent<YesNo>();
        yn.title = UI(yn.gameObject, "Title", typeof(Text)).GetComponent<Text>();
        yn.answers = new[] { "はい", "いいえ" }.Select(a => UI(yn.gameObject, a, typeof(Text)).GetComponent<Text>()).ToArray();
        // Each answer shows its own object name, so the texts read as the two answers.
        foreach (Text t in yn.answers) t.text = t.name;
        return yn.gameObject;
    }

    // A map tile: a unit box on the Ground layer whose top is at top + 0.5.
    static GameObject Tile(float center)
    {
        // The BoxCollider keeps its default unit size, so the top is center + 0.5: 1 for blocks, 0
        // for ground and -1 for holes.
        GameObject g = new GameObject("Tile", typeof(BoxCollider));
        g.layer = LayerMask.NameToLayer("Ground");
        g.GetComponent<BoxCollider>().center = new Vector3(0f, center, 0f);
        return g;
    }

    // An effect that goes by itself after a second.
    static GameObject Effect(string name)
    {
        GameObject g = new GameObject(name);
        g.AddComponent<TimeDestroy>().time = 1f;
        return g;
    }

    static void Prefab(string path, GameObject g)
    {
        EngineHost.RegisterPrefab(path, g);
    }

    /// <summary>
    /// Display names indexed by the player's muki value: 0 down, 1 left, 2 up, 3 right.
    /// </summary>
    static readonly string[] Facing = { "down", "left", "up", "right" };

    /// <summary>
    /// What the player sees: floor, HP/SP, face and skill, the music, darkness, the mini map mode, the player's cell and
    /// facing, the cells around it (# wall, . floor, ? search spot, ~ poison, &gt; stairs, o orb socket, * item, E enemy,
    /// B boss, @ player) and the last messages.
    /// </summary>
    public static void Show(TextWriter o)
    {
        GameObject mainCtr = GameObject.Find("MainCtr");
        GameObject p = GameObject.Find("PlayerChara");
        // Without the main controller, the player or the player's Chara cd, there is no floor to
        // report, so the home scene reports instead when its controller exists.
        if (mainCtr == null || p == null || p.GetComponent<NewDungeon.Chara>().cd == null)
        {
            if (GameObject.Find("HomeCtr") != null)
            {
                HomeScene.Show(o);
                return;
            }
            o.WriteLine("no floor");
            return;
        }
        PlayerPara para = GameObject.Find("PlayerPara").GetComponent<PlayerPara>();
        ShiroMapChara mc = p.GetComponent<NewDungeon.Chara>().cd.shiroMapChara.mc;
        SkillPlate plate = GameObject.Find("SkillPlate").GetComponent<SkillPlate>();
        o.WriteLine("floor " + GameObject.Find("FloorNum").GetComponent<MyUIImageNum>().num
            + "  HP " + para.hp.num.num + "/" + mc.hpMax + "  SP " + para.sp.num.num + "/" + mc.spMax
            + "  AB " + para.ab.getNowNum() + "  face " + para.nowFace + "  skill " + plate.type + " " + plate.spText.text);
        // The first AudioSource under GameData is read as the music.
        AudioSource bgm = GameObject.Find("GameData").GetComponentsInChildren<AudioSource>()[0];
        o.WriteLine("music " + (bgm.clip == null ? "-" : bgm.clip.name) + "  lamp " + tempQVGA3_Canvas.gdStatic.lamp);
        NewDungeon.Gimic.Dark.Dark dark = mainCtr.GetComponent<VelneroNewDungeon>().darkSys;
        // Sun intensity and the dark material's _Scale are printed only while the darkness object
        // is active.
        o.WriteLine(dark.gameObject.activeSelf ? "darkness: sun " + F(dark.dictional.intensity) + " dark " + F(dark.dark.GetFloat("_Scale")) : "no darkness");
        NaviMap navi = GameObject.Find("MiniMap").GetComponent<NaviMap>();
        // The guard being active means the full map is open; otherwise an active Map object means
        // the normal mini map, and anything else means hidden.
        string mode = navi.obGuard.activeSelf ? "full" : navi.mapRTra.gameObject.activeSelf ? "normal" : "hidden";
        // Counts active MapSet children other than the map and walked images, grouped by name with
        // (Clone) removed, so three enemy copies print "Enemy 3".
        string marks = string.Join(", ", Enumerable.Range(0, navi.mapSetrTra.childCount).Select(i => navi.mapSetrTra.GetChild(i).gameObject)
            .Where(m => m.activeSelf && m.GetComponent<Image>() != navi.img && m.GetComponent<Image>() != navi.imgMove)
            .GroupBy(m => m.name.Replace("(Clone)", "")).Select(g => g.Key + " " + g.Count()));
        o.WriteLine("mini map " + mode + ", walked " + Walked(navi) + ", marks " + marks);
        // The number of MapTip scripts under Layer_Map.
        o.WriteLine("tiles built " + GameObject.Find("Layer_Map").GetComponentsInChildren<MapTip>().Length);
        int x = mc.mapX, y = mc.mapY;
        o.WriteLine("player " + x + "," + y + " facing " + Facing[mc.muki]);
        // A 7x7 window centered on the player: rows run from y - 3 to y + 3 and columns from x - 3
        // to x + 3.
        for (int j = y - 3; j <= y + 3; j++)
        {
            string row = "  ";
            for (int i = x - 3; i <= x + 3; i++) row += Cell(i, j, x, y);
            o.WriteLine(row);
        }
        // Enemies are listed only inside the same window as the grid, at most 3 cells away on each
        // axis; the gauges come from the first EnemyGauge under the enemy's object and are left
        // out when there is none.
        foreach (CharaData cd in Map.l_chara)
            if (cd.group == CharaData.Group.ENEMY && Math.Abs(cd.x - x) <= 3 && Math.Abs(cd.y - y) <= 3)
                o.WriteLine("enemy " + cd.shiroMapChara.mc.name + " Lv" + cd.shiroMapChara.mc.lv + " at " + cd.x + "," + cd.y + (cd.playerTracking ? " (has seen you)" : "")
                    + (cd.chara == null ? "" : Gauges(cd.chara.GetComponentsInChildren<NewDungeon.Battle.EnemyGauge>().FirstOrDefault())));
        // Counts TargetGroundEf objects in the scene as area cells.
        int area = UnityEngine.Object.FindObjectsOfType<NewDungeon.Battle.TargetGroundEf>().Length;
        if (area > 0) o.WriteLine("target area " + area + " cells");
        foreach (NewDungeon.BattleBar.Ctr bar in UnityEngine.Object.FindObjectsOfType<NewDungeon.BattleBar.Ctr>())
        {
            // A negative point means the bar is still running, and the cursor is shown as a
            // percent of the bar width: x 50 on a width of 200 prints 25.00.
            o.WriteLine("bar " + bar.mode + (bar.point < 0 ? " running, cursor at " + F(bar.cursor.localPosition.x / bar.width * 100f) : " stopped at " + bar.point + " " + bar.score.text.text));
            foreach (NewDungeon.BattleBar.CharaState.Fighter f in bar.GetComponentsInChildren<NewDungeon.BattleBar.CharaState.Fighter>())
                o.WriteLine("  fighter " + f.nameText.text + " HP " + f.hp.num.num);
        }
        // Each bounce point prints the names of its enabled sprites joined together, followed by
        // its colour name.
        string points = string.Join(", ", UnityEngine.Object.FindObjectsOfType<BouncePoint>().Select(b => string.Concat(b.GetComponentsInChildren<SpriteRenderer>()
            .Where(r => r.enabled).Select(r => r.sprite.name)) + " " + ColorName(b.num.color)));
        if (points.Length > 0) o.WriteLine("points " + points);
        foreach (string line in GameObject.Find("MesWindow").GetComponent<MesWindow>().text.text.Split('\n'))
            if (line.Length > 0) o.WriteLine("> " + line);
        // the balloon over the player, the OK button, a question, the supply popup, the menu list and its phone screen
        Transform balloon = Enumerable.Range(0, p.transform.childCount).Select(p.transform.GetChild).LastOrDefault(t => t.name.StartsWith("Balloon_"));
        if (balloon != null) o.WriteLine("balloon " + balloon.name.Substring(8).Replace("(Clone)", ""));
        CharaCtr ctr = p.GetComponent<CharaCtr>();
        // The button's text shows only while its object is active.
        o.WriteLine("ok button " + (ctr.OKButtonImg.gameObject.activeSelf ? ctr.OKButtonText.text : "hidden"));
        foreach (YesNo yn in UnityEngine.Object.FindObjectsOfType<YesNo>())
            o.WriteLine("question " + yn.title.text + "  " + Choices(yn.answers));
        Supply supply = GameObject.Find("Supply").GetComponent<Supply>();
        if (supply.window.activeSelf) o.WriteLine("supply " + supply.text.text);
        // GameObject.Find skips inactive objects, so the quality panel and the menu are found
        // through the canvas with inactive children included and printed only while active.
        NewDungeon.QualitySettings q = GameObject.Find("Canvas").GetComponentsInChildren<NewDungeon.QualitySettings>(true)[0];
        if (q.gameObject.activeSelf) o.WriteLine("quality post " + q.post.value + " resolution " + q.resolution.value + " framerate " + q.framerate.value + " level " + q.level.value + " tier " + q.tier.value
            + " (screen " + Screen.width + "x" + Screen.height + ", " + Application.targetFrameRate + " fps, post effects " + (Map.postEffectStatic.enabled ? "on" : "off") + ")");
        NewDungeon.UI.Menu.Ctr menu = GameObject.Find("Canvas").GetComponentsInChildren<NewDungeon.UI.Menu.Ctr>(true)[0];
        if (menu.gameObject.activeSelf) o.WriteLine("menu " + Choices(menu.entries));
        // When the map is in a sub menu, the phone screen is printed as the home scene draws it.
        if (Map.IsSubMenu()) HomeScene.Phone(o);
    }

    // Choices with the chosen (white) one in brackets.
    static string Choices(Text[] t)
    {
        // The chosen entry is the one whose colour equals white exactly, and it is printed in
        // brackets.
        return string.Join(" ", t.Select(x => x.color == Color.white ? "[" + x.text + "]" : x.text));
    }

    static string Gauges(NewDungeon.Battle.EnemyGauge g)
    {
        // An enemy without a gauge adds nothing to its line.
        return g == null ? "" : "  HP " + g.hp.getNowNum() + " AB " + g.ab.getNowNum();
    }

    static string ColorName(Color c)
    {
        // Only white, red, gray and green are named; every other colour prints blue.
        return c == Color.white ? "white" : c == Color.red ? "red" : c == Color.gray ? "gray" : c == Color.green ? "green" : "blue";
    }

    static char Cell(int x, int y, int px, int py)
    {
        // Checks in order, player, outside the map, a character, an item, then the map cell type,
        // so a character hides an item or tile under it.
        if (x == px && y == py) return '@';
        if (!MyWork.IsInsideMap(Map.map, x, y)) return ' ';
        CharaData cd = Map.GetCharaData(x, y);
        if (cd != null) return cd.shiroMapChara.mc.boss ? 'B' : 'E';
        ShiroMapItem item = Map.GetMapItem(x, y);
        // Stairs print >, orb sockets o, and every other item *.
        if (item != null) return item.type == MapItem.T_STEPS ? '>' : item.type == MapItem.T_ORB ? 'o' : '*';
        switch (Map.GetMapType(Map.map[x][y]))
        {
            case Map.MapType.Block: return '#';
            case Map.MapType.Search: return '?';
            case Map.MapType.Poison: return '~';
        }
        return '.';
    }

    // Cells the mini map has drawn as walked.
    static int Walked(NaviMap navi)
    {
        // Counts pixels of the mini map texture equal to the walked colour (60, 120, 200 out of
        // 255), so the result depends on how many pixels the map draws per cell.
        Texture2D tex = navi.img.sprite.texture;
        Color walk = new Color(60f / 255f, 120f / 255f, 200f / 255f);
        return tex.GetPixels().Count(c => c == walk);
    }

    static string F(float f)
    {
        // Always two decimals with a dot, so 0.5 prints "0.50".
        return f.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }
}
