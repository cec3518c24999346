using UnityEngine;

namespace NewDungeon.UI
{
    /// <summary>
    /// On the prefab 3DDungeon/UI/NextFloor that stairs show: its YesNo asks to go down, and yes
    /// goes on to the next floor.
    /// </summary>
    public class NextFloor : MonoBehaviour
    {
        void Start()
        {
            GetComponent<YesNo>().Init(Localize.GetLocalize("次の階へ進みますか？"), VelneroNewDungeon.NextFloor);
        }
    }
}
