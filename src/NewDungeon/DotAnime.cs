/*
 * Builds walking animation frames from a character sheet and cycles through them. Start cuts the
 * texture into 32-pixel cells and copies each into a 34-pixel texture with a clear one-pixel
 * border. Update advances the frame table every frameTime seconds, and SetDir picks the row.
 */
using UnityEngine;
using static MyWork;

namespace NewDungeon {
// ドットキャラクターが歩いているアニメを再生
public class DotAnime : MonoBehaviour {

	public int charaID = 1;
	public float frameTime = 0.2f;
	public SpriteRenderer sr;

	Sprite[] imgs;
	
	float count = 0;
	
	int index=0;
	/// <summary>
	/// Column order for the walk cycle, so the middle column shows between the other two.
	/// </summary>
	int[] table = { 1,0,1,2 };
	
	int dir = 0;

	void Start () {

		//テクスチャを読み込んでスプライトに切り分ける
		Texture2D tex = (Texture2D)loadRStatic( "ShiroMini/res_fix/img/dangeon/c" + charaID );
		
		int k = 32;
		int width = tex.width/k;
		int height = tex.height/k;
		
		//作る
		imgs = new Sprite[width*height];
		
		Color[] backColor = new Color[(k+2)*(k+2)];
		for( int i = 0 ; i < backColor.Length ; i++ ){
			backColor[i] = Color.clear;
		}
		
		for( int i = 0 ; i < width ; i++){
			for( int j = 0 ; j < height ; j++){
				
				Texture2D mini = new Texture2D(k+2,k+2);		// 余白付きの1コマ
				
				mini.SetPixels ( backColor );
				mini.SetPixels (1,1,k,k, tex.GetPixels(i*k, j*k, k,k ));
				mini.Apply();
				
				mini.filterMode = FilterMode.Point;
				mini.wrapMode = TextureWrapMode.Clamp;
				
				// Cell (i, j) is stored at j*width+i; SetSprite indexes with dir*3, so it reads
				// the sheet as three cells per row.
				imgs[j*width+i] = Sprite.Create(mini,new Rect(0,0,k+2,k+2),Vector2.one/2);
			}
		}
	}

	void Update () {

		Anime();
	}
	
	public void SetDir(float x,float y){
		
		if( Mathf.Abs(x) > Mathf.Abs(y) )
		{
			if( x < 0 ){
				SetDir(Direction.LEFT);
			}else{
				SetDir(Direction.RIGHT);
			}
		}else{
			if( y < 0 ){
				// Here negative y gives UP, the opposite of CalcDir in CharaCtr.
				SetDir(Direction.UP);
			}else{
				SetDir(Direction.DOWN);
			}
		}
	}

	public void SetDir( Direction d ){
		dir = (int)d;
		SetSprite();
	}
	
	public void SetDirByCenterPos( Direction d ){
		if( d == Direction.UP ){
			dir = 0;
		}else if( d == Direction.CENTER ){
			dir = 2;
		}else{
			dir = (int)d;
		}

		SetSprite();
	}

	void Anime(){
		count += Time.deltaTime;
		
		if( count < frameTime ){
			return;
		}
		
		count = 0;
		
		index ++;
		if( index >= table.Length ){
			index = 0;
		}
		
		SetSprite();
	}
	
	void SetSprite(){
		
		// 向き3は反転して表示
		if( dir == 3 ){
			// Direction 3 reuses the frames at indexes 3 to 5 and flips the x scale; the other
			// directions undo the flip.
			sr.sprite = imgs[3+table[index]];
			if( sr.transform.localScale.x > 0 ){
				Vector3 v = sr.transform.localScale;
				v.x *= -1;
				sr.transform.localScale = v;
			}
		}else{
			sr.sprite = imgs[dir*3+table[index]];
			if( sr.transform.localScale.x < 0 ){
				Vector3 v = sr.transform.localScale;
				v.x *= -1;
				sr.transform.localScale = v;
			}
		}
	}
	
}

}
