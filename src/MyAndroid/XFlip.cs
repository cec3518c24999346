/*
 * On Android only, at Start, mirrors the assigned Text horizontally by negating its x scale. When
 * no Text is set, it mirrors its own object instead. This happens once and changes nothing on
 * other platforms or in later frames.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyAndroid
{
    /// <summary>
    /// ショートパス用
    /// 小文字大文字を区別したものを作りたい場合に利用　※小文字は使えないゲームで利用
    /// </summary>
    public class XFlip : MonoBehaviour
    {

        public Text text;


        // Use this for initialization
        void Start()
        {
            if (Application.platform != RuntimePlatform.Android) { return; }

            if (text != null)
            {
                Vector3 v = text.gameObject.transform.localScale;
                v.x *= -1;
                text.transform.localScale = v;
            }
            else
            {
                Vector3 v = transform.localScale;
                v.x *= -1;
                this.transform.localScale = v;
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
