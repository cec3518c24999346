/*
 * Shows an integer as a row of sprite digits. The sprites come from the inspector array or else
 * from Resources.LoadAll at spritename, indexed by digit value. setNum removes the earlier digit
 * objects, then for each character sets the hidden template's sprite and colour and clones it
 * beside the template, spaced by the first sprite's width. FirstSetting runs on demand, so setNum
 * works even before Start.
 */
using UnityEngine;

/***
 * MySpriteNumは
 * 数値をスプライトで表示する
 * 子に使いたいSpriteRendereをもつGameObjectを持たせる。（最初は非表示）
 * keta 桁数
 */
public class MySpriteNum : MonoBehaviour {
	
	public string spritename="img/num7x11";
	public GameObject baseSprite;
	public Sprite[] spritesByManualSetting;
	public int x;
	public bool zero;
	public Color color=Color.white;
	public int keta=3;
	Sprite[] sprites;
	
	float w;
	float h;
	SpriteRenderer baseSpriteR;
	Transform trans;
	GameObject gb;
	bool firstsetting_ok;
	
	// Use this for initialization
	
	void Start () {
		FirstSetting();
	}
	
	void FirstSetting(){
		if( firstsetting_ok ){
			return;
		}
		firstsetting_ok = true;
		if( spritesByManualSetting != null && spritesByManualSetting.Length > 0 ){
			sprites = spritesByManualSetting;
		}
		if( sprites == null ){
			sprites = Resources.LoadAll<Sprite>( spritename );
		}
		trans = transform;
		gb = gameObject;
		baseSpriteR = baseSprite.GetComponent<SpriteRenderer>();
	
		// The width of sprite 0 sets the step between digits, so all sprites are expected to share
		// it.
		w = sprites[0].bounds.size.x;
		h = sprites[0].bounds.size.y;

		baseSprite.gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setNum( int xx ){
		FirstSetting();
		string xs = string.Empty+xx;
		if( zero ){
			// Pads on the left, e.g. 7 with keta 3 gives "007"; longer numbers are not cut.
			for( int i=xs.Length; i<keta; i++ ){
				xs = "0" + xs;
			}
		}
		
		Transform[] childs = trans.GetComponentsInChildren<Transform>();
		for( int n=0; n<childs.GetLength(0); n++ ){
			// Keeps this object, the template and whatever is named like the template's parent;
			// everything else below this transform is destroyed by name comparison.
			if( childs[n] != trans && childs[n].name != baseSprite.name
			&& childs[n].name != baseSprite.transform.parent.name
			){
				Destroy( childs[n].gameObject );
			}
		}
		
		for( int i=0; i<xs.Length; i++ ){
			// The template is changed before Instantiate so that the clone carries this digit's
			// sprite and colour.
			baseSpriteR.sprite = sprites[ int.Parse( xs.Substring(i,1) ) ];
			baseSpriteR.color = color;
			GameObject digit = (GameObject)Instantiate( baseSprite );
			digit.transform.parent = baseSprite.transform.parent;
			// Clones sit at i*w along x under the template's parent.
			digit.transform.localPosition = new Vector3(i*w,0,0);
			digit.transform.localScale = Vector3.one;
			digit.GetComponent<Renderer>().enabled=true;
			digit.transform.name = "base"+i;
			digit.SetActive( true );			
		}
	}


}
