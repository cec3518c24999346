/*
 * Handles an orb socket tile. Check either reports that an orb is already set or, if the bag holds
 * an orb of the tile's orbLv, offers to use it. Yes removes that orb from the bag, records it on
 * mapItem and shows the orb model. It then asks the VelneroNewDungeon component on the MainCtr
 * object to place steps for mapItem.stepsLv.
 */
using UnityEngine;
using NewDungeon;

namespace NewDungeon
{
    namespace MapObject
    {
        public class Orb : Root
        {
            public GameObject orb;
            global::Item orb_item;
            /// <summary>
            /// orb_item and gd are set by Check and read later by Yes, so Yes relies on Check
            /// having run first.
            /// </summary>
            GameData gd;

            // Use this for initialization
            void Start()
            {
                // A socket whose map item already has its orb shows the model from the start.
                if (mapItem.orbOn)
                {
                    orb.SetActive(true);
                }
            }

            // Update is called once per frame
            void Update()
            {
                AutoDie();
            }

            /// <summary>
            /// The new modifier hides Root.Check, so this version runs only when called through an
            /// Orb-typed reference.
            /// </summary>
            public new void Check()
            {
                gd = tempQVGA3_Canvas.gdStatic;
                if (mapItem.orbOn)
                {
                    Map.AddMesWindow(Localize.GetLocalize("オーブがはめこまれている。"));
                    return;
                }
                else
                {
                    orb_item = gd.haveOrb(mapItem.orbLv);
                    if (orb_item != null)
                    {
                        string mes = Localize.GetLocalize("丸いくぼみにオーブをはめれそうだ。") + gd.l.getItemS(orb_item, 1) + "Lv" + orb_item.lv + Localize.GetLocalize("を使う？");
                        Map.ShowYesNoBar(mes, Yes);
                    }
                    else
                    {
                        Map.AddMesWindow(Localize.GetLocalize("丸いくぼみのあるタイルだ。"));
                        return;
                    }
                }
            }
            public void Yes()
            {
                gd.removeItemBag(orb_item);
                mapItem.setOrb();
                orb.SetActive(true);
                Map.SE(Map.PATH_SOUND_SE+"orbset");
                // GameObject.Find looks up MainCtr by name on each call. It needs a
                // VelneroNewDungeon component on that object.
                GameObject.Find("MainCtr").GetComponent<VelneroNewDungeon>().SetSteps(mapItem.stepsLv);
                Map.AddMesWindow(Localize.GetLocalize("どこかに階段が出現したようだ。"));
            }

        }

    }
}
