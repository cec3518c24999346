using UnityEngine;
using NewDungeon.Battle.Ef;

namespace NewDungeon.BattleBar
{
    /// <summary>
    /// The timing bar of a fight. The cursor runs from 0 to 100 in time seconds; OK (select) stops
    /// it, and the stop point is the bar point of the damage rules (past 100 it is a miss, 0). After
    /// the effect the hits land, the map is unfrozen and the bar goes. The static helpers are the
    /// same fight without the bar.
    /// </summary>
    public class Ctr : MonoBehaviour
    {
        public enum Mode
        {
            NONE,
            ATTACK,
            GUARD,
            MAGIC,
        }

        [Tooltip("カーソルが端まで進む秒数")]
        public float time = 1f;
        public float width = 400f;
        public RectTransform cursor;
        public ScoreEf score;
        [Tooltip("戦う者ごとに複製する元 最初は非表示")]
        public CharaState.Fighter fighterBase;
        /// <summary>
        /// The stop point, -1 while the cursor runs.
        /// </summary>
        public int point = -1;
        public Mode mode;

        static Ctr now;
        CharaData[] targets;
        CharaData attacker;
        float c;
        float wait;

        public void Init(Mode mode, Chara player, CharaData[] targets, CharaData attacker)
        {
            now = this;
            this.mode = mode;
            this.targets = targets;
            this.attacker = attacker;
            fighterBase.Copy(attacker);
            foreach (CharaData t in targets)
            {
                fighterBase.Copy(t);
            }
            // バー中はOKボタンがOK表示
            CharaCtr.ChangeOKButtonIcon(UI.SkillPlate.SkillType.Attack, true);
        }

        void Update()
        {
            if (point < 0)
            {
                c += Time.deltaTime;
                // 端を過ぎたらミス
                if (Point() > 100)
                {
                    Stop(0);
                    return;
                }
                cursor.localPosition = new Vector3(width * Point() / 100f, 0f, 0f);
                return;
            }
            wait -= Time.deltaTime;
            if (wait > 0f)
            {
                return;
            }
            Finish();
        }

        int Point()
        {
            return (int)Mathf.Round(c / time * 100f);
        }

        /// <summary>
        /// Skill 1 is the sword and 10 on are spells; the glove's skill has no bar.
        /// </summary>
        public static Mode GetModeBySkillID(int skillID)
        {
            if (skillID == 1)
            {
                return Mode.ATTACK;
            }
            if (skillID >= 10)
            {
                return Mode.MAGIC;
            }
            return Mode.NONE;
        }

        /// <summary>
        /// OK (select, or the OK button, which shows OK while the bar runs) stops the running bar.
        /// A tap in the frame the bar starts (the same select that opened it) is not taken.
        /// </summary>
        public static void Tap(IconCircle.IconType t)
        {
            if (now == null || now.point >= 0 || now.c == 0f)
            {
                return;
            }
            if (t == IconCircle.IconType.OK)
            {
                now.Stop(now.Point());
            }
        }

        void Stop(int p)
        {
            point = p;
            ScoreEf.ScoreGroup g = ScoreEf.GetScoreGroup(p);
            score.Set(g);
            if (mode == Mode.ATTACK)
            {
                VelneroNewDungeon.AddMasterPoint(tempQVGA3_Canvas.gdStatic.dangeonF, p);
            }
            wait = AttackEf(attacker, targets, g, mode == Mode.ATTACK && g == ScoreEf.ScoreGroup.PERFECT);
        }

        void Finish()
        {
            Map.AllStop(false);
            Map.MenuBan(false);
            CharaCtr.SkillChangeOff(false);
            Map.ChangeActiveSkill();
            float power = 0f;
            if (mode == Mode.ATTACK)
            {
                power = VelneroNewDungeon.GetBattlePowerBySkillMaster(VelneroNewDungeon.ATTACK_EF_LEVEL_MAX, VelneroNewDungeon.sd.attack_skill_master_point);
            }
            foreach (CharaData t in targets)
            {
                Hit(attacker, t, true, point, power);
            }
            // 満タンのゲージで打たれた敵の反撃
            foreach (CharaData t in targets)
            {
                if (t.chara != null && !t.IsDead() && t.shiroMapChara.mc.e_counter)
                {
                    t.shiroMapChara.mc.e_counter = false;
                    Map.CounterEf();
                    AttackAndDamage(t, new CharaData[] { attacker }, true);
                }
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// One hit by the damage rules; the sword's mastery adds power times the damage. An enemy
        /// out of sight has no Chara and takes it on its data.
        /// </summary>
        static void Hit(CharaData attacker, CharaData t, bool bar, int point, float power)
        {
            VelneroNewDungeon.DamageData dd = VelneroNewDungeon.CalcBattleDamage(attacker.shiroMapChara.mc, t.shiroMapChara.mc, !bar, point,
                GameObject.Find("MainCtr").GetComponent<VelneroNewDungeon>().boss);
            if (dd.mode != Chara.EfPointMode.RECOVER)
            {
                dd.damage += (int)(dd.damage * power);
            }
            if (t.chara != null)
            {
                t.chara.Damage(dd);
            }
            else
            {
                if (dd.mode == Chara.EfPointMode.RECOVER)
                {
                    t.Recover((int)dd.damage);
                }
                else
                {
                    t.Damage((int)dd.damage);
                }
                Chara.DeadOfEnemy(t);
            }
            Map.SetScore(tempQVGA3_Canvas.gdStatic.score);
        }

        /// <summary>
        /// A fight without the bar: the effect, then the hits at once. A fallen fighter does not
        /// strike back, nor does the player without a sword (as Chara.Attack).
        /// </summary>
        public static void AttackAndDamage(CharaData attacker, CharaData[] targets, bool counter)
        {
            ShiroMapChara mc = attacker.shiroMapChara.mc;
            if (attacker.IsDead() || (mc.type == ShiroMapChara.T_PLAYER && mc.equipSword == null))
            {
                return;
            }
            if (counter)
            {
                Map.AddMesWindow(mc.name + Localize.GetLocalize("の反撃！"));
            }
            AttackEf(attacker, targets, ScoreEf.ScoreGroup.NORMAL, false);
            EnableDamageByNoBar(attacker, targets);
        }

        /// <summary>
        /// The attack's look: the lunge, the sword on each target (its level from the score and the
        /// sword's mastery) or the spell, and the special effect of the mastery level. Returns how
        /// long it plays.
        /// </summary>
        public static float AttackEf(CharaData attacker, CharaData[] targets, ScoreEf.ScoreGroup g, bool special)
        {
            ShiroMapChara mc = attacker.shiroMapChara.mc;
            int master = VelneroNewDungeon.sd.attack_skill_master_point;
            float t = 0f;
            attacker.chara.AttackMotion(targets);
            if (mc.skillID >= 10)
            {
                t = Ef("Magic", targets);
            }
            else if (mc.type == ShiroMapChara.T_PLAYER)
            {
                int level = VelneroNewDungeon.GetBattleRankBySkillMaster(VelneroNewDungeon.ATTACK_EF_LEVEL_MAX, (int)g, master);
                VelneroNewDungeon.Element element = VelneroNewDungeon.IDtoElement(VelneroNewDungeon.l.getItem(mc.equipSword, 24));
                foreach (CharaData d in targets)
                {
                    if (d.chara == null)
                    {
                        continue;
                    }
                    Sword s = MyWork.loadInstantiateLocalStatic(Map.PATH_BATTLE + "Sword", d.chara.transform, Vector3.zero).GetComponent<Sword>();
                    s.Init(g, mc.equipSword.id, level, element);
                    t = s.time;
                }
            }
            if (special)
            {
                t += Map.SpecialEf(VelneroNewDungeon.GetEfLevelBySkillMaster(VelneroNewDungeon.ATTACK_EF_LEVEL_MAX, master));
            }
            return t;
        }

        public static void EnableDamageByNoBar(CharaData attacker, CharaData[] targets)
        {
            foreach (CharaData t in targets)
            {
                Hit(attacker, t, false, Map.BATTLENOBAR_POINT, 0f);
            }
        }

        /// <summary>
        /// The spell's effect on each target.
        /// </summary>
        public static void Magic(CharaData caster, CharaData[] targets)
        {
            Ef("Magic", targets);
        }

        static float Ef(string name, CharaData[] targets)
        {
            float t = 0f;
            foreach (CharaData d in targets)
            {
                if (d.chara != null)
                {
                    t = MyWork.loadInstantiateLocalStatic(Map.PATH_BATTLE + name, d.chara.transform, Vector3.zero).GetComponent<TimeDestroy>().time;
                }
            }
            return t;
        }
    }
}
