using UnityEngine;
using UnityEngine.UI;

namespace NewDungeon.UI
{
    /// <summary>
    /// The skill in use: its icon and its SP cost.
    /// </summary>
    public class SkillPlate : MonoBehaviour
    {
        /// <summary>
        /// 0 the sword, 1 the glove's skill, then the magic by its plate (skill table column 7 + 2).
        /// </summary>
        public enum SkillType
        {
            Attack,
            Steal,
            Buff,
            Magic,
            Heal,
        }
        public Image icon;
        public Sprite[] icons;
        public Text spText;
        public SkillType type;

        public void Set(SkillType t, int sp)
        {
            type = t;
            icon.sprite = icons[(int)t];
            spText.text = "SP" + sp;
        }

        public void Change(SkillType t, int sp)
        {
            Set(t, sp);
        }
    }
}
