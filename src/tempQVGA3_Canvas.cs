/// <summary>
/// The phone game's canvas kept the one GameData that every screen shares.
/// </summary>
public class tempQVGA3_Canvas {
	public static GameData gdStatic;
}
