/*
 * Keeps the player's panel in step with the player's data once Init has given it a CharaData;
 * until then Update does nothing. Each frame UpPara compares HP, SP and their maxima with last
 * frame's values, rebuilding a gauge when its maximum changes and otherwise animating only a
 * changed value. A timed face counts down in Update and then returns to NORMAL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NewDungeon.UI
{
    /// <summary>
    /// The player's panel: HP and SP (number and gauge) kept up with the player's data, and the
    /// face.
    /// </summary>
    public class PlayerPara : MonoBehaviour
    {
        public enum Face
        {
            NORMAL,
            HAPPY,
            OUCH,
        }
        public HPNumAndGauge hp;
        public HPNumAndGauge sp;
        [Tooltip("アクションゲージ 満タンで1回行動できる")]
        public Gauge ab;
        public Image face;
        /// <summary>
        /// Indexed by Face, so it needs a sprite for each value: NORMAL 0, HAPPY 1, OUCH 2.
        /// </summary>
        public Sprite[] faces;
        public Face nowFace;
        float faceReturn;
        CharaData cd;
        int hpOld, hpMaxOld, spOld, spMaxOld;
        int abCount;

        public void Init(CharaData player)
        {
            cd = player;
            UpPara(true);
            SetFace(Face.NORMAL);
        }

        void Update()
        {
            if (cd == null)
            {
                return;
            }
            UpPara(false);
            if (faceReturn > 0f)
            {
                faceReturn -= Time.deltaTime;
                if (faceReturn <= 0f)
                {
                    SetFace(Face.NORMAL);
                }
            }
        }

        void UpPara(bool init)
        {
            ShiroMapChara mc = cd.shiroMapChara.mc;
            if (init)
            {
                ab.setInit(100, mc.ac);
            }
            ab.setNum(mc.ac);
            // Reloaded from acNum every frame.
            abCount = mc.acNum;
            // A new maximum rebuilds the gauge instead of animating; e.g. hpMax 50 to 60 calls
            // init(60, hp).
            if (init || mc.hpMax != hpMaxOld)
            {
                hp.init(mc.hpMax, mc.hp);
            }
            else if (mc.hp != hpOld)
            {
                hp.gauge.setNum(mc.hp);
                hp.up(mc.hp);
            }
            if (init || mc.spMax != spMaxOld)
            {
                sp.init(mc.spMax, mc.sp);
            }
            else if (mc.sp != spOld)
            {
                sp.gauge.setNum(mc.sp);
                sp.up(mc.sp);
            }
            // Stored after the checks so the next frame compares against this one.
            hpOld = mc.hp;
            hpMaxOld = mc.hpMax;
            spOld = mc.sp;
            spMaxOld = mc.spMax;
        }

        public void SetFace(Face f)
        {
            nowFace = f;
            face.sprite = faces[(int)f];
            // A plain SetFace cancels any pending return to NORMAL.
            faceReturn = 0f;
        }
        public void SetFaceThenReturn(Face f, float time)
        {
            SetFace(f);
            faceReturn = time;
        }

        /// <summary>
        /// Whether the shown gauge holds num actions; using them empties it at once.
        /// </summary>
        public bool IsUseAB(int num)
        {
            return abCount >= num;
        }
        public void UseAB(int num)
        {
            abCount -= num;
            // Sets the gauge to ac at once, without animating.
            ab.SetNumInstant(cd.shiroMapChara.mc.ac);
        }
    }
}
