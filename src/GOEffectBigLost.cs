using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 徐々に大きくする、ＵＩ用
/// </summary>
public class GOEffectBigLost : MonoBehaviour
{
    public Image image;
    Transform trans;
    Vector3 baseScale;

    [Tooltip("通常のサイズからの倍率")]//和訳を入れておかないと忘れて訳の分からないことになる
    public float size = 1.3f;
    public int frame = 10;

    // Use this for initialization
    void Start()
    {
        trans = transform;
        baseScale = trans.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        //アルファ
        float a = image.color.a - (1f / frame);
        if (a < 0)
        {
            a = 0;
        }
        image.color = new Color(image.color.r, image.color.g, image.color.b,
           a);


        //大きさ
        //今回の大きさ  baseScale.x + (基本サイズの倍率　-　ベースサイズ) / 分割  ※ｘｙｚは同じ
        float scale = trans.localScale.x + (baseScale.x*size - baseScale.x) / frame;
        //前回の大きさ + 基本サイズの倍率　* ベースサイズが目標地点
        if (scale >= size*baseScale.x)
        {
            Destroy(gameObject);
            return;
        }
        trans.localScale = new Vector3(scale, scale, scale);
    }
}
