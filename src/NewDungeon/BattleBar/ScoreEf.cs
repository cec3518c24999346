using UnityEngine;

namespace NewDungeon.BattleBar
{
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

        public static Color GetScoreColor(ScoreGroup g)
        {
            return Color.white;
        }
    }
}
