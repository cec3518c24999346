using UnityEngine;
using UnityEngine.UI;
using System;

namespace NewDungeon.UI
{
    /// <summary>
    /// A question over the map with yes and no. The map stops while it shows; left and right (or the
    /// two buttons) choose, select answers, cancel says no. Yes runs the action it was given.
    /// </summary>
    public class YesNo : MonoBehaviour
    {
        public Text title;
        /// <summary>
        /// 0 yes, 1 no; the chosen one is white.
        /// </summary>
        public Text[] answers;
        int select;
        Action yes;

        public void Init(string title, Action yes)
        {
            this.title.text = title;
            this.yes = yes;
            Map.AllStop(true);
            CharaCtr.AllOff(true);
            // The select that asked is still down in this frame.
            VelneroInput.DisableTime();
            Carsol(0);
        }

        void Update()
        {
            if (VelneroInput.Left() || VelneroInput.Right())
            {
                Map.SE_Carsol();
                Carsol(1 - select);
            }
            else if (VelneroInput.Select())
            {
                Answer(select == 0);
            }
            else if (VelneroInput.Cancel())
            {
                Answer(false);
            }
        }

        void Carsol(int s)
        {
            select = s;
            for (int i = 0; i < answers.Length; i++)
            {
                answers[i].color = i == select ? Color.white : Color.gray;
            }
        }

        public void Yes()
        {
            Answer(true);
        }
        public void No()
        {
            Answer(false);
        }

        void Answer(bool y)
        {
            Destroy(gameObject);
            Map.AllStop(false);
            CharaCtr.AllOff(false);
            if (y)
            {
                Map.SE_Select();
                yes();
            }
            else
            {
                Map.SE_Cancel();
            }
        }
    }
}
