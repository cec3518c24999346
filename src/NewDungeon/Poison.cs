/*
 * A poison trap: when something enters the trigger and the static no-damage flag is off, it
 * poisons only player-group characters at their current tile.
 */
using UnityEngine;

namespace NewDungeon {
// 毒ワナ
public class Poison : MonoBehaviour {

	private static bool nodamage;
	public static void NoDamage(bool nodamage){
		Poison.nodamage = nodamage;
	}

	void Start () {
	
	}

	void Update () {
	
	}

	void OnTriggerEnter( Collider other ){
		
		if( nodamage ) return;
				
		Chara c = other.GetComponent<Chara>();
		if( c == null ) return;
		
		// プレイヤーじゃなければ何もしない
		if( c.cd.group != CharaData.Group.PLAYER ){
			return;
		}
 		
		// プレイヤー専用
		c.cd.shiroMapChara.poison(c.cd.x,c.cd.y,c);
	}
}

}
