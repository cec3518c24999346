using UnityEngine;

namespace NewDungeon.UI.Menu
{
    public class Ctr : MonoBehaviour
    {
        public void Show()
        {
        }
    }
}
