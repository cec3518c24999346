/*
 * Classifies mouse-button-0 presses into tap, hold or four-way flick. task must run once per
 * frame, and tap, hold, doubleTap and flick read the result, each clearing it when it matches.
 * Static fields hold screen scale and offset for mapping design-space rectangles to screen space.
 * Positions are Y-flipped so that 0 is the top edge.
 */
using UnityEngine;

/***
 * MyTouch
 * タッチ操作を楽にするやつ
 * ・縦画面の場合はこっち。横用はMyTouchRotateを使うこと（処理分け
 */
public class MyTouch
{
	
	/***********************************************
	 * 全画面スケールや座標変換するスクリプトです。
	 * 他と違い、これはObjectではなくStatic（必ず他クラスのトップなどで設定してください。
	 * 
	 * struct から　ここへ移動
	 */
	//元の画面倍率
	public static int scWbase = 320;
	public static int scHbase = 480;
	//現画面解像度
	public static int scW = 0;
	public static int scH = 0;
	//倍率
	public static float moW = 0f;
	public static float moH = 0f;
	//全体スケーリング量
	public static float baseY = 0f;
	public static float scale = 0f;

	
	/***
	 * MyTouch
	 * タッチ操作を楽にするやつ
	 */

	private static int DOUBLETIME = (int)(27f * GameMain.FRAMESCALE);//ダブルタップ秒単位(x60fps
	/// <summary>
	/// Given in design pixels and multiplied by moW or moH when compared.
	/// </summary>
	private static int FLICKDISTANCE = 35;//フリック判定する距離
	private static int HOLDTIME = (int)(20f * GameMain.FRAMESCALE);
	//どのタッチをしているか。タッチしていない時は必ずresetに
	private static int TAPRESET =999;
	private static int TAP =0;
	private static int TAPD =1;
	private static int TAPF =2;
	private static int HOLD =3;
	
	/// <summary>
	/// flickHoko is 1 for left, 3 for right, 2 for up and 0 for down, in the flipped coordinates.
	/// </summary>
	private int flickHoko;
	private int doubleC;
	private int doubleNum;
	private int holdC;
	private bool holdOut;
	private Vector2 downPos;

	//実機解像度
	int screenW = Screen.width;
	/// <summary>
	/// Read when the instance is created; later resolution changes are not seen.
	/// </summary>
	int screenH = Screen.height;
	//初期値は上のreset値。
	int touchGroup=999;

	MyWork w = new MyWork();

	/// <summary>
	/// Reassigns the static thresholds from the current GameMain.FRAMESCALE on each construction,
	/// e.g. FRAMESCALE 1 gives 27 and 20 frames.
	/// </summary>
	public MyTouch(){
		DOUBLETIME = (int)(27f * GameMain.FRAMESCALE);//ダブルタップ秒単位(x60fps
		HOLDTIME = (int)(20f * GameMain.FRAMESCALE);
	}


	public void task(){
		//タッチするとき
		if( Input.GetMouseButtonDown(0) ){
			holdOut=false;
			downPos = getMousePosition();
			// holdC counts frames from the press.
			holdC = 1;
		//タッチ終了時
		}else if( Input.GetMouseButtonUp(0) ){
			touchGroup=TAPRESET;
			// When a hold was already reported during the press, the release classifies nothing.
			if( holdOut ){ 
				holdOut = false;
				//そのまま
			}else{
				Vector2 upPos = getMousePosition();
				int xn = (int)Mathf.Abs( downPos.x - upPos.x );
				int yn = (int)Mathf.Abs( downPos.y - upPos.y );
				
				// The dominant axis decides, e.g. moving 50 left and 10 up with moW 1 gives 50 ≥
				// 35, so flick 1.
				if( xn>yn ){
					if( xn>=FLICKDISTANCE*moW ){
						if( downPos.x - upPos.x>0 ){
							flickHoko=1;
						}else{
							flickHoko=3;
						}
						touchGroup = TAPF;
					}
				}else{
					if( yn>=FLICKDISTANCE*moH ){
						if( downPos.y - upPos.y > 0 ){
							flickHoko=2;
						}else{
							flickHoko=0;
						}
						touchGroup = TAPF;
					}
				}

				if( touchGroup!=TAPF ){
					// Without a flick, a release within HOLDTIME frames is a tap and a longer one
					// a hold.
					if( holdC<=HOLDTIME ){
						touchGroup = TAP;
					}else{
						touchGroup = HOLD;
					}
				}
				
				if( touchGroup!=TAPRESET ){	//初期化前でそこに入った場合は初期化しない。
					doubleC=0;
					doubleNum=0;
					// Zeroing holdC stops the frame counter below, so no hold fires after release.
					holdC=0;
				}
			}
		}
		if( holdC>=1 ){
			holdC++;
		}
		// A hold is reported while still pressed once holdC passes HOLDTIME, and holdOut
		// suppresses the release result.
		if( holdC > HOLDTIME ){
			touchGroup=HOLD;
			holdC=0;
			holdOut=true;
		}
	}
	
	/***
	 * tap
	 * とくにreloadは不要。
	 **/
	public bool tap( Rect r ){
		//タップしたかタッチ終了して3フレーム後に判定
		if( touchGroup==TAP && hit(r) ){
			touchGroup=TAPRESET;
			return true;
		}
		return false;
	}
	public bool tap(){
		//タップしたかタッチ終了して3フレーム後に判定
		if( touchGroup==TAP ){
			touchGroup=TAPRESET;
			return true;
		}
		return false;
	}
	
	/***
	 * hold
	 */
	public bool hold( Rect r){
		if( touchGroup==HOLD && hit(r) ){
			touchGroup=TAPRESET;
			return true;
		}
		return false;
	}
	
	/***
	 * doubletap
	 */
	public bool doubleTap( Rect r ){
		//ダブルタップしたかタッチ終了後Nフレーム内に判定。
		if( touchGroup==TAPD && hit(r) ){	//重複対策にtouch解除
			touchGroup=TAPRESET;
			return true;
		}
		return false;
	}
	
	/**
	 * flick
	 */
	public bool flick( int hoko, Rect r ){
		//タップしたかタッチ終了後Nフレーム内に判定。
		if( touchGroup==TAPF && hoko == flickHoko && hit(r) ){	//重複対策にtouch解除
			touchGroup=TAPRESET;
			return true;
		}
		return false;
	}

	/***
	 * reset
	 */
	 
	public void reset(){
		touchGroup=TAPRESET;
	}



	/***
	 * このクラスだけの内容
	 */
	 
	//判定
	private bool hit( Rect r ){
		
		// Tests the press position, not the release position.
		Vector2 m = downPos;
			
		//拡張した仮RECT
		Rect r2;
		r2 = new Rect();
		// For example, scale 2 and baseY 40 map rect (10,20,100,50) to (20,80,200,100).
		r2.x = r.x*scale;
		r2.y = r.y*scale + baseY;
		r2.width = r.width*scale;
		r2.height = r.height*scale;
		if( w.hitPointRect( m, r2 ) ){
			return true;
		}
		return false;
	}


	/***
	 * UnityEditor実機ともに左上を（0,0）としてスクリーンサイズをY方向反転させています。
	 * makeItemBlockでアイテムブロック位置計算をする際はx,yをスクリーンサイズで除算して
	 * OpenGL座標（左下が0,0、-1〜+1の座標系に変換してください。
	 */
	//マウス座標を返却
	public Vector2 getMousePosition(){
		Vector2 ms = Input.mousePosition;
		// For example, with screenH 480 a mouse y of 0 (bottom) becomes 480.
		ms.y = screenH-ms.y;
		return ms;
	}
	
	public Vector2 getMousePos(){
		Vector2 ms = getMousePosition();
		// Inverts the mapping used in hit to return design-space coordinates.
		ms.y-= MyTouch.baseY;
		ms.x = ms.x / MyTouch.scale;
		ms.y = ms.y / MyTouch.scale;
		return ms;
	}

}
