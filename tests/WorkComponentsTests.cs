/*
 * Tests the example components by building their scene with Components(), advancing simulated
 * frames with Frames, and setting inputs, platform and network state through EngineHost. Results
 * are read back through Obj, Get and Line, which returns each object's status text. The sound test
 * resets volumes in a finally block because a new MySound picks them up. Press and Capture bundle
 * input sequences, and PngSize reads image dimensions from a saved file.
 */
using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Tests.SceneHelper;

namespace Tests
{
    // the scripts that need MyWork, through the component scene of example/
    public class WorkComponentsTests
    {
        [Fact]
        public void VibrationShakesWithinItsRangeThenStopsAtHome()
        {
            Components();
            // far keeps the largest absolute x or y offset seen over 29 frames, so the range check
            // bounds the shake's amplitude rather than matching exact positions.
            float far = 0;
            for (int i = 0; i < 29; i++)
            {
                Frames(1);
                Vector3 p = Obj("Vibration").transform.position;
                far = Mathf.Max(far, Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.y)));
            }
            Assert.InRange(far, 0.05f, 0.1f);
            // Two more frames end the effect: the object is then exactly at the origin and its
            // status line reports the component off.
            Frames(2);
            Assert.Equal(Vector3.zero, Obj("Vibration").transform.position);
            Assert.EndsWith("[GOEffectVibration(off)]", Line("Vibration"));
            // Re-enabling it restarts the shake, and three frames are enough to move the object
            // off home.
            Get<GOEffectVibration>("Vibration").enabled = true;
            Frames(3);
            Assert.NotEqual(Vector3.zero, Obj("Vibration").transform.position);
            // a switched direction takes at once: the other axis stays
            Transform t = Obj("Vibration").transform;
            Get<GOEffectVibration>("Vibration").changeDirection(false, true);
            // x is read right after the switch and before any frame, so the equality shows that no
            // later frame moves it.
            float x = t.position.x;
            Frames(10);
            Assert.Equal(x, t.position.x);
            Get<GOEffectVibration>("Vibration").changeDirection(true, false);
            float y = t.position.y;
            Frames(10);
            Assert.Equal(y, t.position.y);
        }

        [Fact]
        public void ImageNumCopiesTheDigitCellsOfItsStrip()
        {
            Components();
            MyImageNum n = Get<MyImageNum>("ImageNum");
            // Line shows the screen cells as text, so each assertion checks which digit cells were
            // copied.
            n.draw(123, 0, 0);
            Assert.EndsWith("screen \"123\"", Line("ImageNum"));
            // drawZero pads to the given count of cells with zeros: 5 in 4 cells gives 0005.
            n.drawZero(5, 0, 0, 4);
            Assert.EndsWith("screen \"0005\"", Line("ImageNum"));
            // the last three digits, right aligned; the fourth cell keeps what was there
            n.draw(98765, 0, 0, 3);
            Assert.EndsWith("screen \"7655\"", Line("ImageNum"));
            // With three cells, 4 fills only the rightmost one, and the cells for absent leading
            // digits keep 7 and 6 from before, giving 7645.
            n.draw(4, 0, 0, 3);
            Assert.EndsWith("screen \"7645\"", Line("ImageNum"));
        }

        [Fact]
        public void SoundPlaysBgmAndSesAndKeepsVolumesAcrossInstances()
        {
            Components();
            Frames(1);
            MySound s = Get<MySound>("Sound");
            s.bgm2("bgm1");
            Frames(30);
            // a 0.25 s clip, still playing: it loops
            Assert.Contains("bgm bgm1 playing", Line("Sound"));
            // setOff(true) silences the playing bgm without removing it, and setOn lets it sound
            // again.
            s.setOff(true);
            Frames(1);
            Assert.Contains("bgm bgm1 silent", Line("Sound"));
            s.setOn();
            s.setOff();
            s.se(Resources.Load<AudioClip>("sound/se/se1"));
            Frames(1);
            Assert.Contains("bgm bgm1 silent vol 1 se playing 0/21", Line("Sound"));
            s.bgm(Resources.Load<AudioClip>("sound/se/se2"));
            s.setOn();
            Frames(1);
            Assert.Contains("bgm se2 playing", Line("Sound"));

            string[] names = { "se1", "se2" };
            // seLoad2 rewrites the array in place, prefixing each name with its resource folder.
            s.seLoad2(names);
            Assert.Equal("sound/se/se1", names[0]);
            s.se2(0);
            s.se2(1);
            s.se(1);
            s.se("sound/se/se1");
            Frames(1);
            Assert.Contains("se playing 3/21", Line("Sound"));
            Frames(20);
            // Twenty more frames later, the reported count has fallen from 3 to 2.
            Assert.Contains("se playing 2/21", Line("Sound"));
            s.groupSeLoad(0, new[] { "sound/se/se1", "sound/se/se2" });
            s.groupSePlay2(0, 1);
            s.groupSePlay(0, 0);
            Frames(1);
            Assert.Contains("se playing 3/21", Line("Sound"));
            s.groupSeReset();
            // After groupSeReset the group is gone, so playing from it throws.
            Assert.Throws<NullReferenceException>(() => s.groupSePlay(0, 0));

            try
            {
                // The volumes set here show up on a MySound created afterwards, so the finally
                // block resets them to 1 to keep them from reaching later tests.
                s.setVolumeBgm(0.3f);
                s.setVolumeSe(0.6f);
                GameObject other = new GameObject("Sound2");
                other.AddComponent<MySound>();
                ComponentsScene.Objects.Add(other);
                Frames(1);
                Assert.Contains("bgm none silent vol 0.3 se playing 0/21 vol 0.6", Line("Sound2"));
            }
            finally
            {
                s.setVolumeBgm(1);
                s.setVolumeSe(1);
            }
        }

        /// <summary>
        /// Holds the button at the start point for the given frames, then moves and releases in the
        /// same step. The gesture therefore sees only the start and end points, and one more frame
        /// lets the release be handled.
        /// </summary>
        static void Press(int frames, float x, float y, float toX, float toY)
        {
            EngineHost.SetMouse(new Vector3(x, y, 0));
            EngineHost.SetMouseButton(0, true);
            Frames(frames);
            EngineHost.SetMouse(new Vector3(toX, toY, 0));
            EngineHost.SetMouseButton(0, false);
            Frames(1);
        }

        [Fact]
        public void TouchTellsTapHoldAndFlickDirections()
        {
            Components();
            ComponentsLibrary lib = Get<ComponentsLibrary>("Library");
            Frames(1);
            // A 20 px move is under the flick distance, so it counts as a tap at (170,240): 340/2,
            // and (960-480)/2 with y flipped.
            Press(2, 320, 480, 340, 480);
            Assert.Equal("tap", lib.gesture);
            Assert.Contains("touch tap at (170,240)", Line("Library"));
            EngineHost.SetMouseButton(0, true);
            Frames(22);
            Assert.Equal("hold", lib.gesture);
            // The gesture is reset by hand, and the two frames after release leave it unchanged,
            // so releasing after a hold adds no tap.
            lib.gesture = "none";
            EngineHost.SetMouseButton(0, false);
            Frames(2);
            Assert.Equal("none", lib.gesture);
            // screen y grows upward, MyTouch's downward: 1 left, 3 right, 2 up, 0 down; 70 px (35 at scale 2) make a flick
            foreach (var (toX, toY, dir) in new[] { (100f, 480f, 1), (500f, 480f, 3), (320f, 700f, 2), (320f, 300f, 0) })
            {
                Press(2, 320, 480, toX, toY);
                Assert.Equal("flick " + dir, lib.gesture);
            }

            // rects are in the 320x480 design: (100,100,50,50) covers screen 200..300 at scale 2, tested at the press point
            lib.enabled = false;
            MyTouch t = lib.touch;
            foreach (var (x, y, inside) in new[] { (250f, 250f, true), (150f, 250f, false) })
            {
                // Flipping 960 - y gives screen y 710 for y = 250, which is design y 125. x = 250
                // gives design x 125, inside 100..150, while x = 150 gives 75, outside.
                EngineHost.SetMouse(new Vector3(x, 960 - y, 0));
                EngineHost.SetMouseButton(0, true);
                Frames(1);
                t.task();
                EngineHost.SetMouseButton(0, false);
                Frames(1);
                t.task();
                Assert.Equal(inside, t.tap(new Rect(100, 100, 50, 50)));
                t.reset();
            }
            EngineHost.SetMouse(new Vector3(900, 0, 0));
            // Screen (900,0) maps to (900/2, (960-0)/2) = (450,480), with no clamping to the 320
            // design width.
            Assert.Equal(new Vector2(450, 480), t.getMousePos());
        }

        [Fact]
        public void FileSetGivesEachFilesText()
        {
            Components();
            CreateFileSetCtr.init("data/fileset");
            Assert.Equal("Hello from the file set.", CreateFileSetCtr.getText("hello.txt"));
            Assert.Equal("しろ", CreateFileSetCtr.getText("name.txt"));
            // Initializing with a missing folder leaves the texts loaded before in place.
            CreateFileSetCtr.init("data/missing");
            Assert.Equal("しろ", CreateFileSetCtr.getText("name.txt"));
        }

        [Fact]
        public void AdmobFlagsFollowTheBannerOnlyAfterALoadBeganAndOnline()
        {
            Components();
            // On Android, setBanner uses its first id.
            EngineHost.Platform = RuntimePlatform.Android;
            MyAdmob.setBanner("android", "iphone");
            BannerView b = BannerView.Last;
            Assert.Equal("android", b.AdUnitId);
            Assert.True(b.LoadRequested);
            // Show changes the banner's visibility whether or not a load has finished.
            MyAdmob.Show(true);
            Assert.True(b.IsShown);
            MyAdmob.Show(false);
            Assert.False(b.IsShown);
            // While the network is unreachable, a loaded event leaves adLoaded false.
            b.RaiseLoaded();
            Assert.False(MyAdmob.adLoaded);
            EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            b.RaiseLoaded();
            b.RaiseFailedToLoad();
            b.RaiseClosed();
            Assert.EndsWith("Admob start True loaded True error True closed True shown False", Line("Admob"));
            // Once adLoadStart is cleared, a later loaded event is ignored.
            MyAdmob.adLoadStart = MyAdmob.adLoaded = false;
            b.RaiseLoaded();
            Assert.False(MyAdmob.adLoaded);
        }

        /// <summary>
        /// Points both capture components at dir and presses and releases the key over a frame,
        /// then returns the names of the files written, joined with commas.
        /// </summary>
        static string Capture(RuntimePlatform platform, string dir, KeyCode key)
        {
            Components();
            EngineHost.Platform = platform;
            Get<MyScreenCapture>("Capture").path = dir;
            Get<MyScreenCapture>("Main Camera").path = dir;
            Frames(1);
            EngineHost.SetKey(key, true);
            Frames(1);
            EngineHost.SetKey(key, false);
            return string.Join(",", Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName));
        }

        static (int, int) PngSize(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            // Per the PNG format, the IHDR width and height are big-endian integers at bytes 16–19
            // and 20–23.
            return (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
        }

        [Fact]
        public void ScreenCaptureSavesNumberedShotsInTheEditorOnly()
        {
            string dir = TempDir();
            try
            {
                // Mouse1 in an editor writes shot0.png and saves a count of 1.
                Assert.Equal("count.txt,shot0.png", Capture(RuntimePlatform.WindowsEditor, dir, KeyCode.Mouse1));
                // A full capture has the 640x960 screen size.
                Assert.Equal((640, 960), PngSize(Path.Combine(dir, "shot0.png")));
                Assert.Equal("1", File.ReadAllText(Path.Combine(dir, "count.txt")));
                // a new run goes on from the kept count; the camera's partial capture numbers after its increment
                Capture(RuntimePlatform.OSXEditor, dir, KeyCode.Mouse1);
                Assert.True(File.Exists(Path.Combine(dir, "shot1.png")));
                // P takes the 64x48 partial capture, which keeps its own count in count_part.txt.
                Capture(RuntimePlatform.WindowsEditor, dir, KeyCode.P);
                Assert.Equal((64, 48), PngSize(Path.Combine(dir, "part1.png")));
                Assert.Equal("1", File.ReadAllText(Path.Combine(dir, "count_part.txt")));
                Directory.Delete(dir, true);
                Directory.CreateDirectory(dir);
                // The folder is emptied first, so the empty result shows that nothing is captured
                // on Android.
                Assert.Equal("", Capture(RuntimePlatform.Android, dir, KeyCode.Mouse1));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
