/// <summary>
/// Loads a text file of the game from Resources, e.g. "data/dangeonData.csv" from
/// Resources/data/dangeonData.csv.
/// </summary>
public class tips_txt_load {
	public string load_txt(string path){
		// Resources paths go without the extension.
		int dot = path.LastIndexOf('.');
		if(dot > path.LastIndexOf('/')) path = path.Substring(0, dot);
		return new MyWork().loadRText(path);
	}
}
