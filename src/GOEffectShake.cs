/*
 * Shakes the local position back and forth on one axis between base − `range`/2 and base +
 * `range`/2, at `speed` units per second. The direction flips when the position is within 0.01 of
 * the current target. With `time` above 0, it calls `stop` after that many seconds. `stop` puts
 * each axis whose `kote` flag is set back to its base, then halts. `rePlay` and `setTime` resume
 * the shake.
 */
using UnityEngine;

/// <summary>
///	１秒振動を入れる　移動方向系 
/// </summary>
public class GOEffectShake : MonoBehaviour
{
    //移動方向系
    public float range = 1.0f;

    //振動の幅
    public float speed = 5;

    //振動の速度
    public bool x = false;
    //振動軸のいづれか１っこ
    public bool z = false;
    public bool y = true;
    [Tooltip("指定秒で停止")]//和訳を入れておかないと忘れて訳の分からないことになる
    public float time;//指定時間で強制停止

    [Tooltip("固定系は初期位置で固定したくない座標がある場合にオフにして利用")]
    //固定系を止めて操作をしたい場合  x+=5など
    public bool koteX = true;
    public bool koteY = true;
    public bool koteZ = true;

    Transform tra;
    Vector3 basePos;
    float timeC;//時間カウント
    int dir = 1;
    bool stopflag;
    Vector3 v;
    float tage;

    // Use this for initialization
    void Start()
    {
        initTool();
    }

    /// <summary>
    /// Setup runs only once. That lets `stop` work even if it is called before Start.
    /// </summary>
    void initTool()
    {
        if (tra != null) { return; }

        tra = transform;
        basePos = tra.localPosition;

    }

    // Update is called once per frame
    void Update()
    {


        if (stopflag) { return; }

        // A `time` of 0 or less shakes until `stop` is called.
        if (time > 0)
        {
            timeC += Time.deltaTime;
            if (timeC >= time)
            {
                stop();
                return;

            }
        }



        if (x)
        {
            // For example, a `range` of 1 and a base of 0 alternate the target between 0.5 and
            // −0.5. When more than one axis is on, the last enabled one, in x, y, z order, sets
            // `v` and `tage`.
            tage = basePos.x + (range / 2 * dir);
            v = new Vector3(tage, tra.localPosition.y, tra.localPosition.z);
        }
        if (y)
        {
            tage = basePos.y + (range / 2 * dir);
            v = new Vector3(tra.localPosition.x, tage, tra.localPosition.z);
        }
        if (z)
        {
            tage = basePos.z + (range / 2 * dir);
            v = new Vector3(tra.localPosition.x, tra.localPosition.y, tage);
        }
       

        tra.localPosition = Vector3.MoveTowards(tra.localPosition, v, speed * Time.deltaTime);

        if (x)
        {
            // The 0.01 band lets the direction flip even without landing exactly on the target.
            if (tra.localPosition.x >= tage - 0.01f)
            {

                if (tra.localPosition.x <= tage + 0.01f)
                {
                    dir *= -1;
                }
            }
        }
        if (y)
        {
            if (tra.localPosition.y >= tage - 0.01f)
            {

                if (tra.localPosition.y <= tage + 0.01f)
                {
                    dir *= -1;
                }
            }
        }
        if (z)
        {
            if (tra.localPosition.z >= tage - 0.01f)
            {

                if (tra.localPosition.z <= tage + 0.01f)
                {
                    dir *= -1;
                }
            }
        }
    }

    /// <summary>
    /// 固定設定された座標以外を初期位置に戻して止める
    /// </summary>
    public void stop()
    {
        initTool();

        // An axis whose `kote` flag is off keeps its current value instead of snapping back to
        // base.
        Vector3 baseee = basePos;
        if (!koteX)
        {
            baseee.x = tra.localPosition.x;
        }
        if (!koteY)
        {
            baseee.y = tra.localPosition.y;
        }
        if (!koteZ)
        {
            baseee.z = tra.localPosition.z;
        }
        tra.localPosition = baseee;
        stopflag = true;
        timeC = 0;
    }

    public void rePlay()
    {
        stopflag = false;
    }


    /// <summary>
    /// Starts a fresh countdown of the given length and resumes shaking.
    /// </summary>
    public void setTime(float time)
    {
        this.time = time;
        timeC = 0;
        stopflag = false;
    }
}
