/// <summary>
/// Java's String.indexOf for the ported code: ordinal, -1 when absent.
/// </summary>
public static class StringIndexOf {
	public static int indexOf(this string s, string sub){
		return s.IndexOf(sub, System.StringComparison.Ordinal);
	}
}
