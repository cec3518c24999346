/*
 * Helpers shared across the game: grid steps and direction mapping, Unity random numbers,
 * Resources loading and instantiation, files in plain or persistent-data paths, line splitting
 * with Japanese line-start rules, Rijndael-256 CBC text encryption in Base64, and platform and
 * raycast queries. Most methods are static; the instance versions only forward to them.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

/***
 * MyWork
 * 便利関数まとめ（リソース、ファイル、乱数、暗号）
 */
public class MyWork : MonoBehaviour {

	/// <summary>
	/// 0下 1左 2上 3右（mukiX/mukiYと同じ並び）、4中央。上はマップの行が減る向き
	/// </summary>
	public enum Direction { DOWN, LEFT, UP, RIGHT, CENTER }

	/// <summary>
	/// Indexed by (int)Direction, so the order must match the enum. UP is -1 in y because rows
	/// count downward, and CENTER is no move.
	/// </summary>
	static int[] dirX = { 0, -1, 0, 1, 0 };
	static int[] dirY = { 1, 0, -1, 0, 0 };

	//マップのマス
	public class TilePos {
		public int x;
		public int y;
		public TilePos( int x, int y ){
			this.x = x;
			this.y = y;
		}
		//dの向きに1マス進んだマス
		public TilePos( int x, int y, Direction d ){
			// Example: from (3,5), Direction.UP gives (3,4).
			this.x = x + dirX[(int)d];
			this.y = y + dirY[(int)d];
		}
	}

	/// <summary>
	/// ワールドのx,zの向きを4方向へ。z+が上（マップの行が減る向き）
	/// </summary>
	public static Direction GetDirection( float x, float z ){
		// When the two values are equal, the vertical case wins: (1,1) gives UP, and (0,0) gives
		// DOWN.
		if( Mathf.Abs(x) > Mathf.Abs(z) ){
			return x < 0 ? Direction.LEFT : Direction.RIGHT;
		}
		return z > 0 ? Direction.UP : Direction.DOWN;
	}

	public static bool IsInsideMap( int[][] map, int x, int y ){
		// The map is indexed [x][y]. The x checks run first, so map[x] is read only when x is in
		// range.
		return x >= 0 && y >= 0 && x < map.Length && y < map[x].Length;
	}

	/**
	 * 乱数　必ずUnityEngine.Randomを通す
	 */
	//0～n-1
	public static int randomStatic( int n ){
		return Random.Range( 0, n );
	}
	public int random( int n ){
		return randomStatic( n );
	}
	//per%の確率でtrue
	public static bool kakurituStatic( int per ){
		// Range over 0 to 99: a per of 0 is never true, and 100 or more is always true.
		return Random.Range( 0, 100 ) < per;
	}

	/**
	 * リソース
	 */
	public static Object loadRStatic( string path ){
		return Resources.Load( path );
	}
	public Object loadR( string path ){
		return loadRStatic( path );
	}
	public string loadRText( string path ){
		return ((TextAsset)loadR( path )).text;
	}
	public static Sprite loadRSpriteStatic( string path ){
		return Resources.Load<Sprite>( path );
	}
	//ワールド座標に置く
	public static GameObject loadInstantiateStatic( string path, Transform parent, Vector3 pos ){
		GameObject o = Instantiate( (GameObject)loadRStatic( path ) );
		// SetParent keeps the world position here, and the next line then sets it outright.
		o.transform.SetParent( parent );
		o.transform.position = pos;
		return o;
	}
	//親の中の座標に置く
	public static GameObject loadInstantiateLocalStatic( string path, Transform parent, Vector3 localPos ){
		GameObject o = loadInstantiateUIStatic( path, parent );
		o.transform.localPosition = localPos;
		return o;
	}
	//親の中にプレハブの位置と大きさのまま置く
	public static GameObject loadInstantiateUIStatic( string path, Transform parent ){
		GameObject prefab = (GameObject)loadRStatic( path );
		GameObject o = Instantiate( prefab );
		o.transform.SetParent( parent );
		// The prefab's local position and scale are copied after parenting, so the object sits
		// inside the parent the way the prefab was authored.
		o.transform.localPosition = prefab.transform.localPosition;
		o.transform.localScale = prefab.transform.localScale;
		return o;
	}

	/**
	 * ファイル（フォルダ直下のパス）
	 */
	public bool isDDirectory( string path ){
		return Directory.Exists( path );
	}
	public void directory( string path ){
		Directory.CreateDirectory( path );
	}
	public bool isDFile( string path ){
		return File.Exists( path );
	}
	public string loadText( string path ){
		return File.ReadAllText( path );
	}
	public void saveText( string path, string text ){
		File.WriteAllText( path, text );
	}
	public void saveDbyte( string path, byte[] data ){
		File.WriteAllBytes( path, data );
	}

	/**
	 * ファイル（端末の保存領域 Application.persistentDataPath の下）
	 */
	static string mobilePath( string path ){
		return Application.persistentDataPath + "/" + path;
	}
	public static bool isDFileMobileStatic( string path ){
		return File.Exists( mobilePath( path ) );
	}
	public static string loadDmobileStatic( string path ){
		return File.ReadAllText( mobilePath( path ) );
	}
	public static void saveDmobileStatic( string path, string data ){
		// Creates the folder first, so a path such as "save/save00" can be written on first save.
		Directory.CreateDirectory( Path.GetDirectoryName( mobilePath( path ) ) );
		File.WriteAllText( mobilePath( path ), data );
	}

	/**
	 * 文字列
	 */
	//前後の空白、改行、ゼロ埋めの\0を取る
	public static string trimSuperStatic( string s ){
		return s.Replace( "\0", string.Empty ).Trim();
	}
	public string trimSuper( string s ){
		return trimSuperStatic( s );
	}
	//n文字ずつに分ける（空文字は空文字1行）
	public static string[] splitNum( string s, int n ){
		// Rounds up: "abcde" with n 2 gives 3 pieces, "ab", "cd", "e". An empty string still gives
		// one empty piece.
		string[] strs = new string[Mathf.Max( 1, (s.Length + n - 1) / n )];
		for( int i=0; i<strs.Length; i++ ){
			strs[i] = s.Substring( i*n, Mathf.Min( n, s.Length - i*n ) );
		}
		return strs;
	}
	//行頭禁則　行頭の句読点・閉じ括弧は前の行の末尾へ
	static string KINSOKU = "、。，．」』）！？";
	public static string[] splitNumAdjustment( string[] strs ){
		List<string> l = new List<string>();
		for( int i=0; i<strs.Length; i++ ){
			string s = strs[i];
			// Moves leading marks one at a time onto the previous line: ["あいう","。えお"] becomes
			// ["あいう。","えお"]. The first line has nothing to move to, so it keeps its marks.
			while( l.Count > 0 && s.Length > 0 && KINSOKU.IndexOf( s[0] ) >= 0 ){
				l[l.Count-1] += s[0];
				s = s.Substring( 1 );
			}
			// A line emptied by the moves is dropped, except when nothing has been added yet.
			if( s.Length > 0 || l.Count == 0 ){
				l.Add( s );
			}
		}
		return l.ToArray();
	}

	/**
	 * 暗号　Rijndael ブロック256bit 鍵256bit（32文字の鍵とIV） CBC ゼロ埋め Base64
	 */
	//暗号化
	public static string angoStatic( string text, string key, string iv ){
		return System.Convert.ToBase64String( cipher( true, key, iv ).DoFinal( Encoding.UTF8.GetBytes( text ) ) );
	}
	//復号
	public static string hukugoStatic( string text, string key, string iv ){
		return Encoding.UTF8.GetString( cipher( false, key, iv ).DoFinal( System.Convert.FromBase64String( text ) ) );
	}
	static PaddedBufferedBlockCipher cipher( bool encrypt, string key, string iv ){
		// ZeroBytePadding pads with zero bytes and removes trailing zero bytes on decryption, so
		// text that ends in zero bytes comes back without them.
		PaddedBufferedBlockCipher c = new PaddedBufferedBlockCipher( new CbcBlockCipher( new RijndaelEngine( 256 ) ), new ZeroBytePadding() );
		// Key and IV are used as their UTF-8 bytes. The 256-bit block needs a 32-byte IV, and the
		// key length sets the key size.
		c.Init( encrypt, new ParametersWithIV( new KeyParameter( Encoding.UTF8.GetBytes( key ) ), Encoding.UTF8.GetBytes( iv ) ) );
		return c;
	}

	/**
	 * 端末
	 */
	public static bool isPhone(){
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}
	//ネットにつながっているか
	public static bool isNetStatic(){
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	public static void changeFramerateStatic( int fps ){
		Application.targetFrameRate = fps;
		// Frame counts written for 60 fps are scaled by this: 30 fps gives 0.5.
		GameMain.FRAMESCALE = fps / 60f;
	}

	public static Color newColorStatic( int r, int g, int b, int a ){
		return new Color( r/255f, g/255f, b/255f, a/255f );
	}

	/**
	 * 当たり判定
	 */
	public bool hitPointRect( Vector2 p, Rect r ){
		return r.Contains( p );
	}
	//スクリーン座標からレイを飛ばして、layerの当たった所
	public static RaycastHit hitRayStatic( Vector2 pos, string layer ){
		RaycastHit hit;
		// Only the named layer is hit. When nothing is hit, the returned hit is empty and its
		// collider is null.
		Physics.Raycast( Camera.main.ScreenPointToRay( pos ), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer( layer ) );
		return hit;
	}
}
