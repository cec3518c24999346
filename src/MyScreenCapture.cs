/*
 * In the Windows or macOS editor, pressing capturekey saves a PNG into the path folder, named name
 * plus a counter. The counter is stored in a text file so numbering continues across runs.
 * Full-screen mode calls ScreenCapture.CaptureScreenshot at once. Partial mode only sets a flag;
 * the pixels are read in OnPostRender, which Unity sends to scripts on a rendering camera.
 */
using UnityEngine;

public class MyScreenCapture : MonoBehaviour {

	public string path = "capture";
	public string name = string.Empty;
	[Tooltip("画面全体を撮影　ここをオフの時は、下の位置サイズ指定で部分撮影ができる")]
	public bool allscreen=true;
	[Tooltip("部分撮影中心座標とサイズを指定。中央0のUI座標スクリーンの実寸解像度")]
	public Vector2 pos_center;
	public int width;
	public int height;

	[Space]
	public string name_counttext = "count.txt";
	
	public  KeyCode capturekey=KeyCode.Mouse1;
	
	MyWork w;
	bool screenshot_off;
	int screenshot_id;
	bool capture_on;

	void Start () {
		if( Application.platform == RuntimePlatform.WindowsEditor 
			|| Application.platform == RuntimePlatform.OSXEditor ){
			//これまでと変わらずキー操作で（書き出したら当然動く
		}else{
			screenshot_off=true;
		}

		init();
	}

	void init(){
		if( screenshot_off ){
			return;
		}

		w = new MyWork();
		if( !w.isDDirectory(path) ){
			w.directory(path);
		}

		//filename_countの存在チェック
		if( w.isDFile( getPathCounttext() ) ){
 			// The counter file's trimmed text must parse as an integer.
 			screenshot_id = int.Parse( w.trimSuper( w.loadText( getPathCounttext() ) ) );
		}

	}

	void Update () {
		screenshot();
	}

	void OnPostRender(){
		capture();
	}

	void screenshot(){
		if( screenshot_off ){
			return;
		}

		if( Input.GetKeyDown( capturekey )){
			if( !allscreen ){
				capture_on=true;
			}
			captureAll();
			// A full-screen shot is named with the id before this increment, while a partial shot
			// is written later in OnPostRender and so uses the new id.
			screenshot_id++;
			w.saveText( getPathCounttext(), string.Empty+screenshot_id );

			Debug.Log( "キャプチャ！" );
		}
	}

	void captureAll(){
		if( !allscreen ){
			return;
		}
		ScreenCapture.CaptureScreenshot( getPathFilename() );
	}

	void capture(){
		if( allscreen ){
			return;
		}
		if( !capture_on ){
			return;
		}
		capture_on=false;

		Texture2D texture = new Texture2D( width, height );
		texture.ReadPixels(
			new Rect( (int)pos_center.x+Screen.width/2-width/2, (int)pos_center.y+Screen.height/2-height/2, width, height ), 0, 0
		);
		texture.Apply();
		w.saveDbyte( getPathFilename(), texture.EncodeToPNG() );
		Destroy( texture );
	}

	string getPathFilename(){
		return path+"/"+name+screenshot_id+".png";
	}
	string getPathCounttext(){
		return path + "/" + name_counttext;
	}
}
