using UnityEngine;
using System;

namespace NewDungeon.UI
{
    public class YesNo : MonoBehaviour
    {
        public void Init(string title, Action yes)
        {
        }
    }
}
