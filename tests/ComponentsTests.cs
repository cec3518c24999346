/*
 * Drives the component scene through SceneHelper. Components builds a fresh copy, Frames steps it,
 * and Obj, Get, Line and the short helpers below read back one named object, so the assertions
 * depend on how many frames have run since the last Components call. Several tests call Components
 * a second time to start over before a second case. Held keys, the platform and the last error
 * live in static EngineHost state that all tests share, and the assembly runs the tests one at a
 * time.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using static Tests.SceneHelper;

namespace Tests
{
    // the effects, displays and plain classes, through the component scene of example/
    public class ComponentsTests
    {
        static Vector3 S(string n) { return Obj(n).transform.localScale; }
        static Vector3 P(string n) { return Obj(n).transform.position; }
        static float RotY(string n) { return Obj(n).transform.rotation.eulerAngles.y; }
        /// <summary>
        /// Gives an angle's distance from zero around the circle, since eulerAngles come back in 0
        /// to 360: 359.5 and 0.5 both give 0.5.
        /// </summary>
        static float FromZero(float angle) { return Mathf.Min(angle, 360 - angle); }

        [Fact]
        public void ScaleAndFadeEffectsRunTheirCourseThenGo()
        {
            Components();
            Frames(5);
            // The third argument to Assert.Equal on floats is the number of decimal places both
            // sides are rounded to before comparing. Five frames in, BigLost is half faded and has
            // grown to 1.15, and ten frames later it has destroyed itself.
            Assert.Equal(0.5f, Get<Image>("BigLost").color.a, 3);
            Assert.Equal(1.15f, S("BigLost").x, 3);
            Frames(10);
            Assert.Contains("BigLost destroyed", Line("BigLost"));
            Assert.Equal(1.5f, S("FadeInBig").x, 2);
            Assert.Equal(0.45f, S("FadeInSmall").x, 3);
            Assert.Equal(1f, S("FadeInSmallTimed").x, 1);
            Assert.Equal(0.5f, S("FadeInThin").y, 2);
            Assert.Equal(0.55f, S("FadeOutThin").y, 2);
            Assert.Equal(0.75f, S("SmallLost").x, 3);
            // Both extremes start beyond any scale the object takes, so the first frame replaces
            // them. The loop samples 105 frames so that BigSmall's pulse reaches both its 0.95 low
            // and its 1.05 high.
            float min = 9, max = 0;
            for (int i = 0; i < 105; i++)
            {
                Frames(1);
                min = Mathf.Min(min, S("BigSmall").x);
                max = Mathf.Max(max, S("BigSmall").x);
            }
            Assert.Equal(0.95f, min, 3);
            Assert.Equal(1.05f, max, 3);
            // After 120 frames in all, the fades have settled at their end scales: the timed one
            // at 2, and the thin fade-out flattened to 0.1 in y.
            Assert.Equal(Vector3.one, S("FadeInBig"));
            Assert.Equal(Vector3.one, S("FadeInSmall"));
            Assert.Equal(Vector3.one * 2, S("FadeInSmallTimed"));
            Assert.Equal(Vector3.one, S("FadeInThin"));
            Assert.Equal(new Vector3(1, 0.1f, 1), S("FadeOutThin"));
            foreach (string n in new[] { "FadeInBig", "FadeInSmall", "FadeInSmallTimed", "FadeInThin", "FadeOutThin" })
                Assert.EndsWith("[]", Line(n));
            // Compared with == so that UnityEngine.Object's equality operator applies, which
            // counts a destroyed object as null. Assert.Null would check only the plain reference.
            Assert.True(Obj("SmallLost") == null);
        }

        [Fact]
        public void MotionEffectsScrollJumpBobAndShake()
        {
            Components();
            Frames(1);
            Assert.Equal(0.417f, P("InScroll").x, 3);
            // Jump begins disabled and moves only after start(), and by the end of the loop it has
            // disabled itself again.
            Assert.False(Get<GOEffectJump>("Jump").enabled);
            Get<GOEffectJump>("Jump").start();
            float top = 0, upMin = 9, upMax = -9, vibMin = 9, vibMax = -9, shake = 0;
            int landings = 0;
            for (int i = 1; i < 60; i++)
            {
                float before = P("Jump").y;
                Frames(1);
                top = Mathf.Max(top, P("Jump").y);
                // A landing is a frame where the height drops from above zero to exactly zero.
                // Four landings are expected within the 59 frames, with the highest point between
                // 0.5 and 1.
                if (before > 0 && P("Jump").y == 0) landings++;
                upMin = Mathf.Min(upMin, P("UpDown").y);
                upMax = Mathf.Max(upMax, P("UpDown").y);
                vibMin = Mathf.Min(vibMin, P("UpDownVibrate").y);
                vibMax = Mathf.Max(vibMax, P("UpDownVibrate").y);
                shake = Mathf.Max(shake, Mathf.Abs(P("Shake").y));
                // These checks at fixed frames catch values the effects only pass through: UpDown
                // at 0.5 on the second frame, InScroll at (0,1,0) by the seventh, and ScrollOut at
                // x 3.2 by the thirtieth.
                if (i == 1) Assert.Equal(0.5f, P("UpDown").y, 3);
                if (i == 6) Assert.Equal(new Vector3(0, 1, 0), P("InScroll"));
                if (i == 29) Assert.Equal(3.2f, P("ScrollOut").x, 2);
                // Shake is moved sideways in the middle of shaking. The later check finds it at
                // rest at x 2 with y back at 0, so the sideways move outlasts the shake.
                if (i == 30) Obj("Shake").transform.position += new Vector3(2, 0, 0);
            }
            Assert.EndsWith("[]", Line("InScroll"));
            Assert.InRange(top, 0.5f, 1f);
            Assert.Equal(4, landings);
            Assert.False(Get<GOEffectJump>("Jump").enabled);
            // started before its own Start: it jumps
            GOEffectJump early = new GameObject("Jump2").AddComponent<GOEffectJump>();
            early.start();
            Frames(2);
            Assert.True(early.enabled && early.transform.position.y > 0);
            Assert.Equal(0f, upMin);
            Assert.Equal(0.5f, upMax, 3);
            Assert.Equal(-0.5f, vibMin, 3);
            Assert.Equal(0.5f, vibMax, 3);
            Assert.Equal(0.5f, shake, 3);
            Frames(5);
            Assert.True(Obj("ScrollOut") == null);
            Assert.Equal(new Vector3(2, 0, 0), P("Shake"));

            GOEffectShake s = Get<GOEffectShake>("Shake");
            // After rePlay, y moves again. stop puts Shake back at its rest point at once, with no
            // frame run in between. The shake started by setTime(0.2f) is over within the
            // following fifteen frames.
            s.rePlay();
            Frames(5);
            Assert.NotEqual(0f, P("Shake").y);
            s.stop();
            Assert.Equal(new Vector3(2, 0, 0), P("Shake"));
            s.setTime(0.2f);
            Frames(5);
            Assert.NotEqual(0f, P("Shake").y);
            Frames(10);
            Assert.Equal(new Vector3(2, 0, 0), P("Shake"));
        }

        [Fact]
        public void RotateSpinsStopsBackAtStartAndRestarts_RotateReSwings()
        {
            Components();
            float lo = 999, hi = 0;
            int turns = 0, moved0 = 0;
            float last = 180, step = 0, minStep = 99, maxStep = 0, last0 = 0;
            // A RotateRe made in code with speed 30 and none of the scene's settings. moved0
            // counts the frames on which its angle changed, and it must move on more than 500 of
            // the 600.
            GOEffectRotateRe re0 = new GameObject("RotateRe0").AddComponent<GOEffectRotateRe>();
            re0.speed = 30;
            for (int i = 0; i < 600; i++)
            {
                Frames(1);
                // i == 59 is the sixtieth frame. Rotate has reached 90 degrees there, at 1.5 per
                // frame, and is stopped. After the loop it reads 0 again, and restart then gives
                // 10 × 1.5 = 15 degrees.
                if (i == 59) Assert.Equal(90f, RotY("Rotate"), 1);
                if (i == 59) Get<GOEffectRotate>("Rotate").stop();
                // A swing turns when a frame's change has the opposite sign to the last non-zero
                // change. step keeps that last change, so a frame without movement neither counts
                // as a turn nor resets it. last starts at 180, inside RotateRe's 170 to 190 range,
                // so y never wraps across 0 or 360 here.
                float y = RotY("RotateRe"), d = y - last;
                if (d * step < 0) turns++;
                if (d != 0) { step = d; minStep = Mathf.Min(minStep, Mathf.Abs(d)); maxStep = Mathf.Max(maxStep, Mathf.Abs(d)); }
                last = y;
                lo = Mathf.Min(lo, y);
                hi = Mathf.Max(hi, y);
                if (re0.transform.rotation.eulerAngles.y != last0) moved0++;
                last0 = re0.transform.rotation.eulerAngles.y;
            }
            Assert.True(moved0 > 500);
            Assert.Equal(0f, FromZero(RotY("Rotate")), 3);
            Get<GOEffectRotate>("Rotate").restart();
            Frames(10);
            Assert.Equal(15f, RotY("Rotate"), 1);
            Assert.Equal(170f, lo, 2);
            Assert.Equal(190f, hi, 2);
            Assert.True(turns >= 4);
            // A largest step more than 1.5 times the smallest shows that the swing changes speed
            // over its course rather than turning at a constant rate.
            Assert.True(maxStep > minStep * 1.5f);
        }

        [Fact]
        public void TexAnimeStepsThroughItsTextures()
        {
            Components();
            // The frame counts add up: texture 0 after frame 1, texture 1 by frame 12, 2 by frame
            // 22 and back to 0 by frame 32. So each texture holds for about ten frames and the
            // list wraps around.
            foreach (var (frames, tex) in new[] { (1, "0"), (11, "1"), (10, "2"), (10, "0") })
            {
                Frames(frames);
                Assert.EndsWith("tex " + tex, Line("TexAnime"));
            }
            // a single texture stays
            Components();
            GOEffectTexAnime one = Get<GOEffectTexAnime>("TexAnime");
            one.tex = new[] { one.tex[0] };
            Frames(12);
            Assert.EndsWith("tex 0", Line("TexAnime"));
            Assert.Null(EngineHost.LastError);
        }

        [Fact]
        public void SpritesFadeOutAndGo_ThickTakesTheFirstInit()
        {
            Components();
            // Init is called twice in a row. The blue colour and thickness 3 from the first call
            // remain, so the second call changes nothing.
            Get<SpriteAlphaLostThick>("AlphaLostThick").Init(3, Color.blue);
            Get<SpriteAlphaLostThick>("AlphaLostThick").Init(4, Color.red);
            Frames(15);
            Assert.Equal(0.5f, Get<SpriteRenderer>("AlphaLost").color.a, 2);
            SpriteRenderer r = Get<SpriteRenderer>("AlphaLostThick");
            Assert.Equal((0f, 0f, 1f), (r.color.r, r.color.g, r.color.b));
            Assert.Equal(0.5f, r.color.a, 2);
            // Reading material returns the renderer's own instance, made from sharedMaterial on
            // the first read and the same object on later reads.
            Assert.Equal(3f, r.material.GetFloat("_Thickness"));
            // Fifteen frames bring both sprites to half alpha. Sixteen more frames and both have
            // destroyed themselves.
            Frames(16);
            Assert.True(Obj("AlphaLost") == null && Obj("AlphaLostThick") == null);
        }

        [Fact]
        public void ParticlesGoOnTimeOrWhenStoppedWithoutChildren_ScaleBySetFactor()
        {
            Components();
            // ParticleTimed outlives frame 55 and is gone by frame 62. ParticleOnce is still
            // playing at 62, reads stopped by 82 and is gone by 92.
            Frames(55);
            Assert.False(Obj("ParticleTimed") == null);
            // Against the stub's defaults of startSize 1 and startSpeed 5, size 2 and speed 10 are
            // each twice as large.
            Assert.Contains("size 2 speed 10", Line("ParticleScale"));
            Frames(7);
            Assert.True(Obj("ParticleTimed") == null);
            Assert.True(Obj("Spark") == null);
            Assert.Contains("playing", Line("ParticleOnce"));
            Frames(20);
            Assert.Contains("stopped", Line("ParticleOnce"));
            Frames(10);
            Assert.True(Obj("ParticleOnce") == null);

            // A fresh scene in which Spark's speed is zero. ParticleOnce is still there after 200
            // frames, whereas the first scene lost it by frame 92.
            Components();
            Get<GOEffectSmallLost>("Spark").speed = 0;
            Frames(200);
            Assert.False(Obj("ParticleOnce") == null);
        }

        [Fact]
        public void BillboardTurnsToTheCameraEverySkipFramesWhileVisible()
        {
            Components();
            // The billboard faces the camera on the first frame. After the camera moves, it keeps
            // the old angle through frame 6 and has turned by frame 12. Once isVisible is false,
            // it stays put through 30 frames even though the camera moves again.
            Frames(1);
            Assert.Equal(210.964f, RotY("Billboard"), 2);
            Obj("Main Camera").transform.position = new Vector3(3, 1, 5);
            Frames(5);
            Assert.Equal(210.964f, RotY("Billboard"), 2);
            Frames(6);
            Assert.Equal(0f, FromZero(RotY("Billboard")), 3);
            Get<Renderer>("Billboard").isVisible = false;
            Obj("Main Camera").transform.position = new Vector3(0, 1, -5);
            Frames(30);
            Assert.Equal(0f, FromZero(RotY("Billboard")), 3);
        }

        [Fact]
        public void WheelSpinsWithTheArrowKeysAndPassesAClampedMotionAmount()
        {
            Components();
            // Holding UpArrow for 30 frames gives a negative x angular velocity near 5 and a
            // motion amount near 0.05. 300 more frames reach the 0.25 limit, and DownArrow then
            // pushes x back up.
            EngineHost.SetKey(KeyCode.UpArrow, true);
            Frames(30);
            Assert.InRange(Get<Rigidbody>("Wheel").angularVelocity.x, -5.1f, -4.8f);
            Assert.InRange(Get<Renderer>("Wheel").material.GetFloat("_MotionAmount"), 0.045f, 0.05f);
            Frames(300);
            Assert.Equal(0.25f, Get<Renderer>("Wheel").material.GetFloat("_MotionAmount"));
            EngineHost.SetKey(KeyCode.UpArrow, false);
            EngineHost.SetKey(KeyCode.DownArrow, true);
            float before = Get<Rigidbody>("Wheel").angularVelocity.x;
            Frames(10);
            Assert.True(Get<Rigidbody>("Wheel").angularVelocity.x > before);
        }

        [Fact]
        public void MaterialFactoryMakesOneNamedMaterialPerShader()
        {
            Components();
            MaterialFactory f = Get<ComponentsLibrary>("Library").materials;
            // Get caches one material per shader path, so the same path gives the same object, and
            // an unknown path throws ArgumentException.
            Material m = f.Get("Hidden/Post FX/Uber Shader");
            Assert.Equal("PostFX - Uber Shader", m.name);
            Assert.Same(m, f.Get("Hidden/Post FX/Uber Shader"));
            Assert.Throws<ArgumentException>(() => f.Get("Hidden/Post FX/Nope"));
            // Dispose destroys the cached material, but the null check waits one frame, matching
            // Unity, where Destroy takes effect at the end of the frame. Get then makes a new
            // material.
            f.Dispose();
            Frames(1);
            Assert.True(m == null);
            Assert.NotSame(m, f.Get("Hidden/Post FX/Uber Shader"));
        }

        [Theory]
        [InlineData(RuntimePlatform.WindowsPlayer, 1f, 1f)]
        [InlineData(RuntimePlatform.Android, 0f, -1f)]
        public void PlatformTweaks(RuntimePlatform platform, float match, float flip)
        {
            // The platform is set after the scene is built but before its first frame. On Android
            // the canvas matches width (0), and Flip and FlipLabel are mirrored in x, while
            // FlipText keeps scale 1 on both platforms.
            Components();
            EngineHost.Platform = platform;
            Frames(1);
            Assert.Equal(match, Get<CanvasScaler>("Canvas").matchWidthOrHeight);
            Assert.Equal(flip, S("FlipLabel").x);
            Assert.Equal(1f, S("FlipText").x);
            Assert.Equal(flip, S("Flip").x);
        }

        [Fact]
        public void NumberDisplaysPadAlignCountAndOverflowToNines()
        {
            Components();
            // no sprites set in the inspector: an empty array
            Get<MySpriteNum>("SpriteNum").spritesByManualSetting = new Sprite[0];
            Frames(1);
            // 123 in 5 slots of 15.4 (14 px and 10%), right aligned: two empty slots first
            Assert.Contains("shows \"123\" from x 30.8", Line("UINum"));
            MySpriteNum s = Get<MySpriteNum>("SpriteNum");
            s.setNum(42);
            Frames(1);
            Assert.Contains("shows \"042\"", Line("SpriteNum"));
            s.setNum(12345);
            Frames(1);
            Assert.Contains("shows \"12345\"", Line("SpriteNum"));

            MyUIImageNum n = Get<MyUIImageNum>("UINum");
            // initGauge(1000, 0) gives a maximum of 1000, so 500 sets the gauge scale to 0.5.
            // SetNumByCount counts up over frames: between 200 and 450 after 15 frames, and the
            // full 500 after 35.
            n.initGauge(1000, 0);
            n.SetNumByCount(500);
            Frames(15);
            Assert.InRange(n.num, 200, 450);
            Frames(20);
            Assert.Contains("shows \"500\" from x 30.8", Line("UINum"));
            Assert.Equal(0.5f, S("Gauge").x, 3);
            // A value too long for five slots shows as 99999, while num keeps the full 1234567 and
            // the gauge stops at its 1000 maximum.
            n.setNum(1234567);
            Frames(1);
            Assert.Contains("shows \"99999\"", Line("UINum"));
            Assert.Equal(1234567, n.num);
            Assert.Equal(1000f, Get<Gauge>("Gauge").getNowNum());
        }

        [Fact]
        public void GaugeMovesTowardTheValueAndClamps_HPShowsBoth()
        {
            Components();
            Frames(1);
            Gauge g = Get<Gauge>("Gauge");
            // Init(100, 50) starts the gauge at half. One frame after setNum(80) the scale has
            // moved only 0.02 toward 0.8, and it arrives within 20 more frames. SetNumInstant and
            // addNum change the scale with no frame run, and addNum keeps the value within 0 to
            // 100.
            g.Init(100, 50);
            g.setNum(80);
            Frames(1);
            Assert.Equal(0.52f, S("Gauge").x, 3);
            Frames(20);
            Assert.Equal(0.8f, S("Gauge").x, 3);
            g.SetNumInstant(30);
            Assert.Equal(0.3f, S("Gauge").x, 3);
            g.addNum(500);
            Assert.Equal(100f, g.getNowNum());
            g.addNum(-500);
            Assert.Equal(0f, g.getNowNum());

            HPNumAndGauge hp = Get<HPNumAndGauge>("HP");
            // After up(50) and 30 frames, the number reads 50 while the gauge keeps the 0.8 width
            // set by init.
            hp.init(100, 80);
            Frames(1);
            Assert.Contains("shows \"80\"", Line("HPNum"));
            Assert.Equal(0.8f, S("HPGauge").x, 3);
            hp.up(50);
            Frames(30);
            Assert.Contains("shows \"50\"", Line("HPNum"));
            Assert.Equal(0.8f, S("HPGauge").x, 3);
        }

        [Fact]
        public void HashKeepsValuesAndRoundTripsItsSaveString()
        {
            Components();
            MyHash h = Get<ComponentsLibrary>("Library").hash;
            // The save string lists each key and its value separated by ';' in the order they were
            // set, so party comes last. It joins arrays with ',', writes a bool as 1 or 0 and a
            // bool array as one digit per entry, and setSavesData rebuilds the same store from it.
            // An empty store saves as an empty string, and a missing key gives false from isName
            // and null from getsS.
            h.set("party", new[] { "a", "b" });
            Assert.Equal("shiro", h.getS("name"));
            Assert.Equal(3, h.get("level"));
            Assert.Equal(new[] { 1, 2, 3 }, h.gets("items"));
            Assert.True(h.getB("on"));
            Assert.Equal(new[] { true, false, true }, h.getBA("flags"));
            Assert.Equal(new[] { "a", "b" }, h.getsS("party"));
            MyHash back = new MyHash();
            back.setSavesData(h.getSavesData());
            Assert.Equal("name;shiro;level;3;items;1,2,3;on;1;flags;101;party;a,b", back.getSavesData());
            Assert.Equal(new[] { true, false, true }, back.getBA("flags"));
            Assert.False(back.isName("none"));
            Assert.Null(back.getsS("none"));
            back.setSavesData(new MyHash().getSavesData());
            Assert.Equal("", back.getSavesData());
        }

        [Fact]
        public void EnumIndexedStores()
        {
            Components();
            ComponentsLibrary lib = Get<ComponentsLibrary>("Library");
            // A missing entry reads as null, as MP's string does. Set changes the stored int at
            // once. The Library line joins ATK's int, string and float with '/', showing null for
            // the missing string.
            Assert.Equal(10, lib.ints.Get(Stat.HP));
            Assert.Equal("life", lib.strings.Get(Stat.HP));
            Assert.Null(lib.strings.Get(Stat.MP));
            Assert.Equal(1.5f, lib.floats.Get(Stat.ATK));
            lib.ints.Set(Stat.ATK, 7);
            Assert.Equal(7, lib.ints.Get(Stat.ATK));
            Assert.Contains("ATK=7/null/1.5", Line("Library"));
        }

        [Fact]
        public void SceneFlowRunsInitBindsLoopAndWaitsInsideLoop()
        {
            // While waiting in Title, the flow counts one loop per frame: 1 after the first frame
            // and 21 after 21. By frame 41 the scene has switched to InitPlay, the loop count is
            // back between 5 and 10, and the wait is over.
            Components();
            Frames(1);
            Assert.Contains("flow Title loops 1 wait True", Line("Library"));
            Frames(20);
            Assert.Contains("flow Title loops 21 wait True", Line("Library"));
            Frames(20);
            ComponentsLibrary lib = Get<ComponentsLibrary>("Library");
            Assert.True(lib.flow.IsScene(lib.InitPlay));
            Assert.InRange(lib.loops, 5, 10);
            Assert.False(lib.flow.IsWait());
        }
    }
}
