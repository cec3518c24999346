using UnityEngine;
using ShiroMini;

/// <summary>
/// A thing lying on a floor of the dungeon: stairs (with the level of their lock, 0 for none), an
/// orb socket (the orb level it takes and the stairs it then opens) or an item. The phone game's
/// pictures passed to the make methods are not kept: the 3D map shows prefabs (img_index).
/// </summary>
public class MapItem {
	public static int T_ITEM = 1;
	public static int T_STEPS = 2;
	public static int T_ORB = 3;

	public int type;
	public int index;
	public int mapX;
	public int mapY;
	public int stepsLv;
	public int orbLv;
	/// <summary>
	/// An orb socket that has its orb.
	/// </summary>
	public bool orbOn;
	public Item item;
	/// <summary>
	/// The item's picture on the map (item table column 8).
	/// </summary>
	public int img_index;

	private GameData gd;

	public MapItem(Graphics g,GameData gd,NewDungeon.VelneroNewDungeon d){
		this.gd = gd;
	}

	public void makeSteps(Image img,int lv){
		this.type = T_STEPS;
		this.stepsLv = lv;
	}
	public void makeOrb(Image img,int orbLv,int stepsLv){
		this.type = T_ORB;
		this.orbLv = orbLv;
		this.stepsLv = stepsLv;
	}
	/// <summary>
	/// An item of this id, at the level drops have on this floor.
	/// </summary>
	public void makeItem(int id,Image img){
		this.type = T_ITEM;
		this.item = new Item(gd, id, gd.getItemLvF(gd.dangeonF, 10));
		this.img_index = gd.l.getItem(item, 8);
	}

	public void setOrb(){
		this.orbOn = true;
	}

	public void setIndex(int x){
		this.index = x;
	}
	public void setPos(int[] x){
		this.mapX = x[0];
		this.mapY = x[1];
	}
}
