using UnityEngine;

/// <summary>
/// このコンポーネントをつけたオブジェクトはアニメーションを行う
/// </summary>

public class GOEffectTexAnime : MonoBehaviour
{
    public Texture[] tex; //使用するテクスチャ
    Material mat;//マテリアル
    float time;//場所時間
    public float frameTime = 0.15f;//フレームを進めるための時間
    int animeC;//何枚目のテクスチャか　


    // Use this for initialization
    void Start()
    {
        mat = gameObject.GetComponent<Renderer>().material;
        // Shows tex[0] at once; each frameTime seconds the next texture is shown, wrapping to 0,
        // and tex needs at least one entry.
        mat.mainTexture = tex[0];
        animeC++;
        if (animeC >= tex.GetLength(0))
        {
            animeC = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        //１枚目のテクスチャの経過時間が過ぎていたら
        if (time >= frameTime)
        {
            // The leftover time is dropped, so frames slip slightly at low frame rates.
            time = 0;
            mat.mainTexture = tex[animeC];//テクスチャ更新

            animeC++;
            if (animeC >= tex.GetLength(0))
            {
                animeC = 0;
            }
        }
    }

}
