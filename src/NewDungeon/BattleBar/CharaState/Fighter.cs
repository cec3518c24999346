using UnityEngine;

namespace NewDungeon.BattleBar.CharaState
{
    public class Fighter : MonoBehaviour
    {
    }
}
