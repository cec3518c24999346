using UnityEngine;

namespace NewDungeon.BattleBar
{
    public class Ctr : MonoBehaviour
    {
        public enum Mode
        {
            NONE,
            ATTACK,
            GUARD,
            MAGIC,
        }

        public void Init(Mode mode, Chara player, CharaData[] targets, CharaData attacker)
        {
        }

        public static Mode GetModeBySkillID(int skillID)
        {
            return Mode.NONE;
        }

        public static void Tap(IconCircle.IconType t)
        {
        }

        public static void AttackAndDamage(CharaData attacker, CharaData[] targets, bool counter)
        {
        }

        public static float AttackEf(CharaData attacker, CharaData[] targets, ScoreEf.ScoreGroup g, bool flag)
        {
            return 0f;
        }

        public static void EnableDamageByNoBar(CharaData attacker, CharaData[] targets)
        {
        }

        public static void Magic(CharaData caster, CharaData[] targets)
        {
        }
    }
}
