/// <summary>
/// The game's tables, read from Resources/data: items, enemies and skills, one row a line, cells
/// split by commas, the id in cell 0. Lines starting with "//" are comments. The getX methods
/// give cell col of the row with that id.
/// </summary>
public class Library {
	public string[][] item;
	public string[][] enemy;
	public string[][] skill;

	private tips_CLDC1_work tCw = new tips_CLDC1_work();
	private tips_txt_load ttl = new tips_txt_load();

	public Library(){
		item = load("data/itemData.csv");
		enemy = load("data/enemyData.csv");
		skill = load("data/skillData.csv");
	}

	private string[][] load(string path){
		string[] lines = tCw.split(ttl.load_txt(path), "\n");
		Vector v = new Vector();
		for(int i=0;i<lines.Length;i++){
			string s = lines[i].TrimEnd('\r');
			if(s.Length == 0 || s.indexOf("//") == 0) continue;
			v.addElement(tCw.split(s, ","));
		}
		string[][] t = new string[v.size()][];
		for(int i=0;i<t.Length;i++){
			t[i] = (string[])v.elementAt(i);
		}
		return t;
	}

	private string[] row(string[][] t,int id){
		for(int i=0;i<t.Length;i++){
			if(tCw.parse(t[i][0]) == id) return t[i];
		}
		return null;
	}

	public string getItemS(Item it,int col){
		return row(item, it.id)[col];
	}
	public int getItem(Item it,int col){
		return tCw.parse(getItemS(it, col));
	}
	public string getEnemyS(int id,int col){
		return row(enemy, id)[col];
	}
	public int getEnemy(int id,int col){
		return tCw.parse(getEnemyS(id, col));
	}
	public string getSkillS(int id,int col){
		return row(skill, id)[col];
	}
	public int getSkill(int id,int col){
		return tCw.parse(getSkillS(id, col));
	}

	/// <summary>
	/// Experience from lv to lv+1: 15 at level 1, 30 at level 2, 55 at level 3.
	/// </summary>
	public int getExpNext(int lv){
		return lv * lv * 5 + 10;
	}
	/// <summary>
	/// Experience for an enemy of this rank (its column 6) beaten on this floor.
	/// </summary>
	public int getExpEnemy(int rank,int floor){
		return (floor + 2) * (rank + 1);
	}
}
