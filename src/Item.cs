/// <summary>
/// An item of the phone game: its row in the item table (by id) at a level. group2 says what it
/// does: 0 HP, 1 SP, 2 nothing, 3 lamp, 4 poison guard, 5 gauge speed, 6 stat up, then the keys,
/// orbs and revival items below, and the four kinds of equipment (GE_).
/// </summary>
public class Item {
	public static int G_KEY = 7;
	public static int G_ORB = 8;
	public static int G_HUKKATU = 9;
	public static int GE_POWER = 10;
	public static int GE_GARD = 11;
	public static int GE_SERCH = 12;
	public static int GE_GARDM = 13;

	public int id;
	public int lv;
	public int group2;
	/// <summary>
	/// Slot in the bag, -1 outside it.
	/// </summary>
	public int index = -1;

	private GameData gd;

	public Item(GameData gd,int id,int lv){
		this.gd = gd;
		this.id = id;
		this.lv = lv;
		this.group2 = gd.l.getItem(this, 2);
	}
	public Item(GameData gd,Item it) : this(gd, it.id, it.lv){
		this.index = it.index;
	}

	public void setIndex(int x){
		this.index = x;
	}

	/// <summary>
	/// The item's value (table column 3) at its level.
	/// </summary>
	public int getP(){
		return getP(gd.l.getItem(this, 3));
	}
	/// <summary>
	/// x grows by a tenth for each level above 1: 30 at Lv1, 36 at Lv3.
	/// </summary>
	public int getP(int x){
		return x + x * (lv - 1) / 10;
	}
}
