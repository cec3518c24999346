/*
 * Builds a test scene of effect, number, sound, capture and platform components with hand-set
 * fields, then prints what each built object shows. Build must run before Show: it clears and
 * refills Objects through Make, and Show walks that list, so objects made with Child (such as
 * digit templates) appear only through their parent's line. Each printed line gives the transform,
 * the scripts sitting directly on the object, and whatever Extra finds in its renderers,
 * particles, UI, sound and capture files, with a final line for the ad status. ComponentsLibrary
 * drives the non-component classes every frame and reports them through its own Show, which Extra
 * appends to the Library line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using MyLibrary;

/// <summary>
/// The component scene: one object per component, fields set as a scene designer would. The plain classes
/// (MyHash, MyP..., MyScene2, MaterialFactory, MyTouch) sit on the "Library" object, whose script does what game code
/// does with them each frame.
/// </summary>
public static class ComponentsScene
{
    /// <summary>
    /// Every object Make creates, in creation order, which is also the order Show prints them;
    /// Build clears it first so a second Build does not list earlier objects twice.
    /// </summary>
    public static readonly List<GameObject> Objects = new List<GameObject>();

    public static void Build()
    {
        Objects.Clear();
        EngineHost.SetScreen(640, 960);
        EngineHost.RegisterShader("Hidden/Post FX/Uber Shader");
        EngineHost.RegisterShader("Hidden/Post FX/Bloom");

        // scale and fade
        Add<GOEffectBigSmall>("BigSmall");
        GameObject bigLost = Make("BigLost", typeof(RectTransform), typeof(Image));
        bigLost.AddComponent<GOEffectBigLost>().image = bigLost.GetComponent<Image>();
        Add<GOEffectFadeInBigToNormal>("FadeInBig").time = 0.5f;
        Add<GOEffectFadeInSmallToNormal>("FadeInSmall").transform.localScale = Vector3.one * 0.2f;
        // A second copy of the same fade-in with normal1 off, a 0.5 time and a doubled start
        // scale, so Show's scale column can be compared against the plain FadeInSmall line.
        GOEffectFadeInSmallToNormal timed = Add<GOEffectFadeInSmallToNormal>("FadeInSmallTimed");
        timed.normal1 = false;
        timed.time = 0.5f;
        timed.transform.localScale = Vector3.one * 2;
        Add<GOEffectFadeInThinToNormal>("FadeInThin");
        Add<GOEffectFadeOutNormalToThin>("FadeOutThin");
        Add<GOEffectSmallLost>("SmallLost");

        // motion
        Add<GOEffectInScroll>("InScroll").transform.position = new Vector3(0, 1, 0);
        GOEffectScrollOut scrollOut = Add<GOEffectScrollOut>("ScrollOut");
        scrollOut.speed = 6.4f;
        GOEffectJump jump = Add<GOEffectJump>("Jump");
        jump.jumpSpeed = 0.01f;
        jump.gravity = 0.5f;
        Add<GOEffectUpDown>("UpDown").speed = 100;
        // Same component as UpDown with the same speed, differing only in direction set to 0.
        GOEffectUpDown vibrate = Add<GOEffectUpDown>("UpDownVibrate");
        vibrate.speed = 100;
        vibrate.direction = 0;
        GOEffectShake shake = Add<GOEffectShake>("Shake");
        shake.time = 1;
        shake.koteX = false;

        // rotation
        Add<GOEffectRotate>("Rotate").speed = 90;
        GOEffectRotateRe rotateRe = Add<GOEffectRotateRe>("RotateRe");
        rotateRe.speed = 30;
        rotateRe.speedRandom = true;
        rotateRe.speedRandomPer = 2;
        rotateRe.transform.rotation = Quaternion.Euler(0, 180, 0);

        // texture animation
        Make("TexAnime", typeof(MeshRenderer)).AddComponent<GOEffectTexAnime>().tex = Resources.LoadAll<Texture2D>("img/anime");

        // sprite fades
        Make("AlphaLost", typeof(SpriteRenderer)).AddComponent<SpriteAlphaLost>().lifetime = 0.5f;
        SpriteAlphaLostThick thick = Make("AlphaLostThick", typeof(SpriteRenderer)).AddComponent<SpriteAlphaLostThick>();
        thick.lifetime = 0.5f;
        thick.thickness = 2;
        thick.color = new Color(1, 0.5f, 0.5f);

        // particles
        Make("ParticleTimed", typeof(ParticleSystem)).AddComponent<MyParticleAutoDestroy>().time = 1;
        GameObject once = Make("ParticleOnce", typeof(ParticleSystem));
        // MainModule is a struct, but its setters write straight into the particle system, so
        // changing this local copy is enough to turn looping off and set the duration.
        ParticleSystem.MainModule main = once.GetComponent<ParticleSystem>().main;
        main.loop = false;
        main.duration = 1.2f;
        once.AddComponent<MyParticleAutoDestroy>();
        // Parented with worldPositionStays false so the spark keeps its local origin under
        // ParticleOnce; Extra then reports children 1 for that particle object.
        Add<GOEffectSmallLost>("Spark").transform.SetParent(once.transform, false);
        Make("ParticleScale", typeof(ParticleSystem)).AddComponent<MyParticleScale>().scale = 2;

        // billboard, seen by the main camera (which also takes partial screen captures, below)
        GameObject cam = Make("Main Camera", typeof(Camera));
        // The MainCamera tag is what Camera.main looks up.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 1, -5);
        Make("Billboard", typeof(SpriteRenderer)).AddComponent<Billboard>().transform.position = new Vector3(3, 0, 0);

        // wheel
        ExampleWheelController wheel = Make("Wheel", typeof(Rigidbody), typeof(MeshRenderer)).AddComponent<ExampleWheelController>();
        wheel.acceleration = 10;
        wheel.motionVectorRenderer = wheel.GetComponent<Renderer>();

        // platform tweaks
        GameObject canvas = Make("Canvas", typeof(RectTransform), typeof(CanvasScaler));
        canvas.AddComponent<MySettingUI>().canvas = canvas.GetComponent<CanvasScaler>();
        GameObject label = Make("FlipLabel", typeof(RectTransform), typeof(Text));
        label.GetComponent<Text>().text = "Aa";
        // This XFlip gets the label's Text and the next one gets none; Extra prints a text scale
        // only when text is set, so only this line shows it.
        Add<MyAndroid.XFlip>("FlipText").text = label.GetComponent<Text>();
        Add<MyAndroid.XFlip>("Flip");

        // numbers and gauges
        MySpriteNum spriteNum = Add<MySpriteNum>("SpriteNum");
        // The digit template is made through Child, so it is not in Objects; Digits skips a child
        // named exactly base and reads only other children whose names start with base.
        spriteNum.baseSprite = Child(spriteNum.gameObject, "base", typeof(SpriteRenderer));
        spriteNum.zero = true;
        GameObject gauge = Make("Gauge", typeof(RectTransform), typeof(Image));
        gauge.AddComponent<Gauge>();
        MyUIImageNum uiNum = UINum("UINum", 5);
        uiNum.num = 123;
        uiNum.rightAlignment = true;
        uiNum.gauge = gauge.GetComponent<Gauge>();
        HPNumAndGauge hp = Add<HPNumAndGauge>("HP");
        hp.num = UINum("HPNum", 3);
        hp.gauge = Make("HPGauge", typeof(RectTransform), typeof(Image)).AddComponent<Gauge>();

        // the plain classes
        Add<ComponentsLibrary>("Library");

        // vibration, the digit strip drawn through MyDraw, sound, screen captures
        GOEffectVibration vib = Add<GOEffectVibration>("Vibration");
        vib.directionVertical = true;
        vib.range = 0.1f;
        vib.speed = 2;
        Add<MyImageNum>("ImageNum").load("img/numstrip7x11");
        // the strip is blank placeholder art: shade its ten cells 1..10 so the screen shows which digits were drawn
        Texture2D strip = Resources.Load<Texture2D>("img/numstrip7x11");
        // Each cell d sits at x = d*7 and is 7 by 11 pixels, hence 77 colours, with red (d+1)/10
        // and full alpha; Drawn inverts this, so for d = 3 the red is 0.4 and reads back as
        // round(4) - 1 = 3.
        for (int d = 0; d < 10; d++)
            strip.SetPixels(d * 7, 0, 7, 11, Enumerable.Repeat(new Color((d + 1) / 10f, 0, 0, 1), 77).ToArray());
        Add<MySound>("Sound");
        Add<MyScreenCapture>("Capture").name = "shot";
        // A second capture on the camera, limited to a 64x48 area, triggered by P and counting
        // into its own file so its count stays apart from the full-screen capture's.
        MyScreenCapture part = cam.AddComponent<MyScreenCapture>();
        part.name = "part";
        part.allscreen = false;
        part.width = 64;
        part.height = 48;
        part.capturekey = KeyCode.P;
        part.name_counttext = "count_part.txt";
    }

    /// <summary>
    /// Creates the object with the given component types already attached and records it in Objects
    /// for Show.
    /// </summary>
    static GameObject Make(string name, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        Objects.Add(g);
        return g;
    }

    /// <summary>
    /// A fresh tracked object carrying one T, returned so its fields can be set inline.
    /// </summary>
    static T Add<T>(string name) where T : Component
    {
        return Make(name).AddComponent<T>();
    }

    /// <summary>
    /// Parented with worldPositionStays false, so the child keeps a zero local position under its
    /// parent; it is not added to Objects.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// A UI number with an Image child named base as its digit template and the given digit count;
    /// num is left for the caller to set.
    /// </summary>
    static MyUIImageNum UINum(string name, int digit)
    {
        MyUIImageNum n = Make(name, typeof(RectTransform)).AddComponent<MyUIImageNum>();
        n.baseImageGO = Child(n.gameObject, "base", typeof(RectTransform), typeof(Image));
        n.digit = digit;
        return n;
    }

    /// <summary>What a player would see: per object its place, size, turn, scripts still on it and what it draws.</summary>
    public static void Show(TextWriter o)
    {
        foreach (GameObject g in Objects)
        {
            // Unity's overloaded == reports destroyed objects as null, so objects destroyed during
            // play are printed as destroyed instead of described.
            if (g == null)
            {
                o.WriteLine(g.name + " destroyed");
                continue;
            }
            Transform t = g.transform;
            string s = g.name + " pos " + V(t.position) + " rot " + V(t.rotation.eulerAngles) + " scale " + V(t.localScale);
            // Lists only MonoBehaviours on g itself, leaving out UI graphics, the canvas scaler
            // and MyWork so the list shows the effect scripts; disabled ones get (off).
            string scripts = string.Join(",", Mine<MonoBehaviour>(g).Where(m => !(m is Graphic) && !(m is CanvasScaler) && !(m is MyWork))
                .Select(m => m.GetType().Name + (m.enabled ? "" : "(off)")));
            o.WriteLine(s + " [" + scripts + "]" + Extra(g));
        }
        // Reads MyAdmob's static flags, plus the last banner's shown state when a banner exists.
        o.WriteLine("Admob start " + MyAdmob.adLoadStart + " loaded " + MyAdmob.adLoaded + " error " + MyAdmob.adError + " closed " + MyAdmob.adClose
            + (GoogleMobileAds.Api.BannerView.Last == null ? "" : " shown " + GoogleMobileAds.Api.BannerView.Last.IsShown));
    }

    /// <summary>
    /// Gathers T from g and all its descendants, inactive ones included, then keeps only those
    /// whose own object is g; the cast goes through object because an unconstrained T cannot be
    /// cast straight to Component.
    /// </summary>
    static IEnumerable<T> Mine<T>(GameObject g)
    {
        return g.GetComponentsInChildren<T>(true).Where(c => ((Component)(object)c).gameObject == g);
    }

    static string Extra(GameObject g)
    {
        string s = "";
        Image image = g.GetComponent<Image>();
        if (image != null) s += " alpha " + F(image.color.a) + (image.enabled ? "" : " hidden");
        SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
        if (sr != null) s += " alpha " + F(sr.color.a) + " color " + C(sr.color);
        Renderer r = g.GetComponent<Renderer>();
        if (r != null && r.sharedMaterial != null)
        {
            Material m = r.sharedMaterial;
            s += " material " + m.name + (m.mainTexture != null ? " tex " + m.mainTexture.name : "");
            // Each of the two material floats is printed only when nonzero, so materials without
            // them add nothing.
            foreach (string p in new[] { "_Thickness", "_MotionAmount" }) if (m.GetFloat(p) != 0) s += " " + p + " " + F(m.GetFloat(p));
        }
        ParticleSystem ps = g.GetComponent<ParticleSystem>();
        if (ps != null) s += (ps.isPlaying ? " playing" : " stopped") + " size " + F(ps.startSize) + " speed " + F(ps.startSpeed) + " rotation " + F(ps.startRotation) + " children " + g.transform.childCount;
        Rigidbody rb = g.GetComponent<Rigidbody>();
        if (rb != null) s += " spin " + V(rb.angularVelocity);
        CanvasScaler cs = g.GetComponent<CanvasScaler>();
        if (cs != null) s += " match " + F(cs.matchWidthOrHeight);
        Text text = g.GetComponent<Text>();
        if (text != null) s += " text \"" + text.text + "\"";
        MyAndroid.XFlip flip = g.GetComponent<MyAndroid.XFlip>();
        if (flip != null && flip.text != null) s += " text scale " + V(flip.text.transform.localScale);
        if (g.GetComponent<MySpriteNum>() != null || g.GetComponent<MyUIImageNum>() != null) s += " shows " + Digits(g);
        ComponentsLibrary lib = g.GetComponent<ComponentsLibrary>();
        if (lib != null) s += lib.Show();
        if (g.GetComponent<MyImageNum>() != null) s += " screen " + Drawn();
        MySound sound = g.GetComponent<MySound>();
        if (sound != null)
        {
            // The first AudioSource is reported as the music and the rest as sound effects; "se
            // playing 2/4" means two of the four remaining sources are playing.
            AudioSource[] a = Mine<AudioSource>(g).ToArray();
            if (a.Length > 0)
                s += " bgm " + (a[0].clip == null ? "none" : a[0].clip.name) + (a[0].isPlaying ? " playing" : " silent") + " vol " + F(a[0].volume)
                    + " se playing " + a.Skip(1).Count(x => x.isPlaying) + "/" + (a.Length - 1) + " vol " + F(a[1].volume);
        }
        foreach (MyScreenCapture c in Mine<MyScreenCapture>(g))
        {
            // The count file lives at path/name_counttext and prints "-" when absent; files counts
            // the PNGs in path whose names start with the capture's name, or 0 when the folder
            // does not exist.
            string count = Path.Combine(c.path, c.name_counttext);
            s += " capture " + c.name + " count " + (File.Exists(count) ? File.ReadAllText(count) : "-")
                + " files " + (Directory.Exists(c.path) ? Directory.GetFiles(c.path, c.name + "*.png").Length : 0);
        }
        return s;
    }

    /// <summary>The digits a number display shows, left to right, and where the first one stands.</summary>
    static string Digits(GameObject g)
    {
        // Collects every descendant whose name starts with base but is not exactly base, so the
        // template is skipped, then sorts by local x so the string reads left to right.
        List<Transform> d = new List<Transform>();
        foreach (Transform t in g.GetComponentsInChildren<Transform>())
            if (t.name.StartsWith("base") && t.name != "base") d.Add(t);
        d.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        string s = "";
        foreach (Transform t in d)
        {
            Sprite sp = t.GetComponent<Image>() != null ? t.GetComponent<Image>().sprite : t.GetComponent<SpriteRenderer>().sprite;
            s += sp == null ? "?" : sp.name;
        }
        // Digits without a sprite print "?"; the x of the leftmost digit is added so right
        // alignment can be seen, and nothing is added when there are no digits.
        return "\"" + s + "\"" + (d.Count > 0 ? " from x " + F(d[0].localPosition.x) : "");
    }

    /// <summary>MyDraw's screen read back as digits: each 7x11 cell drawn from the strip whose cells the scene shaded 1..10.</summary>
    static string Drawn()
    {
        // Prints empty until MyDraw has a screen texture.
        if (MyDraw.screen == null) return "empty";
        string s = "";
        // Samples the bottom-left pixel of each 7-pixel-wide cell, stopping at the texture's width
        // or after 12 cells (x below 84).
        for (int x = 0; x + 7 <= MyDraw.screen.width && x < 7 * 12; x += 7)
        {
            Color c = MyDraw.screen.GetPixel(x, 0);
            // A transparent pixel means nothing was drawn there and prints "_"; otherwise the red
            // channel maps back to its digit, so 0.1 gives 0 and 1.0 gives 9.
            s += c.a == 0 ? "_" : ((int)Math.Round(c.r * 10) - 1).ToString();
        }
        // Only trailing blanks are trimmed, so "12__" becomes "12" while blanks in front or
        // between digits stay.
        return "\"" + s.TrimEnd('_') + "\"";
    }

    static string F(float f)
    {
        // Up to three decimals with a dot in every locale: 1.5 gives "1.5" and 0.1234 gives
        // "0.123".
        return f.ToString("0.###", CultureInfo.InvariantCulture);
    }

    static string V(Vector3 v)
    {
        return "(" + F(v.x) + "," + F(v.y) + "," + F(v.z) + ")";
    }

    static string C(Color c)
    {
        return "(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + ")";
    }
}

/// <summary>
/// Keys for the three enum-indexed stores; Show casts each value to int to index them, so the order
/// of the names sets the slots.
/// </summary>
public enum Stat { HP, MP, ATK }

/// <summary>
/// Holds the plain classes as a game script would: a key-value store, enum-indexed stores, a scene flow, the
/// post-processing material factory and the touch reader (fed each frame, gestures checked over the whole screen).
/// </summary>
public class ComponentsLibrary : MonoBehaviour
{
    public MyHash hash = new MyHash();
    public MyPInt ints = new MyPInt(typeof(Stat));
    public MyPString strings = new MyPString(typeof(Stat));
    public MyPfloat floats = new MyPfloat(typeof(Stat));
    public MyScene2 flow;
    public MaterialFactory materials = new MaterialFactory();
    public MyTouch touch;
    /// <summary>
    /// Keeps the last gesture seen until another replaces it, so a single tap stays visible in
    /// Show.
    /// </summary>
    public string gesture = "none";
    /// <summary>
    /// Frames spent in the current flow scene; each Init method resets it to 0.
    /// </summary>
    public int loops;

    void Awake()
    {
        hash.set("name", "shiro");
        hash.set("level", 3);
        hash.set("items", new int[] { 1, 2, 3 });
        hash.setB("on", true);
        hash.setB("flags", new bool[] { true, false, true });
        ints.Set(Stat.HP, 10);
        ints.Set(Stat.MP, 5);
        strings.Set(Stat.HP, "life");
        floats.Set(Stat.ATK, 1.5f);

        // Touch scaling fits the base width: scale is screen width over base width, and baseY is
        // half the height left over once the base height is scaled, so a screen twice the base
        // width gets scale 2 and equal bands above and below.
        MyTouch.scW = Screen.width;
        MyTouch.scH = Screen.height;
        MyTouch.moW = (float)MyTouch.scW / MyTouch.scWbase;
        MyTouch.moH = (float)MyTouch.scH / MyTouch.scHbase;
        MyTouch.scale = MyTouch.moW;
        MyTouch.baseY = (MyTouch.scH - MyTouch.scHbase * MyTouch.scale) / 2;
        // The statics are set before the instance is made and before the first Update calls task.
        touch = new MyTouch();

        flow = new MyScene2(this);
        // The flow starts on InitTitle; Update then calls Init and Loop on it every frame.
        flow.Change(InitTitle);
    }

    void Update()
    {
        // task runs first so tap, hold and flick test this frame's input.
        touch.task();
        // The whole screen in base coordinates, so a gesture anywhere counts.
        Rect all = new Rect(0, 0, MyTouch.scWbase, MyTouch.scHbase);
        // Later checks overwrite earlier ones, so when several are true in the same frame a flick
        // wins over a hold and a hold over a tap; d runs over the four flick directions.
        if (touch.tap(all)) gesture = "tap";
        if (touch.hold(all)) gesture = "hold";
        for (int d = 0; d < 4; d++) if (touch.flick(d, all)) gesture = "flick " + d;

        flow.Init();
        flow.Loop();
    }

    public void InitTitle()
    {
        loops = 0;
        // LoopTitle leaves Title once this 0.5 wait has run out.
        flow.SetWait(0.5f);
    }

    public void LoopTitle()
    {
        loops++;
        // loops counts the Title frames, and the scene switches to InitPlay on the first frame
        // IsWait reports false.
        if (!flow.IsWait()) flow.Change(InitPlay);
    }

    public void InitPlay()
    {
        loops = 0;
    }

    public void LoopPlay()
    {
        loops++;
    }

    public string Show()
    {
        // One entry per Stat, each giving the int, string and float stores' slot for that stat
        // through Runner.Text.
        string p = string.Join(" ", Enum.GetValues(typeof(Stat)).Cast<Stat>().Select(s => s + "=" + Runner.Text(ints.p[(int)s]) + "/" + Runner.Text(strings.p[(int)s]) + "/" + Runner.Text(floats.p[(int)s])));
        Vector2 m = touch.getMousePos();
        // The scene is reported as Play only while InitPlay is the flow's scene, and as Title
        // otherwise; the mouse position is printed with one decimal.
        return " hash \"" + hash.getSavesData() + "\" stats " + p + " flow " + (flow.IsScene(InitPlay) ? "Play" : "Title") + " loops " + loops + " wait " + flow.IsWait()
            + " touch " + gesture + " at (" + m.x.ToString("0.#", CultureInfo.InvariantCulture) + "," + m.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";
    }
}
