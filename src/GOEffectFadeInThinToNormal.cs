using UnityEngine;

/// <summary>
/// 開始時のエフェクトの　薄い状態から元の大きさまで　フェードイン  
/// </summary>
public class GOEffectFadeInThinToNormal : MonoBehaviour
{
    [Tooltip("フェードイン時間")]//和訳を入れておかないと忘れて訳の分からないことになる
    public float time = 0.5f;
    //この大きさになる
    Vector3 baseScale;
    Transform tra;
    float timeC;

    // Use this for initialization
    void Start()
    {
        tra = transform;
        Vector3 v = tra.localScale;
        baseScale = v;
        v.y = 0.1f;
        tra.localScale = v;
    }

    // Update is called once per frame
    void Update()
    {
        //大きさを変化させていく
        timeC += Time.deltaTime;
        Vector3 v = tra.localScale;
        // Y grows linearly from 0 toward the original height over time seconds; the 0.1 set in
        // Start lasts only until the first Update.
        v.y = (timeC / time) * baseScale.y;
        tra.localScale = v;

        //時間経過で終了
        if (timeC >= time)
        {
            tra.localScale = baseScale;
            Destroy(this);
        }
    }
}
