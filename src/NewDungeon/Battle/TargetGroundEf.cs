using UnityEngine;

namespace NewDungeon.Battle
{
    public class TargetGroundEf : MonoBehaviour
    {
        public static bool on;
    }
}
