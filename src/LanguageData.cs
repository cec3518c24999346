/// <summary>
/// The language of the texts. Data files of another language carry the suffix GetTale gives,
/// e.g. "data/helpData2_en".
/// </summary>
public class LanguageData {
	public static string language = "ja";

	public static bool IsJapanese(){
		return language == "ja";
	}
	public static string GetTale(){
		if(IsJapanese()) return "";
		return "_" + language;
	}
}
