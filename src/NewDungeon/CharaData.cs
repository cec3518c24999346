/*
 * Holds grid position, group and ranges for a player or enemy, and passes damage, healing and
 * death checks to the character's map data.
 */
using UnityEngine;

namespace NewDungeon {
// キャラクターデータ（プレイヤーと敵は共通）
public class CharaData {

	// 名前
	public string name;
	
	//テスト用の移動速度
	public float test_abSpeed = 100;

	//1:近接攻撃
	public int attackRange = 1;
	//索敵レンジ
	public int searchRange = 5;
	//MapChara格納場所
	public ShiroMapChara shiroMapChara;
	public Chara chara;

	public enum Group{
		NONE,
		PLAYER,
		ENEMY
	}
	public Group group;
	public int x;
	public int y;
	
	public enum VisibleState{
		None,
		Visible
	}
	
	// 表示状態
	VisibleState visible;
	
	public bool playerTracking;

	public	CharaData (int x , int y , Group g, Chara c ) {
		this.x = x;
		this.y = y;
		group = g;
		chara = c;
	}
	
	// 座標を指定する
	public void UpPos(int x, int y) {
		// Keeps this copy and the map character's position in step; shiroMapChara must be set
		// before this is called.
		this.x = x;
		this.y = y;
		shiroMapChara.mc.mapX = x;
		shiroMapChara.mc.mapY = y;
	}
	
	/// <summary> 表示状態を設定する </summary>
	public void SetVisible(VisibleState v) {
		visible = v;
	}
	public bool IsVisible(){
		return visible == VisibleState.Visible;
	}
	
	// ダメージ
	public void Damage( int x ){
		shiroMapChara.mc.damage(x);
	}

	public void Recover( int x ){
		shiroMapChara.mc.recover(x);
	}

	public void RecoverSP( int x ){
		shiroMapChara.mc.recoverSp(x);
	}

	// 死んだら
	public bool IsDead() {
		// HP of zero or less counts as dead.
		return shiroMapChara.mc.hp <= 0;
	}

}

}
