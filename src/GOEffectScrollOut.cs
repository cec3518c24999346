/*
 * Slides the object along its local x axis at `speed` units per second, to the right or, when
 * `right` is false, to the left. It adds up the distance covered and destroys the GameObject once
 * that distance reaches `scrollWidth`.
 */
using UnityEngine;

public class GOEffectScrollOut : MonoBehaviour {

    public bool right = true;//→方向　falue　は←
    public float speed = 1f;
    public float scrollWidth = 6.4f;//380*2幅　幅/100
    float scrollcount;

    Transform tra;

    // Use this for initialization
    void Start () {
        tra = transform;
        
    }

    public void init(int scrollwidth)
    {
        init(speed, right, scrollwidth);
    }

    public void init(float speed,bool right, int scrollwidth)
    {
        this.speed = speed;
        this.right = right;
        // The width is given in pixels and divided by 100. For example, 640 becomes 6.4 units.
        scrollWidth = scrollwidth / 100f;
    }

    // Update is called once per frame
    void Update () {
        int dir = 1;
        if (!right)
        {
            dir = -1;
        }

        //今回のスクロールの量
        float scrollx = speed * Time.deltaTime;
        scrollcount += scrollx;
        //幅を超えたら終了
        if (scrollcount >= scrollWidth)
        {
            // `Destroy` takes effect after the frame, so this frame's move still happens.
            Destroy(gameObject);
        }


        tra.Translate(scrollx * dir, 0, 0);
    }
}
