using UnityEngine;

namespace NewDungeon
{
    public class InputKey
    {
        public class GamePad
        {
            /// <summary>
            /// The gamepad buttons for the Key values, until the save holds its own.
            /// </summary>
            public static KeyCode[] button_keycode = new KeyCode[]
            {
                KeyCode.JoystickButton0,
                KeyCode.JoystickButton1,
                KeyCode.JoystickButton2,
            };
        }
    }
}
