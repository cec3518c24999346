using UnityEngine;

/// <summary>
/// フェードイン　	大きくて薄いところから元の大きさまで&大きく濃く
/// </summary>
///
public class GOEffectFadeInBigToNormal : MonoBehaviour {
    [Tooltip("初期の大きい時のサイズを基本サイズの何倍かで指定")]//和訳を入れておかないと忘れて訳の分からないことになる
    public float bigsizebairitu = 2f;
    public float time = 1;//和訳を入れておかないと忘れて訳の分からないことになる
    Transform tra;
    Vector3 baseScale;//描画スケール
    Vector3 startScale;//開始時に変化させたいスケール
    Vector3 addScale;//増加スケール
    float timeCount;//経過時間カウント
    Vector3 v;

	// Use this for initialization
	void Start () {

        tra = transform;
        baseScale = tra.localScale;
        // addScale is the change per millisecond, so multiplying by deltaTime*1000 shrinks from
        // bigsizebairitu times the base to the base over time seconds.
        addScale = (baseScale -(baseScale * bigsizebairitu)) / (time * 1000);
        startScale = baseScale * bigsizebairitu;
        tra.localScale = startScale;
    }
	
	// Update is called once per frame
	void Update () {

        tra.localScale += addScale * (Time.deltaTime *1000);//1000=1秒想定
        timeCount += Time.deltaTime;
        if (timeCount >= time)
        {
            // Snaps to the exact base scale and removes only this component, not the object.
            tra.localScale = baseScale;
            Destroy(this);
        }

    }
}
