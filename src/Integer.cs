/// <summary>
/// java.lang.Integer: parseInt only.
/// </summary>
public class Integer {
	/// <summary>
	/// Surrounding spaces and a CR from CRLF text are allowed; anything else that is not a
	/// number throws, as in Java.
	/// </summary>
	public static int parseInt(string s){
		return int.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}
}
