/*
 * Handles a locked staircase tile. Check looks for a key in the bag whose level matches the tile's
 * stepsLv and, if one is there, asks the player with a yes/no bar. Yes uses up that key, hides the
 * door objects and spawns an unlock effect. It then replaces this component with a plain Steps
 * that takes over the same mapItem.
 */
using UnityEngine;
using NewDungeon;

namespace NewDungeon
{
    namespace MapObject
    {
        public class LockSteps : Steps
        {
            public GameObject[] doors;
            global::Item steps_key;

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
                GameData GD = tempQVGA3_Canvas.gdStatic;
                // The key is kept in a field so that Yes, called later by the yes/no bar, removes
                // the same item.
                steps_key = GD.haveKey(mapItem.stepsLv);
                if (steps_key != null)
                {
                    Map.ShowYesNoBar(GD.l.getItemS(steps_key,1)+"Lv"+steps_key.lv+Localize.GetLocalize("を使う？"),Yes);
                }
                else
                {
                    Map.AddMesWindow(Localize.GetLocalize("カギがかかっている。"));
                    return;
                }
            }

            public void Yes()
            {
                Map.SE(Map.PATH_SOUND_SE + "KeyUnlock");
                GameData GD = tempQVGA3_Canvas.gdStatic;
                GD.removeItemBag(steps_key);
                foreach(GameObject g in doors)
                {
                    g.SetActive(false);
                }
                MyWork.loadInstantiateLocalStatic(Map.PATH_MAP + "Common/KeyUnlock", transform, new Vector3(0, 0.2f, 0));
                Steps s = gameObject.AddComponent<Steps>();
                // The new Steps and mapItem.mapObject are linked to each other before this
                // component goes away.
                mapItem.stepsLv = 0;
                s.mapItem = mapItem;
                mapItem.mapObject = s;
                // Destroy(this) removes only this component, so the GameObject and the added Steps
                // stay.
                Destroy(this);

            }


        }

    }
}
