/*
 * Displays an integer as UI Image digits. init loads digit sprites indexed by value, hides the
 * template baseImageGO, derives the digit spacing from the first sprite and calls setNum. setNum
 * clamps and pads the value, destroys older digit children and clones the template once per digit
 * under this transform, then forwards the value to the gauge if one is set. SetNumByCount animates
 * toward a target over countTime seconds by hooking NumCount into the delegate that Update calls.
 */
using UnityEngine;


/***
 * MyUIImageNum
 * 
 * (基本的にUnity5.2のUIImage)に対応したスプライトを使用して画像数値化を可能にする
 * 最初にbaseImageに表示対象のImageコンポーネントを持つGameObjectをセットしてください
 * baseImageGO最初は非表示でもよいです。
 * ※生成親子関係も間違えないでください。
 * 座標はbaseImageGO基準で右下から左に向かってなります。
 */

public class MyUIImageNum : MonoBehaviour {

	/**
	 * 初期化時セット
	 */
	//必要スプライト
	public string numSpriteName="img/num14x24";
	[Tooltip("初期表示数値")]
	public int num=1;
	[Tooltip("桁数")]
	public int digit=8;
	//表示対象スプライト（子にするゲームオブジェ）
	public GameObject baseImageGO;

	[Tooltip("先頭に０を表示する")]
	public bool zero;			//先頭にpaddingする場合はtrue

	[Tooltip("右寄せ")]
	public bool rightAlignment;	//文字の左寄せ（false)、右寄せ(true)
	//ゲージ兼用
	[Tooltip("ゲージと連携する場合にセット")]
	public Gauge gauge;	//外部ゲージ制御スクリプト

	
	Transform trans;

	//自動取得
	//数値スプライトアセット
	public Sprite[] sprites;	//基本資源（表示対象）
	//表示対象ImageComponent
	UnityEngine.UI.Image baseImage;	//ベースのスプライト描写対象
	RectTransform baseImageRectTrans;
	//位置(UIなので+が上右、-が下左
	Vector3 basePos;
	[HideInInspector]
	public float spriteW;
	[HideInInspector]
	public int digitNow;//現在表示している桁数。更新に使ったりする

	[Tooltip("文字間がくっつく場合のオフセット。1文字分の横幅の何割量シフトするか（1.0=100%）")]
	public float offset = 0.1f;
	float w=1;
	float h=1;

	bool initOK;

	delegate void Loop();
	
	/// <summary>
	/// setNum stores each clone at makeImages[i], so at most 10 digits fit.
	/// </summary>
	[HideInInspector]
	public UnityEngine.UI.Image[] makeImages = new UnityEngine.UI.Image[10];//動的に増える場合が多そうなので、最大ケタ数は10桁

	void Start(){
		if( initOK ){
			return;
		}
		init( numSpriteName, num, digit, zero, rightAlignment );
	}
	
	Loop loop;
	
	void Update () {
		if( loop!=null ){
			loop();
		}
	}
	
	public void initGauge( int max, int now ){
		if( gauge ){
			gauge.setInit( max, now );
		}
	}
	
	public void init(){
		init( numSpriteName, num, digit, zero, rightAlignment );
	}
	
	public void init( string spritename, int numm, int ketaa, bool zeroo, bool rightt ){
		initOK=true;
		numSpriteName = spritename;
		num = numm;
		digit=ketaa;
		zero = zeroo;
		rightAlignment = rightt;
		if( sprites == null || sprites.Length == 0 ){
			sprites = Resources.LoadAll<Sprite>( numSpriteName );
		}
		baseImage = baseImageGO.GetComponent<UnityEngine.UI.Image>();
		baseImageRectTrans = baseImageGO.GetComponent<RectTransform>();
		baseImageGO.SetActive(false);
		basePos = baseImageRectTrans.position;
		trans = transform;
		
		spriteW = sprites[0].rect.width;//px長で返ってくる
        // One step is a tenth of sprite 0's bounds width plus offset of that, e.g. 1.4 and 0.1
        // give 0.154, used as 154 units after the *1000 in setNum.
        w = sprites[0].bounds.size.x / 10f + offset * (sprites[0].bounds.size.x / 10f); // offsetを使って改行可否に合わせた間隔空け
		h = sprites[0].bounds.size.y / 10f;

		int n = num;
		num=-1;	//初回初期化しなきゃ
		setNum(n);
	}
	
	public void setNum( int x ){
		// Negative values display as 0.
		if( x<0 ){
			x=0;
		}
		num = x;
		string xx = string.Empty+x;
		// Too many digits display as all 9s, e.g. 12345 with digit 3 shows "999"; num keeps the
		// real value, while the gauge receives 999.
		if( xx.Length>digit ){
			xx = string.Empty;
			for( int i=0; i<digit; i++ ){
				xx += "9";
			}
			x = int.Parse(xx);
		}
		//0表示する場合は強制的に桁を合わせる
		if( zero && xx.Length<digit ){
			for( int i=xx.Length; i<digit; i++ ){
				xx = "0" + xx;
			}
		}

		digitNow = xx.Length;
		
		Transform[] childs = trans.GetComponentsInChildren<Transform>();
		for( int n=0; n<childs.GetLength(0); n++ ){
			// Everything below this transform except itself and objects named "base" is removed,
			// including the earlier base0, base1 clones.
			if( childs[n] != trans && childs[n].name != "base" ){
				Destroy( childs[n].gameObject );
			}
		}
		
		float offsetWidth = 0;
		if( !zero && rightAlignment ){
			// Right alignment shifts by the missing digits, e.g. digit 8 and "42" shift by 6
			// steps.
			offsetWidth += (digit-xx.Length) * w*1000 * baseImageRectTrans.localScale.x;
		}
		
		for( int i=0; i<xx.Length; i++ ){
			
			//自身のスプライトをいれます
			int ai = int.Parse( xx.Substring(i,1) );
			// The template takes this digit's sprite before cloning so that the clone shows it.
			baseImage.sprite = sprites[ ai ];
			
			//子供達部品作成
			GameObject childGO = (GameObject)Instantiate( baseImageGO );
			RectTransform childRect = childGO.GetComponent<RectTransform>();
			makeImages[i] = childGO.GetComponent<UnityEngine.UI.Image>();

			childRect.SetParent( trans );
			//座標位置
			basePos = baseImageRectTrans.localPosition;
			childRect.localPosition = new Vector3(
				basePos.x+(offsetWidth+w*1000 * baseImageRectTrans.localScale.x * i),
				basePos.y,
				basePos.z
			);
			
			childRect.localScale = baseImageRectTrans.localScale;
			
			childGO.SetActive(true);
			childGO.name = "base"+i;
			
		}
		
		if( gauge ){
			gauge.setNum(x);
		}
	}
	

	#region public メソッド

	float countTime = 0.5f;



	// カウント操作できる形に
	bool count_on;
	int count_x;
	int start_x;
	float count_c;

	public void SetNumByCount( int x ){
		if( !count_on ){
			// Only the first call hooks NumCount; later calls retarget and restart the timer from
			// the number now shown.
			loop += NumCount;
		}
		count_on=true;
		count_x = x;
		count_c=0;
		start_x = this.num;	//表示更新に使っている渡された数字でなくで表示ベースの数字を渡す
	}
	void NumCount(){
		count_c+=Time.deltaTime;
		if( count_c>countTime ){
			count_c = countTime;
		}
		// Stops only once the shown value equals the target, which happens the frame after
		// progress reaches countTime.
		if( count_x==num ){
			count_on=false;
			loop -= NumCount;
			return;
		}
		// For example, from 0 to 100 with countTime 0.5, after 0.25 s it shows 50.
		float x = start_x + (count_x-start_x) * (count_c/countTime);
		setNum((int)x);
	}

	#endregion

}
