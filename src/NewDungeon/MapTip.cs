/*
 * Removes a map tile after the player has stayed out of range. A coroutine checks once per second
 * and resets a counter whenever the player is within 25 units. After three far checks in a row, it
 * reports the tile to Map.mapDead and destroys it.
 */
using UnityEngine;
using System.Collections;

namespace NewDungeon
{
    public class MapTip : MonoBehaviour
    {
        Transform tra;
        Transform player;
        float range = 25f;

        float deadTimeCount;
        // Use this for initialization
	    void Start () 
	    {
            tra = transform;
            StartCoroutine(Check());
	    }

        /// <summary>
        /// Must run within one second of Start, because the first check reads player.position.
        /// </summary>
        public void Init(Transform player)
        {
            this.player = player;
        }

        IEnumerator Check()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                if (Vector3.Distance(tra.position, player.position) < range)
                {
                    deadTimeCount = 0;
                }
                else
                {
                    deadTimeCount++;
                    if (deadTimeCount >= 3)
                    {
                        // The map y is the negated local z, so a tile at local (3, 0, -5) reports
                        // (3, 5).
                        Map.mapDead((int)tra.localPosition.x, (int)-tra.localPosition.z);
                        Destroy(gameObject);
                        break;
                    }
                }
            }
        }

    }
}
