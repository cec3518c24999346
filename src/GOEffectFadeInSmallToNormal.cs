/*
 * Grows the object from small to its size and then removes this component. With `normal1` set, x,
 * y and z all follow x and rise by `speed` per second until they reach 1. Otherwise the scale
 * starts at a tiny fraction of the Start scale, grows linearly for `time` seconds, and snaps to
 * the Start scale.
 */
using UnityEngine;

/// <summary>
/// フェードイン　小さいのから通常の大きさまで
/// </summary>
///
public class GOEffectFadeInSmallToNormal : MonoBehaviour {

    public float speed = 1f;
    [Tooltip("通常サイズがスケール1の時")]
    public bool normal1 = true;//通常サイズがスケール1の時
    [Tooltip("スケール１でない場合のエフェクトにかける時間（秒）")]
    public float time = 1;//スケール１でない場合のエフェクトにかける時間（秒）
    Transform tra;
    Vector3 baseScale;//描画スケール
    Vector3 startScale;//開始時に変化させたいスケール
    Vector3 addScale;//増加スケール
    float timeCount;//経過時間カウント
    Vector3 v;
	// Use this for initialization
	void Start () {

        tra = transform;
        if (!normal1)
        {
            baseScale = tra.localScale;
            // For example, a base scale of 2 and a `time` of 1 give 0.002 per millisecond, so
            // about 1000 ms of `deltaTime` adds up to 2.
            addScale = baseScale / (time  * 1000);
            startScale = addScale;
			tra.localScale = startScale;
			}

	}
	
	// Update is called once per frame
	void Update () {
        if (normal1)
        {
            v = tra.localScale;
            // Only the current x feeds the step, so y and z are forced to equal x from the first
            // frame.
            float x = speed * Time.deltaTime + v.x;
            if (x > 1)
            {
                x = 1;
            }
            v.x = x;
            v.y = x;
            v.z = x;
            tra.localScale = v;

            if (x >= 1)
            {
                Destroy(this);
            }
        }
        else
        {

            tra.localScale += addScale * (Time.deltaTime *1000);//1000=1秒想定
            timeCount += Time.deltaTime;
            if (timeCount >= time)
            {
                tra.localScale = baseScale;
                Destroy(this);
            }

        }

    }
}
