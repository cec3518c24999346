using UnityEngine;
using UnityEngine.UI;

namespace NewDungeon.BattleBar.CharaState
{
    /// <summary>
    /// One fighter on the bar: its name and its HP, kept up with its data.
    /// </summary>
    public class Fighter : MonoBehaviour
    {
        public Text nameText;
        public HPNumAndGauge hp;
        CharaData cd;
        int hpOld;

        /// <summary>
        /// A shown copy of this template beside it for cd.
        /// </summary>
        public void Copy(CharaData cd)
        {
            Fighter f = Instantiate(this);
            f.transform.SetParent(transform.parent, false);
            f.cd = cd;
            f.nameText.text = cd.shiroMapChara.mc.name;
            f.hp.init(cd.shiroMapChara.mc.hpMax, cd.shiroMapChara.mc.hp);
            f.hpOld = cd.shiroMapChara.mc.hp;
            f.gameObject.SetActive(true);
        }

        void Update()
        {
            int now = cd.shiroMapChara.mc.hp;
            if (now != hpOld)
            {
                hp.gauge.setNum(now);
                hp.up(now);
                hpOld = now;
            }
        }
    }
}
