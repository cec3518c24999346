using UnityEngine;
using UnityEngine.UI;

namespace NewDungeon.UI.Menu
{
    /// <summary>
    /// The menu list over the map: one entry a MenuType after NONE, named by Map.GetMenuTypeName.
    /// Up and down choose, select opens the entry's phone screen (escape leaves the floor for home),
    /// cancel closes the list, and so does a fight (Map.IsMenuBan). While a phone screen
    /// runs, the keys go to it; when it ends, the map goes on and an item chosen there is used.
    /// </summary>
    public class Ctr : MonoBehaviour
    {
        public Text[] entries;
        int select;
        bool sub;

        void Awake()
        {
            // The phone screens are made with the phone context of the dungeon screen.
            Dangeon.soStatic = HomeCtr.PhoneSound(gameObject);
            Dangeon.keyStatic = new ShiroMini.Keys();
            Dangeon.gdStatic = tempQVGA3_Canvas.gdStatic;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].text = Map.GetMenuTypeName((Map.MenuType)(i + 1));
            }
            Carsol(0);
        }

        void Update()
        {
            if (Map.IsSubMenu())
            {
                sub = true;
                HomeCtr.PhoneKeys();
                return;
            }
            if (sub)
            {
                sub = false;
                Map.AllStop(false);
                VelneroNewDungeon.useItem();
                return;
            }
            // The fight's ban closes the list as its cancel does, so the guard bar takes select.
            if (Map.IsMenuBan())
            {
                Close();
                CharaCtr.AllOff(false);
            }
            else if (VelneroInput.Up())
            {
                Map.SE_Carsol();
                Carsol((select + entries.Length - 1) % entries.Length);
            }
            else if (VelneroInput.Down())
            {
                Map.SE_Carsol();
                Carsol((select + 1) % entries.Length);
            }
            else if (VelneroInput.Select())
            {
                Map.SE_Select();
                Map.MenuType t = (Map.MenuType)(select + 1);
                if (t == Map.MenuType.ESCAPE)
                {
                    Close();
                    VelneroNewDungeon.End(Map.NextScene.HOME);
                }
                else
                {
                    Map.OpenMenu(t);
                }
            }
            else if (VelneroInput.Cancel())
            {
                Map.SE_Cancel();
                Close();
                CharaCtr.AllOff(false);
            }
        }

        void Carsol(int s)
        {
            select = s;
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].color = i == select ? Color.white : Color.gray;
            }
        }

        void Close()
        {
            gameObject.SetActive(false);
            Map.CloseMenuList();
        }
    }
}
