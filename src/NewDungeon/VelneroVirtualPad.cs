using UnityEngine;

namespace NewDungeon
{
    /// <summary>
    /// The on-screen pad. Its buttons call ButtonDown/ButtonUp with a Key; Down and Up are true for
    /// one frame after the change, Hold while the button is held.
    /// </summary>
    public class VelneroVirtualPad : MonoBehaviour
    {
        public enum Key
        {
            SELECT,
            CANCEL,
            UP,
            DOWN,
            LEFT,
            RIGHT,
        }
        static bool[] hold = new bool[6];
        static bool[] holdOld = new bool[6];
        static bool[] down = new bool[6];
        static bool[] up = new bool[6];

        void Update()
        {
            for (int i = 0; i < hold.Length; i++)
            {
                down[i] = hold[i] && !holdOld[i];
                up[i] = !hold[i] && holdOld[i];
                holdOld[i] = hold[i];
            }
        }

        public void ButtonDown(int key)
        {
            hold[key] = true;
        }
        public void ButtonUp(int key)
        {
            hold[key] = false;
        }

        public static bool Down(Key k)
        {
            return down[(int)k];
        }
        public static bool Up(Key k)
        {
            return up[(int)k];
        }
        public static bool Hold(Key k)
        {
            return hold[(int)k];
        }
    }
}
