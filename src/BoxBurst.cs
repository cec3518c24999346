using UnityEngine;

/// <summary>
/// Breaks a picture into num pieces that fly apart at up to power units a second and fall, then
/// goes after time seconds.
/// </summary>
public class BoxBurst : MonoBehaviour {

	public float gravity = 20f;
	public float time = 1f;
	Transform[] pieces;
	Vector3[] speeds;

	public void Init( Texture2D tex, int num, int power ){
		// 縦横に同じ数だけ切って、num個まで使う
		int n = 1;
		while( n * n < num ){
			n++;
		}
		float w = tex.width / n;
		float h = tex.height / n;
		pieces = new Transform[num];
		speeds = new Vector3[num];
		for( int i=0; i<num; i++ ){
			GameObject o = new GameObject( "piece" + i, typeof(SpriteRenderer) );
			o.GetComponent<SpriteRenderer>().sprite = Sprite.Create( tex, new Rect( i % n * w, i / n * h, w, h ), new Vector2( 0.5f, 0.5f ) );
			o.transform.SetParent( transform, false );
			pieces[i] = o.transform;
			speeds[i] = new Vector3( Random.Range( -1f, 1f ), Random.Range( 0f, 1f ), Random.Range( -1f, 1f ) ) * power;
		}
		Destroy( gameObject, time );
	}

	void Update () {
		if( pieces == null ){
			return;
		}
		for( int i=0; i<pieces.Length; i++ ){
			speeds[i].y -= gravity * Time.deltaTime;
			pieces[i].localPosition += speeds[i] * Time.deltaTime;
		}
	}
}
