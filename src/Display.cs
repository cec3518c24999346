/// <summary>
/// Key codes of the phone (DoJa Display), as commonCanvas.processEvent receives them.
/// </summary>
public class Display {
	public const int KEY_1 = 1;
	public const int KEY_LEFT = 16;
	public const int KEY_UP = 17;
	public const int KEY_RIGHT = 18;
	public const int KEY_DOWN = 19;
	public const int KEY_SELECT = 20;
	public const int KEY_SOFT1 = 21;
	public const int KEY_SOFT2 = 22;
}
