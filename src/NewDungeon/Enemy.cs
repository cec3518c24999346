/*
 * Runs an enemy's behaviour as a multicast delegate that is called each frame unless the static
 * stop flag is set. It starts as random wandering plus a player search. When the player comes
 * within search range, it shows an icon, starts battle music, posts an encounter message and swaps
 * in tracking, escaping or random walking, chosen by the enemy's move type. Those states attack
 * when they can and return to wandering when the player leaves range. The player's Chara is found
 * once by name and kept in a static shared by all enemies.
 */
using UnityEngine;
using static MyWork;

namespace NewDungeon {
// 敵キャラクター
public class Enemy : MonoBehaviour {

	Chara c;	// 敵の情報

	static Chara player; // キャラクター情報

	delegate void Loop();
	Loop loop;
	static bool loopStop;

	public static void Stop( bool stop ){
		loopStop = stop;
	}
	
	void Start (){
		c = GetComponent<Chara>();
		tra = transform;
		
		// AutoWalk then SearchEnemy run in this order each frame.
		loop += AutoWalk;
		loop += SearchEnemy;
	}
	
	float wait = 0;

	// 移動方向
	Vector3 dir;

	// 効率化の為保持するTransform
	Transform tra;
	
	float searchEnemy_wait;
	
	void Update () {
		
		if( loop != null && ! loopStop ) loop();
	}
	
	// ランダムで徘徊する状態
	void NormalState(){
		loop = null;
		loop += AutoWalk;
		loop += SearchEnemy;
	}
	
	// たまにランダムで歩く
	void AutoWalk(){
		
		wait -= Time.deltaTime;
		
		if( wait > 0 ){
			return;
		}
		// Random.Range with ints excludes the upper bound, so the next step comes after 1 to 4
		// whole seconds.
		wait = UnityEngine.Random.Range(1,5);
		
		c.MoveMasu( (Direction)randomStatic(4) );
	}
	
	// プレイヤー発見
	void SearchEnemy(){
		
		searchEnemy_wait -= Time.deltaTime;
		if( searchEnemy_wait > 0 ){
			return;
		}
		
		// 座標を探して保持する
		if( player == null ){
			// Found once, then shared by every enemy through the static field.
			player = GameObject.Find("PlayerChara").GetComponent<Chara>();
		}
		if( player == null ){
			return;
		}
		if( ! PlayerInSearchRange() ){
			// While the player is out of range, the search is retried every half second instead of
			// every frame.
			searchEnemy_wait=0.5f;
			return;
		}
		
		loadInstantiateLocalStatic( Map.PATH_BATTLE +  "EnemyIcon_ex" , tra,new Vector3(0,1.5f,0));
		
		Map.BattleBgm();
		
		c.cd.playerTracking = true;
		// The search and wandering are removed so that only one chase state runs from here on.
		loop -= SearchEnemy;
		
		loop -= AutoWalk;
		
		// Move type 1 tracks, 2 escapes, and any other value walks randomly near the player.
		if( c.cd.shiroMapChara.mc.e_move == 1 ){
			loop += TargetTracking;
		}else if( c.cd.shiroMapChara.mc.e_move == 2 ){
			loop += Escape;
		}else{
			loop += RandomWalk;
		}
		
		string name = string.Empty;
		
		if( c.cd.shiroMapChara.mc.boss ){
			name = Localize.GetLocalize("ボス");
		}else{
			name = c.cd.shiroMapChara.mc.name;
		}
		Map.AddMesWindow( name + Localize.GetLocalize("に遭遇！") );
	}
	
	bool PlayerInSearchRange(){
		return IsPlayerInRange(c.cd.searchRange);
	}

	/// <summary> ランダムで歩く状態 </summary>
	void RandomWalk(){

		// The attack cooldown ticks every frame, even while waiting for the next step.
		attack_interval -= Time.deltaTime;	
		wait -= Time.deltaTime;
		if( wait > 0 ){
			return;
		}
		
		wait = UnityEngine.Random.Range(0.2f,0.5f);
		
		// 範囲外
		if( ! PlayerInSearchRange() ){
			c.cd.playerTracking = false;
			// Leaving range restores wandering and search and stops the battle music.
			NormalState();
			Map.BattleBgmOff();
			return;
		}
		
		// 攻撃したら移動しない
		if( Attack() ){
			return;
		}
		
		c.MoveMasu((Direction)MyWork.randomStatic(4));
	}
	
	/// <summary> 追尾する状態 </summary>
	void TargetTracking(){
		
		attack_interval -= Time.deltaTime;
		wait -= Time.deltaTime;
		
		if( wait > 0 ){
			return;
		}
		wait = UnityEngine.Random.Range(0.15f,0.4f);
		
		// 範囲外
		if( ! PlayerInSearchRange() ){
			c.cd.playerTracking = false;
			NormalState();
			Map.BattleBgmOff();
			return;
		}
		
		// 攻撃したら移動しない
		if( Attack() ){
			return;
		}
		
		Direction dir;
		// Moves along x or y with equal chance, stepping toward the player's grid position; on the
		// player's column or row it takes the other axis.
		if( (MyWork.kakurituStatic(50) && player.cd.x != c.cd.x) || player.cd.y == c.cd.y ){
			if( player.cd.x < c.cd.x ){
				dir = Direction.LEFT;
			}else{
				dir = Direction.RIGHT;
			}
		}else{
			if( player.cd.y < c.cd.y ){
				dir = Direction.UP;
			}else{
				dir = Direction.DOWN;
			}
		}
		
		c.MoveMasu(dir);
	}
	
	/// <summary> 逃走状態 </summary>
	void Escape(){

		attack_interval -= Time.deltaTime;	
		wait -= Time.deltaTime;
		
		if( wait > 0 ){
			return;
		}
		wait = UnityEngine.Random.Range(0.1f,0.3f);
		
		// 範囲外
		if( ! PlayerInSearchRange() ){
			c.cd.playerTracking = false;
			NormalState();
			Map.BattleBgmOff();
			return;
		}
		
		// 攻撃したら移動しない
		if( Attack() ){
			return;
		}
		
		Direction dir;
		// Picks an axis at random and steps away from the player on it; when level on that axis,
		// it steps RIGHT or DOWN.
		if( MyWork.kakurituStatic(50) ){
			if( player.cd.x > c.cd.x ){
				dir = Direction.LEFT;
			}else{
				dir = Direction.RIGHT;
			}
		}else{
			if( player.cd.y > c.cd.y ){
				dir = Direction.UP;
			}else{
				dir = Direction.DOWN;
			}
		}
		
		c.MoveMasu(dir);
	}

	// 攻撃してるかチェック
	// マジック込みはAIattackで指定する
	bool AIAttack( bool magic ){
		// Chance by attack type: type 0 is 40 on floors up to 10 and 50 deeper, type 1 is 80, and
		// type 2 is 70 only when magic is allowed, otherwise 0. The attack type indexes this
		// array, so it must be 0 to 2.
		int[] ai_data = { (tempQVGA3_Canvas.gdStatic.dangeonF<=10?40:50) ,80 ,magic?70:0 }; // 攻撃する確率
		if( MyWork.kakurituStatic(ai_data[c.cd.shiroMapChara.mc.e_attack])){
			// On success the skill id is set to 1 before attacking.
			c.cd.shiroMapChara.mc.skillID = 1;
			return true;
		}
		return false;
	}
	
	float attack_interval = 0;
	bool Attack(){
		
		// During cooldown no attack is tried, so the state goes on to move.
		if( attack_interval > 0 ) return false;
		
		// プレイヤーが死亡してる場合は何もしない（エラーが出るためここで防止する）
		if( player.cd.shiroMapChara.mc.hp <= 0 ) return false;
		
		bool use_skill = false,use_item = false;
		
		// 攻撃範囲にいるかチェック
		if( IsPlayerInAttackRange() && AIAttack(false) ){
			// 通常攻撃する
		}else{
			
			// 敵がスキルを使う
			int[] skill_data = { 30, 50, 50 }; // スキルを使う確率
			// The skill chance is 30 for attack type 0 and 50 for types 1 and 2.
			if( MyWork.kakurituStatic( skill_data[c.cd.shiroMapChara.mc.e_attack] ) ){
				for( int i = 0 ; i < 2 ; i++ ){
					int now_skillID = c.cd.shiroMapChara.mc.skillID;
					// The enemy table is read at columns 12 and 13 for the enemy's two skills.
					int skillID = tempQVGA3_Canvas.gdStatic.l.getEnemy(c.cd.shiroMapChara.mc.e_id,12+i);
					
					// スキル持っていない場合は発動しない
					if( skillID < 1 ){
						continue;
					}
					// スキル判定はゲージ溜まった時だけ
					if( c.cd.shiroMapChara.mc.isUseSp() && ! MyWork.kakurituStatic(50) ){
						c.cd.shiroMapChara.mc.skillID = skillID;
						
						// The skill is kept only if a target is found on the action map; otherwise
						// the previous skill id is restored.
						int[][] map = VelneroNewDungeon.makeActionMap( c.cd.shiroMapChara.mc );
						if( VelneroNewDungeon.makeTarget(c.cd.shiroMapChara.mc,map) == null ){
							c.cd.shiroMapChara.mc.skillID = now_skillID;
						}else{
							// 行動するまでforを抜けない
							use_skill = true;
							break;
						}
					}
				}
			}
			// スキル使った場合は下の処理はしない
			if( use_skill ){
			}else{
				// 魔法使うかチェック
				if( c.cd.shiroMapChara.mc.e_attack != 2 || ! AIAttack(true) ){
					// Without a skill, only attack type 2 may fall back to a magic roll; failing
					// that, no attack happens and the caller moves.
					return false;
				}
			}
		}
		
		// プレイヤーを攻撃する
		if( !c.Attack(player.cd)  ){
			return false;
		}
	
		// A successful attack starts a cooldown of 0.5 to 2 seconds.
		attack_interval = UnityEngine.Random.Range(0.5f,2.0f);
		return true;
	}
	
	// 攻撃できる位置にいるかチェック
	bool IsPlayerInAttackRange() {

		// 攻撃範囲が1以下の場合は右上下左だけ使用する
		if( c.cd.attackRange <= 1 ){
			// Range 1 checks only the four neighbouring tiles, so diagonals don't count; larger
			// ranges use straight-line distance.
			return IsArroundPlayer();
		}
		
		if( IsPlayerInRange(c.cd.attackRange)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Straight-line distance on grid coordinates, with the range inclusive. Example: 3 across and
	/// 4 down is 5, inside a search range of 5.
	/// </summary>
	bool IsPlayerInRange( float range ){
		if(
			Vector2.Distance(
				new Vector2(c.cd.x,c.cd.y),
				new Vector2(player.cd.x,player.cd.y)
			) <= range
		) {
			return true;
		}
		return false;
	}
	
	bool IsArroundPlayer() {
		for(int i = 0 ; i < 4 ; i++ ){
			// Builds the tile one step from the enemy in each of the first four directions.
			MyWork.TilePos tp = new MyWork.TilePos(c.cd.x,c.cd.y,(Direction)i);
			if( tp.x == player.cd.x && tp.y == player.cd.y ) return true;
		}
		return false;
	}
}

}
