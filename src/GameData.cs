/// <summary>
/// The state of the phone game that every screen shares (tempQVGA3_Canvas.gdStatic): floors
/// reached, money, the bag and the storehouse, the book, story and clear flags, and the player
/// while a run goes on. The main dungeon has floors 1 to 200, the extra dungeon 201 to 300.
/// </summary>
public class GameData {
	public static int BAG_MAX = 20;
	public static int SOKO_MAX = 50;
	public static int ID_MAX = 1000;
	private static string SAVE_PATH = "save/gamedata";

	public Library l;
	public ShiroMapChara p;

	/// <summary>
	/// 0: stats and HP up to 999, levels to 99. 1: up to 9999 and 999.
	/// </summary>
	public int limit;

	public int dangeonF = 1;
	public int fMax = 1;
	public int fMax2 = 201;
	public int selectF = 1;
	public int selectF2 = 201;
	/// <summary>
	/// 1 once the extra dungeon is open.
	/// </summary>
	public int addDangeon;
	public bool homeToDangeon;
	public bool gameover;

	public int gold;
	public int medal;
	public int score;

	public Item[] bag = new Item[BAG_MAX];
	public Item[] soko = new Item[SOKO_MAX];
	/// <summary>
	/// The item chosen in the item menu, for VelneroNewDungeon.useItem.
	/// </summary>
	public Item useItem;
	public bool[] bookItem = new bool[ID_MAX];
	public bool[] bookEnemy = new bool[ID_MAX];
	public bool[] supplyComp = new bool[ID_MAX];

	public int[] clear = new int[3];
	public bool[] clearInfo = new bool[3];
	public int[] storyComp_steps = new int[30];
	public int[] storyComp_tu = new int[4];
	public int storyID;
	public bool storyToDangeon;

	/// <summary>
	/// Steps of lamp light and of poison guard left, and the guard's percent.
	/// </summary>
	public int lamp;
	public int poison;
	public int poisonP;
	/// <summary>
	/// Enemies now in the player's view.
	/// </summary>
	public int encount;

	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	public GameData(){
		l = new Library();
		load();
	}

	/// <summary>
	/// On to the next floor; the deepest floor of its dungeon follows, and passing floor 200 opens
	/// the extra dungeon.
	/// </summary>
	public void nextF(){
		dangeonF++;
		if(dangeonF <= 200){
			if(dangeonF > fMax) fMax = dangeonF;
		}else{
			addDangeon = 1;
			if(dangeonF > fMax2) fMax2 = dangeonF;
		}
	}

	/// <summary>
	/// Base stat of the floor's enemies.
	/// </summary>
	public int getBParaF(int f){
		return 2 + f;
	}
	/// <summary>
	/// What the equipment found by this floor adds to a player's power, added to the enemies'.
	/// </summary>
	public int getBParaFEquipPower(int f){
		return f / 2;
	}
	public int getEnemyLv(int id){
		return dangeonF;
	}
	/// <summary>
	/// Level 1, one more every 30 floors, and with n percent chance one more again.
	/// </summary>
	public int getItemLvF(int f,int n){
		int lv = 1 + f / 30;
		if(tCw.kakuritu(n)) lv++;
		return lv;
	}

	public void addGold(int x){
		gold += x;
	}
	public void addMedal(int x){
		medal += x;
	}
	public void addScore(int x){
		score += x;
	}

	/// <summary>
	/// Into the first free bag slot; false when the bag is full.
	/// </summary>
	public bool addItem(Item it){
		for(int i=0;i<bag.Length;i++){
			if(bag[i] == null){
				it.setIndex(i);
				bag[i] = it;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Into the storehouse, or into the bag when the storehouse is full.
	/// </summary>
	public bool addSoko2(Item it){
		for(int i=0;i<soko.Length;i++){
			if(soko[i] == null){
				it.setIndex(-1);
				soko[i] = it;
				return true;
			}
		}
		return addItem(it);
	}
	/// <summary>
	/// True while the bag or the storehouse has room.
	/// </summary>
	public bool isHaveItem(){
		return free(bag) || free(soko);
	}
	private bool free(Item[] a){
		for(int i=0;i<a.Length;i++){
			if(a[i] == null) return true;
		}
		return false;
	}
	public void removeItemBag(Item it){
		for(int i=0;i<bag.Length;i++){
			if(bag[i] == it) bag[i] = null;
		}
	}

	/// <summary>
	/// The first revival item in the bag, or null.
	/// </summary>
	public Item hukkatu(){
		return find(Item.G_HUKKATU, 0);
	}
	/// <summary>
	/// A key of at least this level in the bag, or null.
	/// </summary>
	public Item haveKey(int lv){
		return find(Item.G_KEY, lv);
	}
	public Item haveOrb(int lv){
		return find(Item.G_ORB, lv);
	}
	private Item find(int group2,int lv){
		for(int i=0;i<bag.Length;i++){
			if(bag[i] != null && bag[i].group2 == group2 && bag[i].lv >= lv) return bag[i];
		}
		return null;
	}

	/// <summary>
	/// True the first time this enemy is beaten: it goes into the book.
	/// </summary>
	public bool upBookEnemy(int id){
		if(bookEnemy[id]) return false;
		bookEnemy[id] = true;
		return true;
	}
	/// <summary>
	/// The bag's items not yet in the book, now written in it; null when there are none.
	/// </summary>
	public Item[] checkFirstItem(){
		Vector v = new Vector();
		for(int i=0;i<bag.Length;i++){
			if(bag[i] != null && !bookItem[bag[i].id]){
				bookItem[bag[i].id] = true;
				v.addElement(bag[i]);
			}
		}
		return toArray(v);
	}
	/// <summary>
	/// The bag's items that a supply asks for (item table column 12) and that were not brought
	/// before, now marked brought; null when there are none.
	/// </summary>
	public Item[] checkSupplyComp(){
		Vector v = new Vector();
		for(int i=0;i<bag.Length;i++){
			if(bag[i] != null && l.getItem(bag[i], 12) > 0 && !supplyComp[bag[i].id]){
				supplyComp[bag[i].id] = true;
				v.addElement(bag[i]);
			}
		}
		return toArray(v);
	}
	private Item[] toArray(Vector v){
		if(v.size() == 0) return null;
		Item[] a = new Item[v.size()];
		for(int i=0;i<a.Length;i++){
			a[i] = (Item)v.elementAt(i);
		}
		return a;
	}

	/// <summary>
	/// Keeps the game data in the app's save folder; the player of a run in progress is not kept.
	/// </summary>
	public void save(){
		MyHash h = new MyHash();
		h.set("limit", limit);
		h.set("dangeonF", dangeonF);
		h.set("fMax", fMax);
		h.set("fMax2", fMax2);
		h.set("selectF", selectF);
		h.set("selectF2", selectF2);
		h.set("addDangeon", addDangeon);
		h.set("gold", gold);
		h.set("medal", medal);
		h.set("score", score);
		h.set("bag", items(bag));
		h.set("soko", items(soko));
		h.setB("bookItem", bookItem);
		h.setB("bookEnemy", bookEnemy);
		h.setB("supplyComp", supplyComp);
		h.set("clear", clear);
		h.setB("clearInfo", clearInfo);
		h.set("storyComp_steps", storyComp_steps);
		h.set("storyComp_tu", storyComp_tu);
		MyWork.saveDmobileStatic(SAVE_PATH, h.getSavesData());
	}
	private void load(){
		if(!MyWork.isDFileMobileStatic(SAVE_PATH)) return;
		MyHash h = new MyHash();
		h.setSavesData(MyWork.loadDmobileStatic(SAVE_PATH));
		limit = h.get("limit");
		dangeonF = h.get("dangeonF");
		fMax = h.get("fMax");
		fMax2 = h.get("fMax2");
		selectF = h.get("selectF");
		selectF2 = h.get("selectF2");
		addDangeon = h.get("addDangeon");
		gold = h.get("gold");
		medal = h.get("medal");
		score = h.get("score");
		bag = items(h.gets("bag"), BAG_MAX, true);
		soko = items(h.gets("soko"), SOKO_MAX, false);
		bookItem = h.getBA("bookItem");
		bookEnemy = h.getBA("bookEnemy");
		supplyComp = h.getBA("supplyComp");
		clear = h.gets("clear");
		clearInfo = h.getBA("clearInfo");
		storyComp_steps = h.gets("storyComp_steps");
		storyComp_tu = h.gets("storyComp_tu");
	}
	/// <summary>
	/// Items as id,lv pairs, 0,0 for an empty slot.
	/// </summary>
	private int[] items(Item[] a){
		int[] x = new int[a.Length * 2];
		for(int i=0;i<a.Length;i++){
			if(a[i] == null) continue;
			x[i * 2] = a[i].id;
			x[i * 2 + 1] = a[i].lv;
		}
		return x;
	}
	private Item[] items(int[] x,int max,bool isBag){
		Item[] a = new Item[max];
		for(int i=0;i<max;i++){
			if(x[i * 2] == 0) continue;
			a[i] = new Item(this, x[i * 2], x[i * 2 + 1]);
			if(isBag) a[i].setIndex(i);
		}
		return a;
	}
}
