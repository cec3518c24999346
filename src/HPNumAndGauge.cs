using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージ＋数値
/// </summary>
public class HPNumAndGauge : MonoBehaviour
{
    public MyUIImageNum num;
    public Gauge gauge;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void init(int max, int now)
    {
        // The gauge and the number both begin at now; up() updates only the number, not the gauge.
        gauge.setInit(max, now);
        num.init();
        num.setNum(now);
    }

    public void up(int x)
    {
        num.setNum(x);
    }
}
