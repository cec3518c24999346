/*
 * Helpers that rebuild the components scene on a reset engine, then let tests find objects by
 * name, step frames and read the scene's text display; Components must run before Obj, Get, Frames
 * or Line.
 */
using System.IO;
using System.Linq;
using UnityEngine;

namespace Tests
{
    /// <summary>The component scene as example/ builds it, on a fresh engine with Random seeded 0.</summary>
    public static class SceneHelper
    {
        public static void Components()
        {
            // Static screen and ad flags are cleared so values from an earlier test don't carry
            // over.
            EngineHost.Reset();
            MyDraw.screen = null;
            MyAdmob.adLoadStart = MyAdmob.adLoaded = MyAdmob.adError = MyAdmob.adClose = false;
            Host.Start("components", 0);
        }

        public static GameObject Obj(string name)
        {
            // First throws when no object has this name.
            return ComponentsScene.Objects.First(g => g.name == name);
        }

        public static T Get<T>(string name)
        {
            return Obj(name).GetComponent<T>();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) EngineHost.Step(Runner.FrameTime);
        }

        /// <summary>The show line of one object, as a player reads it.</summary>
        public static string Line(string name)
        {
            StringWriter w = new StringWriter();
            ComponentsScene.Show(w);
            // Matching on name plus a space keeps "Bar" from matching "Barrel"; TrimEnd drops a
            // carriage return left by CRLF output.
            return w.ToString().Split('\n').First(l => l.StartsWith(name + " ")).TrimEnd('\r');
        }

        public static string TempDir()
        {
            // The GUID gives each call its own directory.
            string d = Path.Combine(Path.GetTempPath(), "components-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }
    }
}
