using UnityEngine;

/// <summary>
/// A MapItem of the 3D dungeon: it knows the object the map spawned for it while that object lives.
/// </summary>
public class ShiroMapItem : MapItem {
	public NewDungeon.MapObject.Root mapObject;
	private bool alive;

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
