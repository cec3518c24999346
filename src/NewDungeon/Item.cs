using UnityEngine;
using NewDungeon;

namespace NewDungeon
{
    namespace MapObject
    {
        /// <summary>
        /// Map object with no behaviour of its own; Check does nothing, so using it only hides the
        /// base Check.
        /// </summary>
        public class Item : Root
        {

            // Use this for initialization
            void Start()
            {

            }

            // Update is called once per frame
            void Update()
            {
                AutoDie();
            }

            public void Check()
            {

            }
        }

    }
}
