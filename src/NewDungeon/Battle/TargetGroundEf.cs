using UnityEngine;

namespace NewDungeon.Battle
{
    /// <summary>
    /// One lit cell of a target area. All of them go when on is turned off.
    /// </summary>
    public class TargetGroundEf : MonoBehaviour
    {
        public static bool on;

        void Update()
        {
            if (!on)
            {
                Destroy(gameObject);
            }
        }
    }
}
