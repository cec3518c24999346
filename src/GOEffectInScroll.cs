/*
 * Moves the object out by `range` along each enabled world axis at Start, negated when
 * `scrollReverse` is set. Update then slides it back in a straight line at `speed` units per
 * second. When it has arrived, the component removes itself.
 */
using UnityEngine;

public class GOEffectInScroll : MonoBehaviour
{
    //移動方向系
    public float range = 0.5f;

    //幅
    public float speed = 5;
    //速度

    public bool x = true;
    public bool scrollReverse;
    //反対から来る
    public bool y = false;
    public bool z = false;
    //３つある軸のうちの１つを動かす

    Transform tra;
    Vector3 basePos;
    int dir = 1;
    Vector3 vv;

    // Use this for initialization
    void Start()
    {
        tra = transform;
        basePos = tra.position;

        if (scrollReverse)
        { dir = -1; }

        Vector3 set = tra.position;
        if (x)
        { set.x += range * dir; }
        if (y)
        { set.y += range * dir; }
        if (z)
        { set.z += range * dir; }


        tra.position = set;

    }

    // Update is called once per frame
    void Update()
    {

        tra.position = Vector3.MoveTowards(tra.position, basePos, speed * Time.deltaTime);


        // `MoveTowards` returns the target itself once the target is within one step, so this
        // check does end the effect.
        if (tra.position == basePos)
        {
            Destroy(this);
        }
    }
}
