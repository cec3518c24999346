using UnityEngine;

namespace My
{
    /// <summary>
    /// On the "GameData" object, kept through scene loads: the app-wide save (settings of the 3D
    /// dungeon, gamepad keys, screen lock) and the sound that every scene plays through it.
    /// </summary>
    public class GameData : MonoBehaviour
    {
        public NewDungeon.SaveData sd;
        static MySound sound;
        static string savePath = "save/save00";

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            sound = gameObject.AddComponent<MySound>();
            sound.init();
            if (MyWork.isDFileMobileStatic(savePath))
            {
                sd = LitJson.JsonMapper.ToObject<NewDungeon.SaveData>(MyWork.loadDmobileStatic(savePath));
            }
            else
            {
                sd = new NewDungeon.SaveData();
            }
        }

        public void save()
        {
            MyWork.saveDmobileStatic(savePath, LitJson.JsonMapper.ToJson(sd));
        }

        public static void BGM(string path)
        {
            sound.bgm(path);
        }
        public static void SE(string path)
        {
            sound.se(path);
        }
        public static void BGM(AudioClip clip)
        {
            sound.bgm(clip);
        }
        public static void SE(AudioClip clip)
        {
            sound.se(clip);
        }
    }
}
