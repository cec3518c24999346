/*
 * Copies a block of pixels from a Texture2D into one shared screen texture, creating that texture
 * at screen size on first use.
 */
using UnityEngine;

/***
 * MyDraw
 * テクスチャの一部を描画先テクスチャへコピーして描く
 */
public class MyDraw {

	//描画先　無ければ画面の大きさで作る（座標はテクスチャと同じ左下0,0）
	public static Texture2D screen;

	//imgの(sx,sy)から幅w高さhを、描画先の(x,y)へ
	public void drawCopy( Texture img, float x, float y, int sx, int sy, int w, int h ){
		if( screen == null ){
			screen = new Texture2D( Screen.width, Screen.height );
		}
		// The cast means img has to be a Texture2D. Apply runs after every copy, so each call
		// uploads the whole texture again.
		screen.SetPixels( (int)x, (int)y, w, h, ((Texture2D)img).GetPixels( sx, sy, w, h ) );
		screen.Apply();
	}
}
