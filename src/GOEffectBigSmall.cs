using UnityEngine;

/// <summary>
/// 大中小と大きさを変える　FIXED ６レンジ　速度　0.3 で良い
/// </summary>
public class GOEffectBigSmall : MonoBehaviour {

    Transform trans;
    Vector3 baseScale;
    public float range = 0.05f;
    public float speed = 0.3f;
    int dir = 1;
    // Use this for initialization
    void Start () {

        trans = transform;
        baseScale = trans.localScale;
    }
	
	// Update is called once per frame
	void Update () {

        // Only x is read, so the three axes are assumed equal; scale swings between base-range and
        // base+range at speed units a second.
        float scale = trans.localScale.x + speed * dir * Time.deltaTime;

        if (scale >= baseScale.x + range)
        {//行き過ぎたら補正をいれる
            dir *= -1;
            scale = baseScale.x + range;
        }
        else if (scale <= baseScale.x - range)
        {//行き過ぎたら補正をいれる
            dir *= -1;
            scale = baseScale.x - range;
        }

        trans.localScale = new Vector3(scale, scale, scale);
    }
}
