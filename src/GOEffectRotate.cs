/*
 * Spins the object at `speed` degrees per second about each enabled axis, reversed by
 * `rotateReverse`. `stop` starts a turn back toward the rotation saved at Start, at the same
 * angular speed. Spinning ends when an enabled axis reaches its saved angle. `restart` clears only
 * `stopFlag`.
 */
using UnityEngine;

/// <summary>
///	 回転　指定座標に対し、指定軸方向回転
/// </summary>
public class GOEffectRotate : MonoBehaviour
{
    public float speed = 30.0f;//速度、回転スピード
    public bool y = true;
    public bool x = false;
    public bool z = false;
    //３つある軸のうちのYを動かす
    public bool rotateReverse;
    //反対周りに回転する

    Transform tra;
    Vector3 rotate;
    Vector3 baseRotation;
    bool stopFlag;
    bool stopstart;

    // Use this for initialization
    void Start()
    {
        tra = transform;
        // The rotation saved here is where `stop` returns the object.
        baseRotation = tra.rotation.eulerAngles;

    }

    // Update is called once per frame
    void Update()
    {

        if (stopFlag) { return; }

        rotate = Vector3.zero;

        int dir = 1;
        if (rotateReverse) { dir = -1; }
        if (x)
        { rotate.x = speed * dir * Time.deltaTime; }
        if (y)
        { rotate.y = speed * dir * Time.deltaTime; }
        if (z)
        { rotate.z = speed * dir * Time.deltaTime; }


        //停止準備
        if (stopstart)
        {
            bool xx = false;
            bool yy = false;
            bool zz = false;
            // `RotateTowards` lands exactly on the target once it is within one step. That exact
            // landing lets the equality checks below succeed.
            tra.rotation = Quaternion.RotateTowards(tra.rotation, Quaternion.Euler(baseRotation), speed * Time.deltaTime);
            if (x)
            {
                // This is an exact float comparison of Euler angles. It holds only after the
                // rotation has fully arrived.
                if (tra.rotation.eulerAngles.x == baseRotation.x)
                {
                    xx = true;
                }
            }
            if (y)
            {
                if (tra.rotation.eulerAngles.y == baseRotation.y)
                {
                    yy = true;
                }
            }
            if (z)
            {
                if (tra.rotation.eulerAngles.z == baseRotation.z)
                {
                    zz = true;
                }
            }
            //いずれか１つでも最初の地点と合致したら
            if (xx || yy || zz)
            {
                stopFlag = true;
                stopstart = false;

            }
            // No free spinning happens while the object is returning to its saved rotation.
            return;
        }

        tra.Rotate(rotate);

    }

    /// <summary>
    /// 回転を止める
    /// </summary>
    public void stop()
    {
        // Only asks for a stop. Update turns the object back over the next frames.
        stopstart = true;

    }

    /// <summary>
    /// 回転を再開する
    /// </summary>
    public void restart()
    {
        stopFlag = false;

    }

}
