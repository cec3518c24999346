/*
 * Vibrates the world position around the point saved at Start for `time` seconds, moving toward
 * base ± `range` × scale and flipping within a tenth of `range`. The time is split into fifths. At
 * each fifth, `change` picks one axis at random when both directions are enabled. At the end, the
 * position is reset, the counters are zeroed and this component disables itself, so enabling it
 * again replays the effect.
 */
using UnityEngine;

/// <summary>
/// タイム時間の間振動させる
/// Updateで確認
/// </summary>
public class GOEffectVibration : MonoBehaviour
{
	private   MyWork w;
    [Tooltip("揺れ時間")]//和訳を入れておかないと忘れて訳の分からないことになる
    public float time = 0.5f;
    // 一回停止地点　基礎ポジション　カウンター回数
    Transform trans;
    Vector3 basePos;
    float timeC;
    int timeC2;

	public bool directionVertical;
    [Tooltip("揺れ方向水平（両方チェックで両方にランダムに揺れる）")]//和訳を入れておかないと忘れて訳の分からないことになる
    public bool directionHorizontal = true;

    bool onX;
    bool onY;
    public float speed = 1;//振動速度
    public float range = 0.01f;//振動幅
    int dirX = 1;
    int dirY = 1;


    // Use this for initialization
    void Start()
    {
		// The added component supplies the random draw used in `change`.
		w = gameObject.AddComponent<MyWork> ();

        trans = transform;
        basePos = transform.position;

        onX = directionHorizontal;
        onY = directionVertical;
    }

    // Update is called once per frame
    void Update()
    {
        if (onX)
        {

            Vector3 v = new Vector3(basePos.x + range * trans.localScale.x * dirX, trans.position.y, trans.position.z);

            trans.position = Vector3.MoveTowards(trans.position, v, speed * Time.deltaTime * trans.localScale.x);

            // For example, a `range` of 0.01 at scale 1 flips when within 0.001 of the target.
            if (Vector3.Distance(trans.position, v) <= range / 10 * trans.localScale.x)
            {
                dirX *= -1;
            }
        }
        if (onY)
        {

            Vector3 v = new Vector3(trans.position.x, basePos.y + range * trans.localScale.y * dirY, trans.position.z);

            trans.position = Vector3.MoveTowards(trans.position, v, speed * Time.deltaTime * trans.localScale.y);

            if (Vector3.Distance(trans.position, v) <= range / 10 * trans.localScale.y)
            {
                dirY *= -1;
            }
        }

        //時間変化
        timeC += Time.deltaTime;

        //◇時間を5分割して方向変更　上の動作で一往復する
        if (timeC >= (time / 5) * (timeC2 + 1))
        {
            // For example, a `time` of 0.5 calls `change` at 0.1, 0.2, 0.3 and so on, each fifth
            // checked once.
            timeC2++;
            change();
        }
        //終了
        if (timeC >= time)
        {
            timeC = 0;
            timeC2 = 0;
            trans.position = basePos;
            // Disabling with the counters at zero lets a later enable start from the beginning.
            gameObject.GetComponent<GOEffectVibration>().enabled = false;

        }
    }

    void change()
    {
        //最後は座標をもともとの場所にしないと移動してしまう
        if (directionHorizontal && directionVertical)
        {//縦横ランダム処理

            onX = false;
            onY = false;
			// A draw of 0 turns on horizontal; any other value turns on vertical.
			int xx = w.random(2);
            if (xx == 0)
            {
                onX = true;
            }
            else
            {
                onY = true;
            }
            // Returning to base on each switch keeps the old axis from being left offset.
            trans.position = basePos;
        }

    }

    /// <summary>
    /// UpdateなのでこれはOnに	されていないと無意味なはず
    /// </summary>
    /// <param name="hori"></param>
    /// <param name="vert"></param>
    public void changeDirection(bool hori, bool vert)
    {
        directionHorizontal = hori;
        directionVertical = vert;
        // Also sets the active axes now, without waiting for the next `change`.
        onX = hori;
        onY = vert;
    }
}
