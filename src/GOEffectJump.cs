using UnityEngine;

/// <summary>
/// ジャンプエフェクト
/// </summary>
public class GOEffectJump : MonoBehaviour {
    public float jumpHeight = 1f;
    public float jumpSpeed = 50;
    public float gravity = 1;
    Transform trans;
    Vector3 basePos;
    float power;
    int boundNum;
    bool endflag;
    bool started;

    // Use this for initialization
    void Start()
    {
        trans = transform;
        basePos = transform.position;
        power = jumpSpeed * 10;

        // Stays disabled until start() is called, unless it was called before Start.
        this.enabled = started;
    }

    // Update is called once per frame
    void Update()
    {

        //最後の着地が終了したら終わる
        if (endflag)
        {
            endflag = false;
            start();
        }

        //今回の設定速度
        power = power - gravity * Time.deltaTime;

        //位置を計算する
         float y = trans.position.y + power;

        //ジャンプ中
        if (y >= basePos.y+ jumpHeight)
        {
            power = 0;
            y = basePos.y+ jumpHeight;
        }
        //跳ね返り時
        else if (y <= basePos.y)
        {
            // Each landing reverses and halves the speed; after 4 landings the effect disables
            // itself.
            power = power * -1;
            power = power / 2;
            y = basePos.y;
            boundNum++;
            if (boundNum >= 4)
            {
                endflag = true;
                this.enabled = false;
            }

        }

        //位置設定
        trans.position = new Vector3(basePos.x, y, basePos.z);
    }

    public void start()
    {
        power = jumpSpeed * 10;
        this.enabled = true;
        started = true;

        boundNum = 0;
    }
}
