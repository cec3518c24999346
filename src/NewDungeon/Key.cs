namespace NewDungeon
{
    /// <summary>
    /// Buttons of the gamepad table (InputKey.GamePad, SaveData.gamepad_keys), in its order.
    /// </summary>
    public enum Key
    {
        SELECT,
        CANCEL,
        SKILL,
    }
}
