/*
 * Shows a value as an Image scaled on x to `nowDisp`/`max`. `setNum` and `addNum` set the target
 * `now`, clamped to 0..`max`. Update moves `nowDisp` toward `now` each frame, hides the image
 * below 1 and rescales it otherwise. `Init` and `SetNumInstant` jump straight to the value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// []つき画像スライダー
/// </summary>
public class Gauge : MonoBehaviour
{
    [Tooltip("ゲージが０から最大までにかかる時間 ※こっちを使う　上は互換性のため残している こっちが0の時上が使われる")]
    //和訳を入れておかないと忘れて訳の分からないことになる
    public float maxTime;
    Transform trans;
    Image image;
    // 今回のゲージの最大値
    int max = 100;
    //表示したい現在値		
    float now = 100;
    //表示している現在値		
    float nowDisp = 100;

    [Tooltip("ゲージ変化速度：今回のゲージの最大値/この値=1フレームの変化量")]
    public int speedFrame = 50;


    // Use this for initialization
    void Start()
    {
        init();

    }
    void init()
    {
        if (trans == null)
        {
            trans = transform;
            image = gameObject.GetComponent<Image>();
            trans.localScale = Vector3.one;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only whole parts are compared. For example, a `now` of 49.6 and a `nowDisp` of 49.2 both
        // give 49, so nothing animates.
        if ((int)now != (int)nowDisp)
        {
            //dir = 1 加算方向　-1減少方向
            int dir = 1;
            if ((int)now < (int)nowDisp)
            {
                dir = -1;
            }
            if (maxTime > 0)
            {
                // Rate per second. For example, a `max` of 100 and a `maxTime` of 2 move 50 per
                // second. When `maxTime` is 0, the fixed per-frame step of `max`/`speedFrame` is
                // used instead.
                nowDisp += max * (Time.deltaTime / maxTime) * dir;
            }
            else
            {
                //表示している値もスピードで変化させる
                nowDisp += (float)max / speedFrame * dir;
            }


            if (dir == 1 && (int)nowDisp >= now)
            {//行き過ぎたら補正をいれる
                // Snapping to the target stops the value from overshooting and then swinging back.
                nowDisp = now;
            }
            else if (dir == -1 && (int)nowDisp <= now)
            {//行き過ぎたら補正をいれる
                nowDisp = now;
            }

            //このサイズ以下はもうみえないので最適化
            if (nowDisp < 1)
            {
                // `SetGauge` is skipped here, so the scale keeps its last value while hidden.
                image.enabled = false;
            }
            else
            {
                if (image.enabled == false)
                {
                    image.enabled = true;
                }

                SetGauge();
            }
        }
    }

    void SetGauge()
    {
        float x = nowDisp / max;
        // For example, a `max` of 100 and a `nowDisp` of 1.5 give 0.015, which is raised to 0.02.
        if (x < 0.02f) {
            //描画範囲でノッチがぎりぎりみえてしまう場合、左にはみ出して見えているはずなので、できるだけ詰める
            x = 0.02f;
        }
        trans.localScale = new Vector3(x, trans.localScale.y, trans.localScale.z);
    }



    //初期化用
    public void setInit(int maxx,float noww)
    {
        Init(maxx,noww);
    }

    //初期化用
    public void Init(int maxx, float noww)
    {
        // Unlike `setNum`, the values are stored without clamping.
        max = maxx;
        now = noww;
        nowDisp = now;
        init();
        image.enabled = true;
        // The minimum width of 0.02 from `SetGauge` does not apply here.
        trans.localScale = new Vector3(nowDisp / max, trans.localScale.y, trans.localScale.z);
    }

    //値をセットする
    public void setNum(float x)
    {
        now = x;
        if (now > max)
        {
            now = max;
        }
        if (now < 0)
        {
            now = 0;
        }
    }

    public void SetNumInstant(float x)
    {
        setNum(x);
        nowDisp = getNowNum();
        SetGauge();
        // Gives the same hiding rule as Update, but applied at once.
        image.enabled = nowDisp >= 1;
    }


    //値を加算する
    public void addNum(float x)
    {
        now += x;
        if (now > max)
        {
            now = max;
        }
        if (now < 0)
        {
            now = 0;
        }
    }

    //値を取得
    public float getNowNum()
    {
        return now;
    }
}
