using UnityEngine;

/// <summary>
/// A damage or healing number that jumps up from where it was made, bounces on that height with
/// half its speed each time, and goes after time seconds.
/// </summary>
public class BouncePoint : MonoBehaviour {

	public MySpriteNum num;
	public float gravity = 20f;
	public float time = 1f;
	float power;
	float baseY;

	// speed は1秒に進む1/100単位
	public void Init( int point, Color color, float speed ){
		num.color = color;
		num.setNum( point );
		power = speed / 100f;
		baseY = transform.position.y;
		Destroy( gameObject, time );
	}

	void Update () {
		power -= gravity * Time.deltaTime;
		Vector3 p = transform.position;
		p.y += power * Time.deltaTime;
		if( p.y < baseY ){
			p.y = baseY;
			power = -power / 2f;
		}
		transform.position = p;
	}
}
