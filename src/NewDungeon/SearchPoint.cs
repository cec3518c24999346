/*
 * Handles a search tile that can be searched once. Check asks VelneroNewDungeon.Search whether the
 * character finds something at (x, y). On success, it destroys the effect objects, clears the
 * map's search point and removes the minimap marker.
 */
using UnityEngine;
using NewDungeon;

namespace NewDungeon
{
    namespace MapObject
    {
        public class SearchPoint : Root
        {
            public GameObject[] searchEf;
            public SerchPoint serchPoint;
            bool searched;
            // Use this for initialization
            void Start()
            {

            }

            // Update is called once per frame
            void Update()
            {

            }

            /// <summary>
            /// Returns false only once a search has already succeeded. A failed search still
            /// returns true and leaves the tile searchable.
            /// </summary>
            public bool Check(Chara c,int x,int y)
            {
                if (searched) return false;
                if(VelneroNewDungeon.Search(c.cd.shiroMapChara, serchPoint, x, y))
                {
                    foreach (GameObject s in searchEf)
                    {
                        Destroy(s);
                    }
                    searched = true;
                    Map.SetSearchPoint(null, x, y);
                    Map.RemoveNaviObject(x, y);
                }
                return true;
            }

        }

    }
}
