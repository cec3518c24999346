/// <summary>
/// Texts are written in Japanese, and the Japanese text is what ships: a key is its own text.
/// </summary>
public class Localize {
	public static string GetLocalize(string japanese){
		return japanese;
	}
}
