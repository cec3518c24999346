using UnityEngine;

/// <summary>
///	 回転　からの戻り　（１往復）
/// </summary>
public class GOEffectRotateRe : MonoBehaviour
{
    public float speed = 1;//速度
    public float range = 20;
    public bool y = true;
    public bool x = false;
    public bool z = false;
    //３つある軸のうちを動かす
    [Tooltip("一回回転後に指定速度内でランダムに速度変更")]
    public bool speedRandom;//一回回転後に指定速度内でランダムに速度変更
    [Tooltip("この指定数*/speedの範囲になる")]
    public float speedRandomPer = 5;//この指定数*/speedの範囲になる

    Transform tra;
    Vector3 baseRotation;
    //targetに向かって回転させていく
    Vector3 targetRotation;
    int dir = 1;
    //利用速度　ランダムになる場合にはランダム数値になる
    float speed2;

    // Use this for initialization
    void Start()
    {
        tra = transform;
        baseRotation = tra.rotation.eulerAngles;
        speed2 = speed;
        makeTarget();

    }

    // Update is called once per frame
    void Update()
    {

        //▼回転していくベクトルの用意　Tragetに向けて移動

        tra.rotation = Quaternion.RotateTowards(tra.rotation, Quaternion.Euler(targetRotation), speed2 * Time.deltaTime);

        // The next target is picked once the rotation has reached the current one.
        if (tra.rotation == Quaternion.Euler(targetRotation))
        {
            makeTarget();
        }
    }


    void makeTarget()
    {
        // Targets alternate between base plus and minus range/2 on each chosen axis, e.g. range 20
        // swings from +10 to -10 degrees.
        targetRotation = baseRotation;
        if (x)
        { targetRotation.x += range / 2 * dir; }
        if (y)
        { targetRotation.y += range / 2 * dir; }
        if (z)
        { targetRotation.z += range / 2 * dir; }

        dir *= -1;

        if (speedRandom)
        {
            // Picks a speed between speed/speedRandomPer and speed*speedRandomPer, e.g. 1 and 5
            // give 0.2 to 5.
            speed2 = Random.Range(speed / speedRandomPer, speed * speedRandomPer);
        }

    }
}
