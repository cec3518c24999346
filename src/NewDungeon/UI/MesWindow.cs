using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace NewDungeon.UI
{
    /// <summary>
    /// The message lines: a new line comes in at the bottom, and past lineMax the oldest goes.
    /// </summary>
    public class MesWindow : MonoBehaviour
    {
        public Text text;
        public int lineMax = 4;
        List<string> lines = new List<string>();

        public void Add(string s)
        {
            lines.Add(s);
            if (lines.Count > lineMax)
            {
                lines.RemoveAt(0);
            }
            text.text = string.Join("\n", lines.ToArray());
        }
    }
}
