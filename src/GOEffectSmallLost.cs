/*
 * Shrinks x, y and z by `speed` per second, never below 0. Only x is checked, and the GameObject
 * is destroyed once x reaches `minsize`.
 */
using UnityEngine;

public class GOEffectSmallLost : MonoBehaviour {
	public float speed = 1;
	public float minsize = 0.2f;
	Transform tra;
	Vector3 v;


	// Use this for initialization
	void Start () {
		tra = transform;
	
	}

	public void init(float speedd,float minsizee)
	{
		speed = speedd;
		minsize = minsizee;
	}
	
	// Update is called once per frame
	void Update () {
		v = tra.localScale;
		v.x-= speed * Time.deltaTime;
		if (v.x < 0) { v.x = 0; }
		v.y-=  speed * Time.deltaTime;
		if (v.y < 0) { v.y = 0; }
		v.z-=  speed * Time.deltaTime;
		if (v.z < 0) { v.z = 0; }

		if (v.x <= minsize) {
			Destroy (gameObject);
		}
		tra.localScale = v;
	}
}
