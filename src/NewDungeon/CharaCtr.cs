/*
 * Turns player input into actions on the Chara attached to the same object, from the keyboard,
 * gamepad buttons and axes, an on-screen drag pad and on-screen direction buttons. On phones,
 * Update checks the number of connected controllers about once a second and shows or hides the
 * virtual pad to match. Unless the static all-off flag is set, Update then reads keys and applies
 * the drag pad and grid-step pad. The all-off, move-off, dash and skill-change-off flags are
 * static, so they are shared by every instance and set from outside. When movement is off,
 * direction input is sent to the battle bar as taps instead of walking.
 */
using UnityEngine;
using static MyWork;

namespace NewDungeon {
// キャラクターコントローラー
public class CharaCtr : MonoBehaviour {

	private Chara c;
	private GameData gd;
	private Library l;

	public GameObject virtualPad;

	/// <summary>
	/// Default button key codes; Start replaces them with the saved pad keys when a GameData object
	/// with the older component is found. Index 2 is the skill change button.
	/// </summary>
	KeyCode[] gamepad = InputKey.GamePad.button_keycode;
	
	/// <summary>
	/// Static, so one AllOff call stops key and pad handling in every CharaCtr at once; the
	/// controller check still runs.
	/// </summary>
	private static bool alloff;

	public static void AllOff(bool alloff){
		CharaCtr.alloff = alloff;
	}
	
	private static bool IsAllOff(){
		return CharaCtr.alloff;
	}

	void Start () {
		c = GetComponent<Chara>();

		if( MyWork.isPhone() ){
			// On phones the pad visibility is set from connected controllers right away, then
			// rechecked by CheckGamePad.
			ChangeShowVirtualPadByGamepad();
		}else{
			// スマートフォン以外はバーチャルパッドの表示は切り替えの必要はない
			checkgamepad_off = true;
			virtualPad.SetActive(false);
		}
	
		// The lookup by name may find nothing; both null checks keep the default key codes in that
		// case.
		GameObject gDatas = GameObject.Find("GameData");
		My.GameData gDatasOld = null;
		if( gDatas != null ){
			gDatasOld = gDatas.GetComponent<My.GameData>();
		}
		if( gDatasOld != null ){
			gamepad = gDatasOld.sd.gamepad_keys;
		}
		
		// gd is read from a static on the canvas, so that static must be set before this Start
		// runs.
		gd = tempQVGA3_Canvas.gdStatic;
		l = gd.l;
		
		// Copied to statics so the static ChangeOKButtonIcon can reach them without an instance;
		// the last CharaCtr to start sets them.
		OKButtonIconsStatic = OKButtonIcons;
		OKButtonImgStatic = OKButtonImg;
		OKButtonTextStatic = OKButtonText;
	}

	/// <summary>
	/// Seconds since the last controller check.
	/// </summary>
	float checkgamepad_skip=0;
	/// <summary>
	/// Controller count stored at the last visibility change; starts at 0.
	/// </summary>
	int gamepad_num;
	bool checkgamepad_off;

	// ゲームパッドの状態をチェック
	void CheckGamePad(){
		// ゲームパッドチェックOFFなら処理しない
		if( checkgamepad_off ) return;

		checkgamepad_skip += Time.deltaTime;
		// 毎フレーム処理しない
		if( checkgamepad_skip < 1 ){
			return;
		}
		// Reset to 0 rather than reduced by 1, so one long frame triggers only one check.
		checkgamepad_skip = 0;
		
		ChangeShowVirtualPadByGamepad();
	}

	// ゲームパッド接続されていたらバーチャルパッド非表示
	void ChangeShowVirtualPadByGamepad(){
		// Only non-empty names are counted as connected pads.
		string[] controllerNames = Input.GetJoystickNames();
		
		int gamepad_num_now=0;
		foreach (string controllerName in controllerNames) {
			if( controllerName.Length > 0 ){
				gamepad_num_now++;
			}
		}
		
		// Example: with 0 stored, plugging in one pad gives 1 > 0, so the pad is hidden and 1 is
		// stored; unplugging gives 0 < 1 and shows it again. The count is stored only when the
		// visibility flips, so if the pad was already hidden the old count stays.
		if( gamepad_num_now > gamepad_num ){
			if( virtualPad.activeSelf ){
				virtualPad.SetActive(false);
				gamepad_num = gamepad_num_now;
			}
		}else if ( gamepad_num_now < gamepad_num ){
			if( ! virtualPad.activeSelf ){
				virtualPad.SetActive(true);
				gamepad_num = gamepad_num_now;
			}
		}
	}

	/// <summary>
	/// CheckGamePad runs before the all-off test, so pad visibility keeps following controllers
	/// while input is blocked.
	/// </summary>
	void Update () {
		
		CheckGamePad();

		if( IsAllOff() ){
			return;
		}
		KeyBoardAndGamePad();
		
		VirtualPadMove();
		VirtualPadMoveMasu();
	}
	
	/// <summary>
	/// When set, direction input no longer walks the character but is sent to the battle bar as
	/// taps.
	/// </summary>
	static bool moveOff;
	public static void MoveEnable(bool enable){
		moveOff = !enable;
	}
	
	Vector2 keyboard_axis;
	/// <summary>
	/// Remembers that a held axis was already sent as a tap, so holding a direction taps only once.
	/// </summary>
	bool gamepad_axis_button;
	
	// キーボードとゲームパッドのキー
	void KeyBoardAndGamePad(){
		
		// 選択でスキル発動
		if( VelneroInput.Select() ){
			// Returning here skips cancel, skill change and movement for this frame.
			Select();
			return;
		}
		if( VelneroInput.Cancel() ){
			CancelButtonDown();
		}else if( VelneroInput.CancelUp() ){
			CancelButtonUp();
		}
		
		// スキルを切り替える
		if( Input.GetKeyDown( KeyCode.Alpha3 ) || Input.GetKeyDown( KeyCode.C ) || Input.GetKeyDown( KeyCode.Keypad3 ) || Input.GetKeyDown( gamepad[2])){
			ChangeSkill();
		}
		
		keyboard_axis.x = Input.GetAxis("Horizontal");
		keyboard_axis.y = Input.GetAxis("Vertical");
		
		// ボタン離したかチェック
		if( keyboard_axis.x == 0 && keyboard_axis.y == 0 ){
			// Releasing the axes clears the held flag, so the next direction press taps again.
			gamepad_axis_button=false;
			return;
		}
		
		// 移動認められていたら
		if( ! moveOff ){
			// 移動
			c.MoveMasu( CalcDir(keyboard_axis),dash_on );
		}else{
			// 移動認められていない状態
			
			// キーを押したかチェック
			if( ! Input.anyKeyDown && gamepad_axis_button ){
				// A held axis with no new key press this frame is ignored after the first tap.
				return;
			}
			
			// 十字キーの入力を行う
			VirtualPadCross((int)CalcDir (keyboard_axis));
			gamepad_axis_button = true;
		}
	}
	
	/// <summary> 入力を4方向へ変換する </summary>
	Direction CalcDir( Vector2 v ){
		// The larger axis wins, and ties go vertical. Example: (0.3, -0.8) gives DOWN and (0.5,
		// 0.5) gives UP.
		if( Mathf.Abs(v.x) > Mathf.Abs(v.y) ){
			if( v.x < 0 ){
				return Direction.LEFT;
			}else{
				return Direction.RIGHT;
			}
		}else{
			if( v.y < 0 ){
				return Direction.DOWN;
			}else{
				return Direction.UP;
			}
		}
	}

	Vector2 vmove_old = Vector2.zero;
	Vector2 vmove_now;
	Touch? vmove_touch;

	Vector2 virtualpadmove_oldpos;
	Touch virtualpadmove_touch;
	bool virtualpadmove_mouseOn;
	bool virtualpadmove_on;

	Direction virtualpadmovemasu_dir;
	bool virtualpadmovemasu_on;

	void VirtualPad(){
		
		VMove();
	}
	
	/// <summary>
	/// While the mouse is held, its movement since the last frame is scaled by 0.01 and passed to
	/// Move; for a touch, the first left-half finger that began is kept.
	/// </summary>
	void VMove(){
		
		// With no touch and no left button down, the state resets so the next press starts fresh.
		if( Input.touchCount == 0 && ! Input.GetMouseButton(0) ){
			vmove_old = Vector2.zero;
			vmove_touch = null;
			return;
		}
		
		// A zero previous position marks a new press; only then is a finger picked.
		if( vmove_old == Vector2.zero ){
			if( vmove_touch == null ){
				// 最初にタッチしたバーチャルパッドの指を特定する
				foreach( Touch t in Input.touches ){
					if( t.phase == TouchPhase.Began ){
						
						// スワイプ領域の指じゃなければ除外
						if( t.position.x > Screen.width/2 ) continue;
						
						vmove_touch = t;
						
						// あとは領域タッチ開始した指だけ算出
						break;
					}
				}
			}
		}
		
		// Nothing moves on the first frame of a press, because a delta needs a stored previous
		// position.
		if( vmove_old != Vector2.zero ){
			if( vmove_touch != null ){
				// スワイプ領域の指
				Vector2 v = vmove_touch.Value.position;
				
				v.x = vmove_old.x;
				v.y = v.y - vmove_old.y;
				
				c.Move( v.x*0.01f, v.y*0.01f );
			}else{
				
				// マウスの反映
				Vector2 v;
				v = Input.mousePosition;
				v.x = v.x - vmove_old.x;
				v.y = v.y - vmove_old.y;
				c.Move( v.x*0.01f, v.y*0.01f );
			}
		}
		
		// 旧状態保管
		vmove_old = Input.mousePosition;
		return;
	}
	
	/// <summary>
	/// Called when the drag pad is pressed. It takes the start point from the mouse if the button
	/// went down this frame, or else from a touch that began this frame; if several began, the last
	/// one in Input.touches is kept.
	/// </summary>
	public void VirtualPadMoveStart(){
		virtualpadmove_on = true;
		virtualpadmove_mouseOn = false;
		
		// マウス操作を試す
		if( Input.GetMouseButtonDown(0) ){
			virtualpadmove_oldpos = Input.mousePosition;
			virtualpadmove_mouseOn = true;
			
		//無ければタッチが来るまで行い続ける
		}else if( Input.touchCount > 0 ){
			foreach(Touch t in Input.touches){
				if( t.phase == TouchPhase.Began ){
					virtualpadmove_touch = t;
					virtualpadmove_oldpos = t.position;
				}
			}
		}
	}
	/// <summary>
	/// Only stops movement; the start position stays until the next start.
	/// </summary>
	public void VirtualPadMoveEnd(){
		
		virtualpadmove_on = false;
	}
	
	// 移動反映
	public void VirtualPadMove(){
		
		// 操作中じゃなければ移動しない
		if( ! virtualpadmove_on ) return;
		
		Vector2 now;
		if( virtualpadmove_mouseOn ){
			now = Input.mousePosition;
		}else{
			// virtualpadmove_touch is a struct copy taken at start: it is found again by its
			// finger each frame, so its position follows the finger.
			foreach( Touch t in Input.touches ){
				if( t.fingerId == virtualpadmove_touch.fingerId ) virtualpadmove_touch = t;
			}
			now = virtualpadmove_touch.position;
		}

		// The offset is measured from the start point, not from the last frame, so a still finger
		// keeps moving at a steady speed. Example: 100 px right of start gives Move(0.1, 0) every
		// frame.
		now.x = (now.x - virtualpadmove_oldpos.x);
		now.y = (now.y - virtualpadmove_oldpos.y);

		c.Move( now.x*0.001f, now.y*0.001f );
	}
	
	/// <summary>
	/// The int is cast straight to Direction, so the button's value must match the enum order.
	/// </summary>
	public void VirtualPadMoveMasuStart( int dir){
		
		// 移動できない場合は何もしない
		if( moveOff ) return ;
		
		virtualpadmovemasu_dir = (Direction)dir;
		virtualpadmovemasu_on = true;
	}
	/// <summary>
	/// Both branches leave the hold flag cleared.
	/// </summary>
	public void VirtualPadMoveMasuEnd(){
		
		if( moveOff ){
			if( virtualpadmovemasu_on ){
				virtualpadmovemasu_on = false;
			}
			return;
		}

		virtualpadmovemasu_on = false;
	}
	
	// 移動反映
	public void VirtualPadMoveMasu(){
		
		// 操作中じゃなければ移動しない
		if( moveOff ){
			// Turning movement off also drops a held button, so it does not resume when movement
			// comes back.
			if( virtualpadmovemasu_on ){
				virtualpadmovemasu_on = false;
			}
			return;
		}
		
		if( ! virtualpadmovemasu_on ) return;
		
		// Called every frame while the button is held, passing the current dash flag.
		c.MoveMasu(virtualpadmovemasu_dir,dash_on);
	}
	
	// バーチャルパッドを押した
	public void VirtualPadCross( int dir ){
		// The direction is offset by 2 to pick the battle bar icon, so the mapping depends on the
		// order of both enums.
		BattleBar.Ctr.Tap ((BattleBar.IconCircle.IconType)(dir+2) );
	}
	
	// OK
	public void VirtualPadOK(){
	}
	
	/// <summary>
	/// Time.time at the last cancel press.
	/// </summary>
	float cancelbutton_count;
	
	// キャンセルボタンor十字キーの決定入力を入れた瞬間
	public void CancelButtonDown(){
		// Pressing cancel also turns dash on until it is released.
		cancelbutton_count = Time.time;
		
		// ダッシュ
		EnableDash(true);
	}
	
	// キャンセルボタンor十字キーの決定入力を離した瞬間
	public void CancelButtonUp(){
		
		// ダッシュ
		EnableDash(false);
		
		// Example: pressed at 10.0 s and released at 10.15 s gives 0.15, under 0.2, so the menu
		// opens; a longer hold was only a dash.
		float holdTime = Time.time - cancelbutton_count;
		CancelButton(holdTime);
	}
	
	// キャンセル時の処理
	public void CancelButton(float holdTime){
		
		// 素早くキャンセルしたとき
		if(holdTime < 0.2f ){
			Menu ();
		}
	}
	
	// ダッシュをオンにする
	static bool dash_on;
	/// <summary>
	/// Static, so the dash state is shared by every instance and used by both keyboard and pad grid
	/// moves.
	/// </summary>
	public static void EnableDash(bool enable){
		dash_on = enable;
	}
	
	// スペシャルスキル発動
	void Select(){
		
		// 移動できる場合はスペシャルスキル発動です
		if( ! moveOff ){
			// 移動指示が出ているならスペシャルスキル発動できない
			if( c.IsMoveMasu() ){
				return;
			}
			
			// 床の上以外では発動できない
			if( c.GroundCheck() ){
				return;
			}
			
			// スキル発動
			BattleBar.Ctr.Mode m = BattleBar.Ctr.GetModeBySkillID( c.cd.shiroMapChara.mc.skillID );
			// A skill with no battle mode starts nothing.
			if( m == BattleBar.Ctr.Mode.NONE ){
				return;
			}
			
			// Starts a battle around the player's character data in the chosen mode.
			Map.StartBattleByTargetArea(c.cd,m);
			
		}else{
			
			// 移動できない場合はOKを押す
			BattleBar.Ctr.Tap(BattleBar.IconCircle.IconType.OK);
		}
	}
	
	void Menu(){
		// Does nothing while the menu is open, so repeated quick taps don't reopen it.
		if( Map.IsMenu() ){
			return;
		} 
		Map.OpenMenuList();
	}
	
	int menuOpenBug = 0;
	
	int skillIndex;
	int sp;
	static bool skillChangeOff;
	/// <summary> スキルを変更できないようにOFFする </summary>
	public static void SkillChangeOff(bool off){
		skillChangeOff = off;
	}
	/// <summary>
	/// Checks the skill-change and all-off flags and that the player has a skill. It then advances
	/// the player's skill and sends the new skill type and SP to the map UI.
	/// </summary>
	public void ChangeSkill(){
		if( skillChangeOff ){
			return;
		}
		if( IsAllOff() ){
			return;
		}
		if( gd.p.skill == null ) return;
		
		gd.p.changeSkill();
		// SP is read after the change so it matches the new skill.
		sp = VelneroNewDungeon.getSkillSp (gd.p);
		
		UI.SkillPlate.SkillType skillType = VelneroNewDungeon.GetSkillType( gd.p.skillID );
		
		Map.ChangeSkill(skillType,sp);
	}
	
	[Tooltip("SkillPlateと同じ構成の必要あり OKは20固定")]
	public Sprite[] OKButtonIcons;
	static Sprite[] OKButtonIconsStatic;
	
	public UnityEngine.UI.Image OKButtonImg;
	static UnityEngine.UI.Image OKButtonImgStatic;
	
	public UnityEngine.UI.Text OKButtonText;
	static UnityEngine.UI.Text OKButtonTextStatic;
	
	/// <summary>
	/// Relies on Start having filled the statics. With okbutton true, the sprite at index 20 and
	/// "OK" are shown. Otherwise the skill type's sprite and name are shown, but the image is
	/// hidden and the text cleared when the player has no sword equipped.
	/// </summary>
	public static void ChangeOKButtonIcon( UI.SkillPlate.SkillType skillType,bool okbutton ){
		
		if(okbutton){
			OKButtonImgStatic.sprite = OKButtonIconsStatic[20];
			OKButtonTextStatic.text = "OK";
		}else{
			// The sprite array must follow the skill type enum order for this index.
			OKButtonImgStatic.sprite = OKButtonIconsStatic[(int)skillType];
			OKButtonTextStatic.text = skillType.ToString ();
			
			if( tempQVGA3_Canvas.gdStatic.p.equipSword == null ){
				OKButtonImgStatic.gameObject.SetActive(false);
				OKButtonTextStatic.text = string.Empty;
			}else{
				OKButtonImgStatic.gameObject.SetActive(true);
			}
		}
	}
	
}

}
