/*
 * Offsets the local y by clamp(`speed` × dir × t, ±`range`) × scale.x, with t reset every
 * `loopTime`. A `direction` of 0 flips the sign each loop, so the object alternates up and down.
 * Otherwise it snaps back to base and repeats.
 */
using UnityEngine;

public class GOEffectUpDown : MonoBehaviour
{
    public float range = 0.5f;//移動幅
    public float speed = 1;//速度
    public float loopTime = 0.35f;
    [Tooltip("上下移動方向：1上 -1下 0振動")]//和訳を入れておかないと忘れて訳の分からないことになる
    public int direction = 1;//進行方向

    Transform trans;
    Vector3 basePos;
    int dir = 1;
    private float time;


    // Use this for initialization
    void Start()
    {
        dir = direction;
        if (direction == 0) { dir = 1; }
        trans = transform;
        basePos = trans.localPosition;

    }

    // Update is called once per frame
    void Update()
    {
        // For example, a `speed` of 1, a `loopTime` of 0.35 and a `range` of 0.5 peak at 0.35
        // before t resets, so the clamp does not bind.
        float yy = Mathf.Clamp(speed * dir * time, -range, range) * trans.localScale.x;

        trans.localPosition = new Vector3(basePos.x, basePos.y + yy, basePos.z);

        time += Time.deltaTime;
        if (time >= loopTime)
        {
            time = 0;
            if (direction == 0)
			{
                dir *= -1;
			}
			else
			{
                trans.localPosition = basePos;
			}
        }
    }
}
