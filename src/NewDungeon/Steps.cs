using UnityEngine;

namespace NewDungeon
{
    namespace MapObject
    {
        /// <summary>
        /// Plain stairs. Check opens the next-floor UI and hides Root.Check with new.
        /// </summary>
        public class Steps : Root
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

            public new void Check()
            {
                Map.ShowNextFloorUI();
            }

        }

    }
}
