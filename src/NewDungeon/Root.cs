/*
 * Base class for objects placed on map cells. It holds the ShiroMapItem it represents and, about
 * once a second, removes itself when Map reports that its cell is no longer alive. Subclasses with
 * their own Update call AutoDie there, except SearchPoint.
 */
using UnityEngine;
using NewDungeon;

namespace NewDungeon
{
    namespace MapObject
    {
        public class Root : MonoBehaviour
        {
            public ShiroMapItem mapItem;

            public void Init(ShiroMapItem item)
            {
                mapItem = item;
            }
            // Use this for initialization
            void Start()
            {

            }

            float autodie_skip;
            // Update is called once per frame
            void Update()
            {
                AutoDie();
            }

            public void Check()
            {

            }

            /// <summary>
            /// Checks the map at most once per second. For a dead cell, it calls
            /// mapItem.WhenRemoveFromMap before destroying the GameObject.
            /// </summary>
            protected void AutoDie()
            {
                autodie_skip += Time.deltaTime;
                if (autodie_skip < 1)
                {
                    return;
                }
                else
                {
                    autodie_skip = 0f;
                }
                if(Map.IsMapAlive(mapItem.mapX, mapItem.mapY))
                {
                    return;
                }
                else
                {
                    mapItem.WhenRemoveFromMap();
                    Destroy(gameObject);
                }
            }
        }

    }
}
