using UnityEngine;
using UnityEngine.UI;

namespace NewDungeon.UI
{
    /// <summary>
    /// The popup that tells a supply is complete: its window shows the message for a few seconds
    /// with the supply sound.
    /// </summary>
    public class Supply : MonoBehaviour
    {
        public GameObject window;
        public Text text;
        public float showTime = 3f;
        static Supply supplyStatic;
        float time;

        void Awake()
        {
            supplyStatic = this;
        }

        void Update()
        {
            if (!window.activeSelf)
            {
                return;
            }
            time -= Time.deltaTime;
            if (time <= 0f)
            {
                window.SetActive(false);
            }
        }

        public static void Show(string mes)
        {
            supplyStatic.text.text = mes;
            supplyStatic.window.SetActive(true);
            supplyStatic.time = supplyStatic.showTime;
            Map.SE(Map.PATH_SOUND_SE + "supply");
        }
    }
}
