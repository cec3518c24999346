using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The home scene: the "GameData" object (kept through loads) and the home controller running one screen,
/// dan (floor selection), gatya (prize draw) or help; a chosen floor loads the dungeon scene.
/// </summary>
public static class HomeScene
{
    public static string Screen = "dan";

    public static void Build(string screen)
    {
        EngineHost.RegisterScene(HomeCtr.DUNGEON_SCENE, () => DungeonScene.Build(tempQVGA3_Canvas.gdStatic.dangeonF));
        if (GameObject.Find("GameData") == null) new GameObject("GameData").AddComponent<My.GameData>();
        new GameObject("HomeCtr").AddComponent<HomeCtr>().sub = (HomeCtr.Sub)Enum.Parse(typeof(HomeCtr.Sub), screen, true);
    }

    /// <summary>The phone screen as shown: soft key labels, then text runs (y is the baseline) and filled rectangles in drawing order,
    /// "screen ended" once the screen was left; the dungeon once a floor was chosen.</summary>
    public static void Show(TextWriter w)
    {
        GameObject home = GameObject.Find("HomeCtr");
        if (home == null)
        {
            DungeonScene.Show(w);
            return;
        }
        Phone(w);
        if (home.GetComponent<HomeCtr>().home?.isEnd() == true) w.WriteLine("screen ended");
    }

    /// <summary>The phone screen: soft key labels, text runs and filled rectangles (the dungeon's menu screens too).</summary>
    public static void Phone(TextWriter w)
    {
        commonCanvas c = commonCanvas.frame;
        w.WriteLine("soft [" + c.softLabel[0] + "] [" + c.softLabel[1] + "]");
        foreach (commonCanvas.Drawn d in c.shown)
        {
            string color = "#" + d.color.ToString("X6") + (d.alpha < 255 ? " " + ((d.alpha * 100 + 127) / 255) + "%" : "");
            if (d.kind == "text") w.WriteLine("text " + d.x + "," + d.y + " " + color + " " + d.text);
            else if (d.kind == "rect") w.WriteLine("rect " + d.x + "," + d.y + " " + d.w + "x" + d.h + " " + color);
        }
    }
}
