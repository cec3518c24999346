/*
 * Drives one dungeon character on the tile map: it steps the character from tile to tile or moves
 * it freely, keeps the Map grid and its CharaData position in line with its transform, starts
 * attacks and battles, and applies damage, recovery, death and visual effects. Unity calls Start
 * once and then Update every frame; Update runs auto-removal, the tile step, any per-frame
 * callbacks chained in loop, and finally the character's task. Tile coordinates map to the
 * transform as x = localPosition.x and y = -localPosition.z, so moving down the map means moving
 * toward negative z. A static stop flag, shared by every instance, blocks new tile steps. The
 * static death helpers work from CharaData alone, so they also handle enemies whose scene object
 * is null.
 */
using UnityEngine;

namespace NewDungeon
{
    public class Chara : MonoBehaviour
    {
        /// <summary>
        /// Taken from the same GameObject in Init; Move and AutoRemove use it, so both need Init to
        /// have run first.
        /// </summary>
        private CharacterController chara;
        private DotAnime dotAnime;
        /// <summary>
        /// Game-side data for this character. UpMapPos, SetBigSize, AutoRemove and Start guard
        /// against null, but Update and most other methods read it without a check.
        /// </summary>
        public CharaData cd;
        public SpriteRenderer sRend;
        /// <summary>
        /// Parent of the visuals; AttackMotionLoop offsets it and returns it to zero, leaving the
        /// root transform and its tile position untouched.
        /// </summary>
        public Transform charaSet;
        private Transform tra;
        [HideInInspector]
        public float charaHeight;
        /// <summary>
        /// Shared by every Chara. While true, MoveMasu starts no new step, but a step already under
        /// way still finishes, because MoveMasuLoop does not read it.
        /// </summary>
        private static bool stop;
        private delegate void Loop();
        /// <summary>
        /// Multicast list of per-frame callbacks that Update runs; AddLoop and RemoveLoop edit it,
        /// and it is null whenever the list is empty.
        /// </summary>
        private Chara.Loop loop;
        /// <summary>
        /// Makes Init run only once, even though both Init(cd) and Start call it.
        /// </summary>
        private bool init_ok;
        /// <summary>
        /// Units per second for free movement in Move; tile steps use move_speed instead.
        /// </summary>
        private float moveSpeed = 10f;
        private float move_speed = 7f;
        /// <summary>
        /// Tile-step speeds in MoveSpeed order: NORMAL 7, MAXLOW 4, LOW 5.5, HIGH 8, MAXHIGH 9. An
        /// id outside 0 to 4 throws IndexOutOfRangeException.
        /// </summary>
        private static float[] moveSpeeds = new float[]
	    {
		    7f,
		    4f,
		    5.5f,
		    8f,
		    9f
	    };
        private Vector3 moveDir;
        /// <summary>
        /// Target of the current tile step in local space, with z = -tile y.
        /// </summary>
        private Vector3 movemasu_next;
        private bool movemasu_on;
        /// <summary>
        /// Added to move_speed while dashing, so a NORMAL dash runs at 7 + 7 = 14 units per second.
        /// </summary>
        private float movemasu_dash_speed = 7f;
        private bool movemasu_dash_on;
        /// <summary>
        /// Only one balloon exists at a time; Balloon destroys the old one before it makes the
        /// next.
        /// </summary>
        private GameObject balloonOb;
        /// <summary>
        /// Seconds gathered since the last AutoRemove check, so the check runs about twice a
        /// second.
        /// </summary>
        private float autoremove_skip;
        /// <summary>
        /// Balloon turns each name into a prefab path by adding a Balloon_ prefix under
        /// Map.PATH_EF.
        /// </summary>
        public enum BalloonType
        {
            NONE,
            Steps,
            Question,
            Note,
            Exclamation,
            Search
        };
        /// <summary>
        /// Declared in the same order as the moveSpeeds entries.
        /// </summary>
        public enum MoveSpeed
        {
            NORMAL,
            MAXLOW,
            LOW,
            HIGH,
            MAXHIGH
        };
        private NewDungeon.Battle.EnemyGauge hpGauge;
        /// <summary>
        /// Declared in the same order as efPointColor, so each mode picks the color at its own
        /// index; a new mode needs a new color as well.
        /// </summary>
        public enum EfPointMode
        {
            DAMAGE,
            CRITICAL,
            RESIST,
            RECOVER,
            RECOVERSP
        };
        /// <summary>
        /// DAMAGE white, CRITICAL red, RESIST gray, RECOVER green, and RECOVERSP a color built by
        /// MyWork.newColorStatic.
        /// </summary>
        private Color[] efPointColor = new Color[]
	    {
		    Color.white,
		    Color.red,
		    Color.gray,
		    Color.green,
		    MyWork.newColorStatic(60, 160, 255, 255)
	    };
        /// <summary>
        /// Peak offset of the attack lunge, measured from charaSet's resting position at zero.
        /// </summary>
        private Vector3 atttackMotion_targetPos;
        private float attackMotion_c;
        /// <summary>
        /// Counts down from 2 seconds after the player falls, until the scene ends.
        /// </summary>
        private float playerdead_c;
        private float blink_c;
        /// <summary>
        /// Sets the shared stop flag for every Chara at once.
        /// </summary>
        public static void AllStop(bool stop)
        {
            Chara.stop = stop;
        }
        /// <summary>
        /// Delegate.Combine keeps duplicates, so adding the same method twice makes it run twice a
        /// frame until it has been removed twice.
        /// </summary>
        private void AddLoop(Chara.Loop l)
        {
            this.loop = (Chara.Loop)System.Delegate.Combine(this.loop, l);
        }
        /// <summary>
        /// Delegate.Remove drops the last matching entry. A fresh delegate for the same method and
        /// instance matches, because delegate equality compares the target and the method.
        /// </summary>
        private void RemoveLoop(Chara.Loop l)
        {
            this.loop = (Chara.Loop)System.Delegate.Remove(this.loop, l);
        }
        /// <summary>
        /// Sets the data and makes it visible before Init, so Init's first map write sees this
        /// CharaData. If Start has already run Init, init_ok skips it and no map write happens
        /// here.
        /// </summary>
        public void Init(CharaData cd)
        {
            this.cd = cd;
            cd.SetVisible(CharaData.VisibleState.Visible);
            this.Init();
        }
        /// <summary>
        /// UpMapPos inside it does nothing while cd is null.
        /// </summary>
        private void Init()
        {
            if (this.init_ok)
            {
                return;
            }
            this.init_ok = true;
            this.chara = base.GetComponent<CharacterController>();
            this.dotAnime = base.GetComponent<DotAnime>();
            this.tra = base.transform;

            // 初期座標の更新
            UpMapPos();
        }
        /// <summary>
        /// Called from Start after Init. charaHeight is first set from the unscaled sprite, then
        /// reset from the moved sprite when bosssize is above 1; a size of 1 or less leaves the
        /// sprite as it is.
        /// </summary>
        private void SetBigSize()
        {
            this.charaHeight = this.sRend.transform.localPosition.y * 2f;
            if (this.cd == null)
            {
                return;
            }
            if (this.cd.shiroMapChara.mc.bosssize <= 1f)
            {
                return;
            }
            Vector3 localPosition = this.sRend.transform.localPosition;
            Vector3 localScale = this.sRend.transform.localScale;
            // Keep the sprite's feet where they are when it grows. The pivot offset is
            // localPosition.y / scale.y, and y rises by that offset times the scale gain. Example:
            // y=0.5, scale=1, bosssize=2 gives pivot=0.5, and y becomes 0.5+0.5*(2-1)=1.0.
            float pivot = localPosition.y / localScale.y;
            localPosition.y += pivot * (this.cd.shiroMapChara.mc.bosssize * localScale.y - localScale.y);
            localScale *= this.cd.shiroMapChara.mc.bosssize;
            this.sRend.transform.localPosition = localPosition;
            this.sRend.transform.localScale = localScale;
            this.charaHeight = localPosition.y * 2f;
        }
        /// <summary>
        /// SetBigSize must run before SetHPABGauge, because the gauge is placed at a height built
        /// from charaHeight.
        /// </summary>
        private void Start()
        {
            this.Init();
            this.SetBigSize();
            if (this.cd != null && this.cd.group == CharaData.Group.ENEMY)
            {
                this.SetHPABGauge();
            }
            if (this.cd != null && this.cd.shiroMapChara.mc.type == ShiroMapChara.T_ENEMY)
            {
                // An enemy's tile-step speed comes from e_speed, used as a moveSpeeds index.
                this.SetMoveSpeed(this.cd.shiroMapChara.mc.e_speed);
            }
        }
        /// <summary>
        /// AutoRemove can only schedule destruction, so the rest of this method still runs that
        /// frame. The step moves before the callbacks run, and task runs last; cd must be set,
        /// since task is reached without a null check.
        /// </summary>
        private void Update()
        {
            this.AutoRemove();
            this.MoveMasuLoop();
            if (this.loop != null)
            {
                this.loop();
            }
            this.cd.shiroMapChara.task();
        }
        /// <summary>
        /// Free movement. Input of (0, 0) returns early, so the character keeps facing the same way
        /// when idle. SimpleMove takes a velocity in units per second and applies gravity itself,
        /// so y stays 0; input (0.5, -1) gives moveDir (5, 0, -10).
        /// </summary>
        public void Move(float x, float z)
        {
            if (x == 0f && z == 0f)
            {
                return;
            }
            this.moveDir.x = x * this.moveSpeed;
            this.moveDir.z = z * this.moveSpeed;
            this.moveDir.y = 0f;
            this.chara.SimpleMove(this.moveDir);
            this.SetDir(x, z);
        }
        public static float GetMoveSpeed(int speedID)
        {
            return Chara.moveSpeeds[speedID];
        }
        public void SetMoveSpeed(int speedID)
        {
            this.move_speed = Chara.moveSpeeds[speedID];
        }
        public bool IsMoveMasu()
        {
            return this.movemasu_on;
        }
        public void MoveMasu(MyWork.Direction dir)
        {
            this.MoveMasu(dir, false);
        }
        /// <summary>
        /// Tries one tile step. The dash flag is stored before the busy check, so a call made
        /// mid-step can switch dash on or off for the step already under way. The facing turns even
        /// when the step is then refused.
        /// </summary>
        public void MoveMasu(MyWork.Direction dir, bool dash)
        {
            if (Chara.stop)
            {
                return;
            }
            this.movemasu_dash_on = dash;
            if (this.movemasu_on)
            {
                return;
            }
            this.SetDir(dir);
            // The target tile comes from the current transform and dir through TilePos; the (int)
            // cast truncates toward zero.
            MyWork.TilePos tilePos = new MyWork.TilePos((int)this.tra.localPosition.x, -(int)this.tra.localPosition.z, dir);
            if (!Map.IsMapAlive(tilePos.x, tilePos.y))
            {
                return;
            }

            // Only a player acts on an occupied tile: with skillID 2 it steals from that
            // character, otherwise it attacks it, and in either case no step is taken.
            if (this.cd != null && this.cd.group == CharaData.Group.PLAYER && Map.IsMapChara(tilePos.x, tilePos.y))
            {
                if (this.cd.shiroMapChara.mc.skillID == 2)
                {
                    VelneroNewDungeon.Steal(this.cd.shiroMapChara, Map.GetCharaData(tilePos.x, tilePos.y).chara);
                }
                else
                {
                    this.Attack(Map.GetCharaData(tilePos.x, tilePos.y));
                }
                return;
            }

            if (!Map.IsWalkable(tilePos.x, tilePos.y))
            {
                return;
            }
            // From here the step is committed, and movemasu_on blocks any new step until
            // MoveMasuLoop arrives.
            this.movemasu_on = true;
            this.movemasu_next = new Vector3(tilePos.x, 0f, -(float)tilePos.y);
            this.SetDir(dir);

            // The grid moves this character to the target tile now, before it arrives, while cd.x
            // and cd.y stay on the old tile until UpMapPos runs at the end of the step.
            Map.UpMapChara(cd, this.cd.x, this.cd.y, tilePos.x, tilePos.y);
        }
        /// <summary>
        /// Moves toward movemasu_next by speed * deltaTime. At 14 units per second and 60 frames a
        /// second that is about 0.23 units a frame, so one tile takes five frames. Within 0.01 it
        /// snaps exactly onto the tile, so later (int) casts give that tile.
        /// </summary>
        private void MoveMasuLoop()
        {
            if (!this.movemasu_on)
            {
                return;
            }
            float speed = this.move_speed;
            if (this.movemasu_dash_on)
            {
                speed += this.movemasu_dash_speed;
            }
            this.tra.localPosition = Vector3.MoveTowards(this.tra.localPosition, this.movemasu_next, speed * Time.deltaTime);
            if (Vector3.Distance(this.tra.localPosition, this.movemasu_next) < 0.01f)
            {
                this.tra.localPosition = this.movemasu_next;
                this.movemasu_on = false;
                // Writes the new tile into cd; the grid entry was already moved when the step
                // began.
                this.UpMapPos();
                // プレイヤーだけ判定
                if (this.cd.group == CharaData.Group.PLAYER)
                {
                    // Only the player marks the tile it arrived on in the navi map and checks what
                    // lies there.
                    NewDungeon.Navi.NaviMap.DrawStatic(NewDungeon.Navi.NaviMap.TipType.WalkOK, this.cd.x, this.cd.y);

                    this.MoveEndEventCheck();
                }
            }
        }
        /// <summary>
        /// Runs after the player lands on a tile. A search point shows the Search balloon, but an
        /// item on the same tile replaces it, since Balloon keeps only one. Steps with stepsLv 0
        /// show the Steps balloon, other steps and orbs show Question, and plain items go to
        /// checkItem.
        /// </summary>
        private void MoveEndEventCheck()
        {
            this.cd.shiroMapChara.moveCompPlayer();

            // サーチポイントの表示
            if (Map.GetSearchPoint(cd.x, cd.y) != null)
            {
                this.Balloon(BalloonType.Search);
            }

            // アイテムの表示
            if (!Map.IsMapItemExist(cd.x, cd.y))
            {
                return;
            }
            ShiroMapItem smi = Map.GetMapItem(cd.x, cd.y);
            if (smi.type == MapItem.T_STEPS || smi.type == MapItem.T_ORB) {
                BalloonType type = BalloonType.Question;
                if (smi.type == MapItem.T_STEPS && smi.stepsLv == 0) {
                    type = Chara.BalloonType.Steps;
                }
                this.Balloon(type);
            }

            if (smi.type == MapItem.T_ITEM) {
                this.cd.shiroMapChara.checkItem(this.cd.x, this.cd.y, this);
            }
        }
        /// <summary>
        /// For example, Question loads Balloon_Question, placed 1.65 above the character as its
        /// child so that it follows the character.
        /// </summary>
        public void Balloon(Chara.BalloonType t)
        {
            if (this.balloonOb != null)
            {
                UnityEngine.Object.Destroy(this.balloonOb);
            }
            this.balloonOb = MyWork.loadInstantiateLocalStatic(Map.PATH_EF + "Balloon_" + t.ToString(), this.tra, new Vector3(0f, 1.65f, 0f));
        }
        /// <summary>
        /// Acts on what lies on the player's tile and returns whether anything was there. When
        /// gdStatic.p.skillID is 2 and the map cell holds 3, it returns only the search point's own
        /// Check result and looks at nothing else.
        /// </summary>
        public bool GroundCheck()
        {
            // サーチポイントならここで発動してみる
            if (tempQVGA3_Canvas.gdStatic.p.skillID == 2 && Map.map[cd.x][cd.y] == 3)
            {
                NewDungeon.MapObject.SearchPoint searchPoint = Map.GetSearchPoint(cd.x, cd.y);
                return searchPoint.Check(this, cd.x, cd.y);
            }

            if (!Map.IsMapItemExist(cd.x, cd.y))
            {
                return false;
            }
            ShiroMapItem smi = Map.GetMapItem(cd.x, cd.y);
            // Types are compared exactly, so a subclass of these object types matches no branch;
            // the method still returns true for any item on the tile, whether a branch matched or
            // not.
            if (smi.mapObject.GetType() == typeof(NewDungeon.MapObject.Steps))
            {
                ((NewDungeon.MapObject.Steps)smi.mapObject).Check();
            }
            else if (smi.mapObject.GetType() == typeof(NewDungeon.MapObject.LockSteps))
            {
                ((NewDungeon.MapObject.LockSteps)smi.mapObject).Check();
            }
            else if (smi.mapObject.GetType() == typeof(NewDungeon.MapObject.Item))
            {
                ((NewDungeon.MapObject.Item)smi.mapObject).Check();
            }
            else if (smi.mapObject.GetType() == typeof(NewDungeon.MapObject.Orb))
            {
                ((NewDungeon.MapObject.Orb)smi.mapObject).Check();
            }
            return true;
        }
        /// <summary>
        /// Non-players only: about twice a second, an enemy that is off the ground and outside the
        /// live map has its grid entry updated to where it is, and is then hidden and destroyed.
        /// </summary>
        private void AutoRemove()
        {
            this.autoremove_skip += Time.deltaTime;
            if (this.autoremove_skip < 0.5f)
            {
                return;
            }
            this.autoremove_skip = 0f;
            if (this.cd == null)
            {
                return;
            }
            if (this.cd.group == CharaData.Group.PLAYER)
            {
                return;
            }
            if (this.chara.isGrounded)
            {
                return;
            }
            if (Map.IsMapAlive(this.cd.x, this.cd.y))
            {
                return;
            }
            this.UpMapPos();
            this.cd.SetVisible(CharaData.VisibleState.None);
            UnityEngine.Object.Destroy(base.gameObject);
        }
        /// <summary>
        /// Brings the grid and cd in line with the transform. For example, localPosition (3, 0,
        /// -5.2) truncates to tile (3, 5). A zero x or y is not written, and an unchanged tile does
        /// nothing.
        /// </summary>
        public void UpMapPos()
        {
            if (this.cd == null)
            {
                return;
            }
            int x = (int)this.tra.localPosition.x;
            int y = (int)(-this.tra.localPosition.z);
            if (x == 0 || y == 0)
            {
                return;
            }
            if (x == this.cd.x && y == this.cd.y)
            {
                return;
            }
            Map.UpMapChara(cd, this.cd.x, this.cd.y, x, y);
            this.cd.UpPos(x, y);
        }
        /// <summary>
        /// Stores the facing in muki as the direction's int value and turns the sprite to match.
        /// </summary>
        private void SetDir(MyWork.Direction d)
        {
            this.cd.shiroMapChara.mc.muki = (int)d;
            this.dotAnime.SetDirByCenterPos(d);
        }
        /// <summary>
        /// Picks a direction from a 2D vector through GetDirection. The second value runs along z,
        /// so callers pass the row offset negated.
        /// </summary>
        private void SetDir(float x, float y)
        {
            MyWork.Direction direction = MyWork.GetDirection(x, y);
            this.cd.shiroMapChara.mc.muki = (int)direction;
            this.dotAnime.SetDirByCenterPos(direction);
        }
        /// <summary>
        /// The gauge sits 0.5 above charaHeight and icons 0.5 higher; with charaHeight 1 those are
        /// 1.5 and 2.0.
        /// </summary>
        public float GetGaugeHeight()
        {
            return this.charaHeight + 0.5f;
        }
        public float GetIconHeight()
        {
            return this.GetGaugeHeight() + 0.5f;
        }
        /// <summary>
        /// Called from Start for enemies only, so hpGauge stays null for everyone else, which
        /// Damage checks. A boss also gets a BossRing as a child of the gauge, scaled to (0.5, 0.5,
        /// 1.25).
        /// </summary>
        private void SetHPABGauge()
        {
            GameObject gaugeOb = MyWork.loadInstantiateLocalStatic(Map.PATH_BATTLE + "EnemyGauge", this.tra, new Vector3(0f, this.GetGaugeHeight(), 0f));
            NewDungeon.Battle.EnemyGauge gauge = gaugeOb.GetComponent<NewDungeon.Battle.EnemyGauge>();
            gauge.Init(this.cd.shiroMapChara.mc.lv, this.cd.shiroMapChara.mc.hp, this.cd.shiroMapChara.mc.hpMax, this.cd.test_abSpeed);
            this.hpGauge = gauge;
            if (this.cd.shiroMapChara.mc.boss)
            {
                GameObject ringOb = MyWork.loadInstantiateLocalStatic(Map.PATH_BATTLE + "BossRing", gaugeOb.transform, Vector3.zero);
                ringOb.transform.localScale = new Vector3(0.5f, 0.5f, 1.25f);
            }
        }
        /// <summary>
        /// Refuses a null target, a target with no scene object, or a target that is mid-step.
        /// </summary>
        public bool Attack(CharaData cd)
        {
            if (cd == null || cd.chara == null)
            {
                return false;
            }
            if (cd.chara.IsMoveMasu())
            {
                return false;
            }
            return this.Attack(new CharaData[]
		    {
			    cd
		    });
        }
        /// <summary>
        /// Checks and spends the cost of an attack, announces it and starts a battle; it returns
        /// true only when a battle starts. A player with no equipSword cannot attack.
        /// </summary>
        public bool Attack(CharaData[] targets)
        {
            if (this.cd.shiroMapChara.mc.type == ShiroMapChara.T_PLAYER && this.cd.shiroMapChara.mc.equipSword == null)
            {
                return false;
            }
            // AG is taken only after the SP check, so an attack refused for SP keeps it.
            if (!this.cd.shiroMapChara.mc.isUseAG())
            {
                return false;
            }
            if (!this.cd.shiroMapChara.mc.isUseSp())
            {
                Map.AddMesWindow(Localize.GetLocalize("SPが足りない！"));
                return false;
            }
            this.cd.shiroMapChara.mc.useAG();
            // The player pays through Map.UseAB(1), while an enemy empties its own gauge's ab at
            // once.
            if (this.cd.group == CharaData.Group.PLAYER)
            {
                Map.UseAB(1);
            }
            else
            {
                this.hpGauge.ab.SetNumInstant(0f);
            }
            // skillID 1 is announced as a plain attack. Any other skill is announced as cast only
            // when getSkill(id, 9) is 0, and SP is spent only in these two branches.
            if (this.cd.shiroMapChara.mc.skillID == 1)
            {
                Map.AddMesWindow(this.cd.shiroMapChara.mc.name + Localize.GetLocalize("の攻撃！"));
                this.cd.shiroMapChara.mc.useSp();
            }
            else if (tempQVGA3_Canvas.gdStatic.l.getSkill(this.cd.shiroMapChara.mc.skillID, 9) == 0)
            {
                Map.AddMesWindow(this.cd.shiroMapChara.mc.name + Localize.GetLocalize("は") + tempQVGA3_Canvas.gdStatic.l.getSkillS(this.cd.shiroMapChara.mc.skillID, 1) + Localize.GetLocalize("を唱えた！"));
                this.cd.shiroMapChara.mc.useSp();
            }
            if (this.cd.group == CharaData.Group.ENEMY)
            {
                MyWork.loadInstantiateLocalStatic(Map.PATH_BATTLE + "EnemyIcon_Attack", this.tra, new Vector3(0f, this.GetIconHeight(), 0f));
                if (targets.Length == 1)
                {
                    // Facing uses the offset to the target with y flipped: self at (4, 4) and
                    // target at (5, 3) give (1, 1).
                    this.SetDir(targets[0].x - this.cd.x, -targets[0].y + this.cd.y);
                }
            }
            // An enemy puts the battle bar in GUARD; the player gets ATTACK with skillID 1 and
            // MAGIC otherwise.
            NewDungeon.BattleBar.Ctr.Mode mode = NewDungeon.BattleBar.Ctr.Mode.ATTACK;
            if (this.cd.group == CharaData.Group.ENEMY)
            {
                mode = NewDungeon.BattleBar.Ctr.Mode.GUARD;
            }
            else if (this.cd.shiroMapChara.mc.skillID != 1)
            {
                mode = NewDungeon.BattleBar.Ctr.Mode.MAGIC;
            }
            Map.StartBattleByNear(this.cd, mode);
            return true;
        }
        public void AttackEnd()
        {
        }
        /// <summary>
        /// Lunges toward a single target, with each offset clamped to one tile and scaled by 0.7,
        /// so a target two tiles to the right gives x 0.7. With several targets the character jumps
        /// 2 units up instead.
        /// </summary>
        public void AttackMotion(CharaData[] targets)
        {
            if (targets.Length == 1)
            {
                this.atttackMotion_targetPos = new Vector3(Mathf.Clamp(targets[0].x - this.cd.x, -1, 1) * 0.7f, 0f, Mathf.Clamp(-(targets[0].y - this.cd.y), -1, 1) * 0.7f);
            }
            else
            {
                this.atttackMotion_targetPos = new Vector3(0f, 2f, 0f);
            }
            this.attackMotion_c = 0f;
            this.loop = (Chara.Loop)System.Delegate.Combine(this.loop, new Chara.Loop(this.AttackMotionLoop));
        }
        /// <summary>
        /// A 0.3-second motion. Lerp clamps its t to 0..1, so sin(2πt) takes charaSet out and back
        /// during the first 0.15 seconds, peaking at 0.075, and holds it at zero after that; at the
        /// end the callback is removed and charaSet is reset.
        /// </summary>
        private void AttackMotionLoop()
        {
            this.attackMotion_c += Time.deltaTime;
            float duration = 0.3f;
            if (this.attackMotion_c >= duration)
            {
                this.loop = (Chara.Loop)System.Delegate.Remove(this.loop, new Chara.Loop(this.AttackMotionLoop));
                this.charaSet.localPosition = Vector3.zero;
                return;
            }
            float t = this.attackMotion_c / duration;
            this.charaSet.localPosition = Vector3.Lerp(Vector3.zero, this.atttackMotion_targetPos, Mathf.Sin(6.28318548f * t));
        }
        /// <summary>
        /// Plain damage in DAMAGE mode.
        /// </summary>
        public void Damage(int point)
        {
            VelneroNewDungeon.DamageData dd = new VelneroNewDungeon.DamageData(point, Chara.EfPointMode.DAMAGE);
            this.Damage(dd);
        }
        /// <summary>
        /// Shows the number first, then applies it: RECOVER heals without blinking, and every other
        /// mode blinks and deals damage. Death is checked only after the gauge has been updated.
        /// </summary>
        public void Damage(VelneroNewDungeon.DamageData dd)
        {
            if (this.cd.group == CharaData.Group.PLAYER)
            {
                Map.SetFaceThenReturn(NewDungeon.UI.PlayerPara.Face.OUCH);
            }
            this.EfPoint(dd);
            if (dd.mode == Chara.EfPointMode.RECOVER)
            {
                this.cd.Recover((int)dd.damage);
            }
            else
            {
                this.Blink();
                this.cd.Damage((int)dd.damage);
            }
            if (this.hpGauge != null)
            {
                this.hpGauge.SetHp(this.cd.shiroMapChara.mc.hp);
            }
            if (this.cd.IsDead())
            {
                if (this.cd.group == CharaData.Group.PLAYER)
                {
                    GameData gameData = tempQVGA3_Canvas.gdStatic;
                    Library l = gameData.l;
                    // hukkatu returns an item or null. With an item, the player recovers getP() HP
                    // and getItem(item, 20) SP, and the item is removed from the bag.
                    Item item = gameData.hukkatu();
                    if (item != null)
                    {
                        Map.AddMesWindow(l.getItemS(item, 1) + "Lv" + item.lv + Localize.GetLocalize("を使った！"));
                        int p = item.getP();
                        Map.AddMesWindow(Localize.GetLocalize("HPが") + p + Localize.GetLocalize("回復した！"));
                        Map.AddMesWindow(Localize.GetLocalize("SPが") + l.getItem(item, 20) + Localize.GetLocalize("回復した！"));
                        this.Recover(p);
                        this.RecoverSP(l.getItem(item, 20));
                        gameData.removeItemBag(item);
                        Map.SE(Map.PATH_SHIRO_SOUND_SE + "recover");
                    }
                    else
                    {
                        // With no item, gameover is set, Map.AllStop and CharaCtr.AllOff are
                        // switched on, and PlayerDead ends the scene two seconds later.
                        Map.AddMesWindow(this.cd.name + Localize.GetLocalize("はたおれた..."));
                        tempQVGA3_Canvas.gdStatic.gameover = true;
                        RankingSendData.getRankingSendData().op_over++;
                        Map.AllStop(true);
                        CharaCtr.AllOff(true);
                        this.PlayerDead();
                    }
                }
                else
                {
                    Chara.DeadOfEnemy(this.cd);
                }
            }
        }
        /// <summary>
        /// Works from CharaData alone and does nothing unless the data is dead. Experience goes to
        /// the object named PlayerChara, which must exist in the scene.
        /// </summary>
        public static void DeadOfEnemy(CharaData cd)
        {
            if (!cd.IsDead())
            {
                return;
            }
            Map.AddMesWindow(cd.shiroMapChara.mc.name + Localize.GetLocalize("を撃破！"));
            Chara player = GameObject.Find("PlayerChara").GetComponent<Chara>();
            GameData gameData = tempQVGA3_Canvas.gdStatic;
            Library l = gameData.l;
            int enemyId = cd.shiroMapChara.mc.e_id;
            int exp = l.getExpEnemy(l.getEnemy(enemyId, 6), gameData.dangeonF);
            Map.AddMesWindow(Localize.GetLocalize("経験値を") + exp + Localize.GetLocalize("入手！"));
            player.cd.shiroMapChara.addExp(exp);
            // The drop is rolled only when e_steel is 0; kakurituStatic decides the roll from the
            // enemy table value.
            if (cd.shiroMapChara.mc.e_steel == 0 && MyWork.kakurituStatic(l.getEnemy(enemyId, 15)))
            {
                Item item = new Item(gameData, l.getEnemy(enemyId, 14), gameData.getItemLvF(gameData.dangeonF, 10));
                Map.AddMesWindow(l.getItemS(item, 1) + "Lv" + item.lv + Localize.GetLocalize("を入手！"));
                // When addItem returns false, the bag-full message shows and the item is not
                // added.
                if (gameData.addItem(item))
                {
                    Map.SetFaceThenReturn(NewDungeon.UI.PlayerPara.Face.HAPPY);
                    VelneroNewDungeon.CheckWhenGetItem();
                }
                else
                {
                    Map.AddMesWindow(Localize.GetLocalize("しかし鞄がいっぱいだ！"));
                }
            }
            // When upBookEnemy returns true, the first-kill messages show and the enemy's score is
            // added.
            if (gameData.upBookEnemy(enemyId))
            {
                int score = l.getEnemy(enemyId, 17);
                Map.AddMesWindow(cd.shiroMapChara.mc.name + Localize.GetLocalize(Localize.GetLocalize("を初めて撃破！")));
                Map.AddMesWindow(Localize.GetLocalize("図鑑に記述した！"));
                Map.AddMesWindow(Localize.GetLocalize("スコア+") + score);
                gameData.addScore(score);
            }
            // A boss also calls SetSteps(0) on MainCtr and Dangeon.killedBoss.
            if (cd.shiroMapChara.mc.boss)
            {
                GameObject.Find("MainCtr").GetComponent<VelneroNewDungeon>().SetSteps(0);
                Map.AddMesWindow(Localize.GetLocalize("ボスを撃破！！"));
                Map.AddMesWindow(Localize.GetLocalize("どこかに階段が出現したようだ。"));
                Dangeon.killedBoss();
            }
            RankingSendData.getRankingSendData().op_kill++;
            Chara.EnemyDead(cd.chara, cd);
        }
        public void Recover(int x)
        {
            this.cd.Recover(x);
            VelneroNewDungeon.DamageData dd = new VelneroNewDungeon.DamageData(x, Chara.EfPointMode.RECOVER);
            this.EfPoint(dd);
        }
        public void RecoverSP(int x)
        {
            this.cd.RecoverSP(x);
            VelneroNewDungeon.DamageData dd = new VelneroNewDungeon.DamageData(x, Chara.EfPointMode.RECOVERSP);
            this.EfPoint(dd);
        }
        /// <summary>
        /// c may be null for an enemy with no scene object; the data and the grid are handled
        /// either way. BoxBurst reads the sprite's texture, so it runs before the object is
        /// destroyed.
        /// </summary>
        public static void EnemyDead(Chara c, CharaData cd)
        {
            Map.SE(Map.PATH_SHIRO_SOUND_SE + "dead");
            if (c != null)
            {
                c.BoxBurst();
                c.UpMapPos();
            }
            cd.SetVisible(CharaData.VisibleState.None);
            Map.DeathEnemy(cd);
            if (c != null)
            {
                UnityEngine.Object.Destroy(c.gameObject);
                // Destroy waits for the end of the frame: until then the fallen enemy takes no step.
                c.enabled = false;
                c.GetComponent<Enemy>().enabled = false;
            }
            if (cd.group == CharaData.Group.ENEMY)
            {
                Map.BattleBgmOff();
            }
        }
        /// <summary>
        /// Hides the sprite behind a ShiroDead effect and waits 2 seconds through the loop before
        /// ending.
        /// </summary>
        private void PlayerDead()
        {
            this.EfDeadForPlayer();
            this.playerdead_c = 2f;
            this.AddLoop(new Chara.Loop(this.PlayerDeadSub));
        }
        private void PlayerDeadSub()
        {
            this.playerdead_c -= Time.deltaTime;
            if (this.playerdead_c > 0f)
            {
                return;
            }
            this.RemoveLoop(new Chara.Loop(this.PlayerDeadSub));
            // Runs once, because the callback removes itself before the scene ends.
            Map.gameOver = true;
            VelneroNewDungeon.End(Map.NextScene.HOME);
        }
        private void EfDeadForPlayer()
        {
            this.sRend.gameObject.SetActive(false);
            MyWork.loadInstantiateLocalStatic(Map.PATH_BATTLE + "ShiroDead", this.tra, Vector3.zero);
        }
        /// <summary>
        /// A half-second blink. Restarting it resets the timer shared by every running copy.
        /// </summary>
        private void Blink()
        {
            this.blink_c = 0f;
            this.AddLoop(new Chara.Loop(this.BlinkLoop));
        }
        private void BlinkLoop()
        {
            this.blink_c += Time.deltaTime;
            // The sprite is visible during the first 0.05 seconds of every 0.1 seconds: at blink_c
            // 0.07 the remainder is 0.07, past 0.05, so it is hidden.
            this.sRend.enabled = this.blink_c % 0.1f < 0.05f;
            if (this.blink_c < 0.5f)
            {
                return;
            }
            this.sRend.enabled = true;
            this.RemoveLoop(new Chara.Loop(this.BlinkLoop));
        }
        /// <summary>
        /// Spawns a bouncing number 1 unit above the character in world space with no parent, so it
        /// stays where it appeared; its color is the mode's entry in efPointColor.
        /// </summary>
        public void EfPoint(int point, Chara.EfPointMode mode)
        {
            Vector3 position = this.tra.position;
            position.y += 1f;
            GameObject pointOb = MyWork.loadInstantiateStatic(Map.PATH_BATTLE + "BouncePoint", null, position);
            BouncePoint bounce = pointOb.GetComponent<BouncePoint>();
            VelneroNewDungeon.DamageData damageData = new VelneroNewDungeon.DamageData(point, mode);
            bounce.Init((int)damageData.damage, this.efPointColor[(int)damageData.mode], 200f);
        }
        public void EfPoint(VelneroNewDungeon.DamageData dd)
        {
            this.EfPoint((int)dd.damage, dd.mode);
        }
        /// <summary>
        /// A shatter effect built from the current sprite's texture, placed at the character's
        /// world position.
        /// </summary>
        private void BoxBurst()
        {
            GameObject original = (GameObject)MyWork.loadRStatic(Map.PATH_BATTLE + "BoxBurst");
            GameObject burstOb = UnityEngine.Object.Instantiate(original);
            burstOb.transform.position = this.tra.position;
            burstOb.transform.localScale = Vector3.one;
            BoxBurst burst = burstOb.GetComponent<BoxBurst>();
            burst.Init(this.sRend.sprite.texture, 30, 10);
            burstOb.SetActive(true);
        }
        /// <summary>
        /// Shows a Stolen effect 0.5 above the character, then Get or Miss by result. The second
        /// effect's world y is set to the icon height itself, not added to the character's y.
        /// </summary>
        public void EfStolen(bool get)
        {
            Vector3 position = this.tra.position;
            position.y += 0.5f;
            MyWork.loadInstantiateStatic(Map.PATH_EF + "Stolen", null, position);
            position.y = this.GetIconHeight();
            string efName = "Get";
            if (!get)
            {
                efName = "Miss";
            }
            MyWork.loadInstantiateStatic(Map.PATH_EF + efName, null, position);
        }
        /// <summary>
        /// A level-up effect, made a child of the character.
        /// </summary>
        public void EfLvup()
        {
            Vector3 position = this.tra.position;
            position.y += 1.5f;
            MyWork.loadInstantiateStatic(Map.PATH_EF + "LevelUp", this.tra, position);
        }
    }
}
