using UnityEngine;
using UnityEngine.UI;

namespace NewDungeon.Battle
{
    /// <summary>
    /// Over an enemy: its level, its HP gauge, and its AB gauge (the action gauge it attacks with
    /// when full), kept up with the enemy it sits on.
    /// </summary>
    public class EnemyGauge : MonoBehaviour
    {
        public Text lv;
        public Gauge hp;
        public Gauge ab;
        ShiroMapChara mc;

        public void Init(int lv, int hp, int hpMax, float abSpeed)
        {
            mc = transform.parent.GetComponent<Chara>().cd.shiroMapChara.mc;
            this.lv.text = "Lv" + lv;
            this.hp.setInit(hpMax, hp);
            ab.setInit(100, mc.ac);
            ab.speedFrame = (int)abSpeed;
        }

        void Update()
        {
            ab.setNum(mc.ac);
        }

        public void SetHp(int hp)
        {
            this.hp.setNum(hp);
        }
    }
}
