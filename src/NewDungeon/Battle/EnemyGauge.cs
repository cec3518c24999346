using UnityEngine;

namespace NewDungeon.Battle
{
    public class EnemyGauge : MonoBehaviour
    {
        public Gauge ab;

        public void Init(int lv, int hp, int hpMax, float abSpeed)
        {
        }

        public void SetHp(int hp)
        {
        }
    }
}
