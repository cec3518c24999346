using UnityEngine;
using System.Collections.Generic;

namespace NewDungeon
{
    /// <summary>
    /// A part of the on-screen pad with a place for landscape and one for portrait screens.
    /// </summary>
    public class VirtualPadPositioning : MonoBehaviour
    {
        public Vector2 landscape;
        public Vector2 portrait;
        static List<VirtualPadPositioning> l_pad = new List<VirtualPadPositioning>();

        void Awake()
        {
            l_pad.Add(this);
        }
        void OnDestroy()
        {
            l_pad.Remove(this);
        }

        public static void UpOrientation(DeviceOrientation o)
        {
            bool port = (o == DeviceOrientation.Portrait || o == DeviceOrientation.PortraitUpsideDown);
            foreach (VirtualPadPositioning p in l_pad)
            {
                p.GetComponent<RectTransform>().anchoredPosition = port ? p.portrait : p.landscape;
            }
        }
    }
}
