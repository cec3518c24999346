/*
 * Keeps a static list of one-shot delayed calls that fire from any GameMain's Update, remembers
 * the first screen size in landscape order so resolution changes are made against it, swaps Text
 * fonts on WebGL, and reloads the dungeon scene after a delay through that same timer list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMain : MonoBehaviour {

	//60fpsで数えたフレーム数に掛ける倍率（動作fps/60）
	public static float FRAMESCALE = 1f;

	public NowLoading nowloading;

	/**
	 * 指定秒後に一度だけ呼ぶ処理（GameCtrのUpdateで回す）
	 */
	public class TimeMethod {
		public System.Action method;
		public float time;
	}
	/// <summary>
	/// Static, so pending calls survive scene loads, but they fire only while some GameMain
	/// component is running Update.
	/// </summary>
	static List<TimeMethod> timeMethods = new List<TimeMethod>();

	public static TimeMethod SetTimeMethod( System.Action method, float time ){
		TimeMethod t = new TimeMethod();
		t.method = method;
		// Stored as an absolute deadline: with Time.time at 10 and time 2, the call runs on the
		// first frame at or after 12.
		t.time = Time.time + time;
		timeMethods.Add( t );
		return t;
	}
	public static void RemoveTimeMethod( TimeMethod t ){
		timeMethods.Remove( t );
	}

	void Update(){
		for( int i=0; i<timeMethods.Count; i++ ){
			TimeMethod t = timeMethods[i];
			if( Time.time >= t.time ){
				// The entry is removed before it is called, and i-- keeps the next entry from
				// being skipped. A timer added inside the call goes to the end of the list and is
				// checked in this same pass.
				timeMethods.RemoveAt( i );
				i--;
				t.method();
			}
		}
	}

	/**
	 * 解像度　最初に覚えた画面（横長）が基準
	 */
	static int defaultW;
	static int defaultH;

	public static void SetBaseResolution(){
		if( defaultW > 0 ){
			return;
		}
		// Max and min make the base size landscape whichever way the device was held. Only the
		// first call sets it, because of the defaultW check above.
		defaultW = Mathf.Max( Screen.width, Screen.height );
		defaultH = Mathf.Min( Screen.width, Screen.height );
	}
	public static bool IsDefaultResolution(){
		return Screen.width == defaultW && Screen.height == defaultH;
	}
	public static void DefaultResolution(){
		Screen.SetResolution( defaultW, defaultH, true );
	}
	//縦長
	public static void DefaultResolutionFlip(){
		Screen.SetResolution( defaultH, defaultW, true );
	}
	public static void SetHalfResolution(){
		Screen.SetResolution( defaultW / 2, defaultH / 2, true );
	}

	//WebGLでは端末のフォントが使えないので、渡されたフォントをTextに使う（それ以外は何もしない）
	public static void SetWebGLFont( Font font ){
		if( Application.platform != RuntimePlatform.WebGLPlayer || font == null ){
			return;
		}
		foreach( Text t in FindObjectsOfType<Text>() ){
			t.font = font;
		}
	}

	//delay秒後にダンジョンのシーンを読み直す（次の階）
	public static void NewDungeonUnloadAndLoad( float delay ){
		SetTimeMethod( ()=>{
			SceneManager.LoadScene( HomeCtr.DUNGEON_SCENE );
		}, delay );
	}
}
