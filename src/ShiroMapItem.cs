using UnityEngine;

/// <summary>
/// A MapItem of the 3D dungeon: it knows the object the map spawned for it while that object lives.
/// </summary>
public class ShiroMapItem : MapItem {
	private NewDungeon.MapObject.Root obj;
	private bool alive;

	/// <summary>
	/// The map builds the cells around the player a few at a time: an item asked for before its
	/// cell's turn (stepped on at once) is put on the map now.
	/// </summary>
	public NewDungeon.MapObject.Root mapObject{
		get{
			if(!alive){
				GameObject.Find("MainCtr").GetComponent<NewDungeon.VelneroNewDungeon>().mapCtr.PutMapItem(this, mapX, mapY);
			}
			return obj;
		}
		set{
			obj = value;
		}
	}

	public ShiroMapItem(Graphics g,GameData gd,NewDungeon.VelneroNewDungeon d) : base(g, gd, d){
	}

	/// <summary>
	/// True while its object is on the map, so the map does not spawn it twice.
	/// </summary>
	public bool IsAlive(){
		return alive;
	}
	public void WhenPutMap(){
		alive = true;
	}
	public void WhenRemoveFromMap(){
		alive = false;
	}
}
