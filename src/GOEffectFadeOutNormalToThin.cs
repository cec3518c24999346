using UnityEngine;

/// <summary>
/// 通常の大きさから　Yのスケールを0.1　まで
/// </summary>
public class GOEffectFadeOutNormalToThin : MonoBehaviour {

    [Tooltip("フェードアウト時間")]//和訳を入れておかないと忘れて訳の分からないことになる
    public float time = 0.5f;
    //通常時のスケール
    Vector3 baseScale;
    Transform tra;
    float timeC;
    //１から値を引いていく

    // Use this for initialization
    void Start()
    {
        tra = transform;
        Vector3 v = tra.localScale;
        baseScale = v;
    }

    // Update is called once per frame
    void Update()
    {
        //大きさを変化させていく
        timeC += Time.deltaTime;
        Vector3 v = tra.localScale;
        // Y shrinks linearly from the original height to 0.1 over time seconds.
        v.y = baseScale.y - (timeC / time) * (baseScale.y - 0.1f);
        tra.localScale = v;

        //時間経過で終了
        if (timeC >= time)
        {
            // The end sets Y to 0.1 and keeps X and Z.
            tra.localScale = new Vector3(v.x, 0.1f, v.z);
            Destroy(this);
        }
    }
}
