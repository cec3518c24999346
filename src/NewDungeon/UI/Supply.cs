using UnityEngine;

namespace NewDungeon.UI
{
    public class Supply : MonoBehaviour
    {
        public static void Show(string mes)
        {
        }
    }
}
