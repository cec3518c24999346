using UnityEngine;
using UnityEngine.UI;

namespace NewDungeon.BattleBar
{
    /// <summary>
    /// How well the bar was stopped, shown in its colour. The groups follow the damage rules' bar
    /// point: 100, 90 on, 80 on, the rest, and 0 (a miss).
    /// </summary>
    public class ScoreEf : MonoBehaviour
    {
        public enum ScoreGroup
        {
            PERFECT,
            GREAT,
            GOOD,
            NORMAL,
            BAD,
        }
        static Color[] colors = { Color.yellow, Color.red, Color.green, Color.white, Color.gray };
        public Text text;

        public static ScoreGroup GetScoreGroup(int point)
        {
            if (point == 100)
            {
                return ScoreGroup.PERFECT;
            }
            if (point >= 90)
            {
                return ScoreGroup.GREAT;
            }
            if (point >= 80)
            {
                return ScoreGroup.GOOD;
            }
            if (point > 0)
            {
                return ScoreGroup.NORMAL;
            }
            return ScoreGroup.BAD;
        }

        public static Color GetScoreColor(ScoreGroup g)
        {
            return colors[(int)g];
        }

        public void Set(ScoreGroup g)
        {
            text.text = g.ToString();
            text.color = GetScoreColor(g);
            gameObject.SetActive(true);
        }
    }
}
