using UnityEngine;

namespace NewDungeon.BattleBar
{
    public class IconCircle : MonoBehaviour
    {
        /// <summary>
        /// The four directions follow MyWork.Direction from 2 on (CharaCtr.VirtualPadCross).
        /// </summary>
        public enum IconType
        {
            NONE,
            OK,
            DOWN,
            LEFT,
            UP,
            RIGHT,
        }
    }
}
