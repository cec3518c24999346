/*
 * Turns the object to face the camera around the vertical axis only, so a sprite standing on the
 * XZ plane stays upright. Start fills in a missing renderer and camera. Update returns early while
 * the renderer is not visible and turns only once every `skip` counted frames. `skip` is static
 * and shared by every instance.
 */
using UnityEngine;

/// <summary>
/// スプライト用　
/// オブジェクトはXZ平面に置く　Yは上
/// </summary>
public class Billboard : MonoBehaviour
{
    [Tooltip("カメラもレンダーも未セットでOK　直接指定したい場合に利用")]
    //和訳を入れておかないと忘れて訳の分からないことになる
    public Camera camera;
    Transform tra;
    public Renderer rend;
    /// <summary>
    /// Starting far above `skip` makes the first visible frame turn at once. The same happens right
    /// after `setSkip` lowers the value.
    /// </summary>
    int skip_c = 1000;//スキップフレームカウントを掛けるときはこの値をすごくでかくして変更時に即座に適応

    // Use this for initialization
    void Start()
    {

        tra = transform;
        if (rend == null)
        {
            rend = gameObject.GetComponent<Renderer>();
        }
        if (camera == null)
        {
            camera = Camera.main;
        }
    }

    // Update is called once per frame
    void Update()
    {
        billboard();

    }


    public static int skip = 10;
    void billboard()
    {
        //カメラから見えなかったらやめる ※最初3Dでエラーしていたからやめたほうが良いかもしれない
        if (rend != null && !rend.isVisible) { return; }

        if (tra.gameObject)
        {
            // The count grows only on frames that get past the visibility check. With `skip` at
            // 10, the count resets to 0 on a turn, frames 1 to 9 return, and the tenth frame turns
            // again.
            skip_c++;
        }
        if (skip_c < skip)
        {
            return;
        }
        skip_c = 0;

     if (camera == null){return;}

        //同じ高さに
        Vector3 v = camera.transform.position; v.y = tra.position.y;
        tra.LookAt(v);


    }
    public static void setSkip(int x) { skip = x; }
}
