/*
 * Spawns a sword strike effect: Init picks the blade sprite, trail width and colour from the score
 * group and sets smoke bursts by level. Start detaches the smoke, ring and element effects so they
 * outlive the sword. Update spins the blade until time runs out, then leaves the hit particles
 * behind and destroys itself. Start reads level and element, so Init has to run before it.
 */
using UnityEngine;

namespace NewDungeon.Battle
{
	namespace Ef
	{
		public class Sword : MonoBehaviour
		{
			//---------- 剣の当たり後のエフェクト

			//--------刃の部, 刃の底辺/基点はローカルの原点と一致するように
			public SpriteRenderer swordSpriteRen;
			//----残像
			public TrailRenderer trail;
			public ParticleSystem particle;
			public ParticleSystem smoke;
			public ParticleSystem circle;

			//---
			Transform tra;
			
			//--------------
			public float time = 0.35f;
			public int level = 1;
			[HideInInspector]
			public VelneroNewDungeon.Element element;
			
			//--------------
			static Sprite swordSprite;
			/// <summary>
			/// Cache shared by every Sword; the sprite is reloaded only when a different swordID
			/// arrives.
			/// </summary>
			static int swordID=-1;
			
			float c;
			Vector3 v;
			
			//--------------
			public void Init (BattleBar.ScoreEf.ScoreGroup scoreType, int swordID, int level, VelneroNewDungeon.Element element)
			{
				this.level = level;
				this.element = element;
				//--
				if (swordID != Sword.swordID) {
					Sword.swordID = swordID;
					swordSprite = MyWork.loadRSpriteStatic (Map.PATH_BATTLE + "SwordSprite/Sword" + swordID);
				}
				swordSpriteRen.sprite = swordSprite;
				//--
				float[] perPath = { 0.7f, 0.5f, 0.4f, 0.25f, 0.1f };
				//--
				trail.startWidth = perPath[(int)scoreType];
				Color col = BattleBar.ScoreEf.GetScoreColor (scoreType);
				col.a=0.7f;
				trail.endColor=trail.startColor=col;
				//--
				ParticleSystem.MainModule pmain = particle.main;
				pmain.startLifetime = 1f;
			
				particle.gameObject.SetActive(true);
				//--煙の数
				if (level > 1) {
					ParticleSystem.Burst[] bu;
					if(level<4){
						// Level 2 gives one burst of 50 smoke particles and level 3 one of 90.
						bu = new ParticleSystem.Burst[]{
							new ParticleSystem.Burst(0f,(short)(50+(level-2)*40))
						};
					}else{
						// From level 4 there are two bursts: level 4 emits 90 at once and 130 more
						// after 0.35 seconds.
						bu = new ParticleSystem.Burst[]{
							new ParticleSystem.Burst(0f,(short)(50+(level-3)*40)),
							new ParticleSystem.Burst(0.35f,(short)(50+(level-2)*40))
						};
						
					}
					
					ParticleSystem.EmissionModule psbu = smoke.emission;
					psbu.SetBursts (bu);
				}
				//--
				if (level > 4) {
					var shape = circle.main;
					shape.startColor = col;
					
				}
			}
			
			// Use this for initialization
			protected void  Start ()
			{
				tra = transform;
				tra.localPosition = Vector3.zero;
				tra.localScale = Vector3.one;
				if(level>1){
					smoke.transform.SetParent(null);
				}else{
					smoke.gameObject.SetActive(false);
				}
				
				if(level>4){
					circle.gameObject.SetActive(true);
					circle.transform.SetParent(null);
				}else{
					circle.gameObject.SetActive(false);
				}
				//------ 属性ごとのエフェクト
				if(element!= VelneroNewDungeon.Element.NONE){
					//属性のレベル　1攻撃/2攻撃後/3属性点残置
					int[] elementLevelTable={	0,		1,	1,  2,  2,  3,  3,  3,  3,  3}; 
					//--
					GameObject ex=MyWork.loadInstantiateLocalStatic(Map.PATH_BATTLE + "SwordElement/"+element.ToString()+elementLevelTable[level],tra,new Vector3(0,0.4f,0));
					ex.transform.SetParent(null);
				}
				//--
				Map.SE (Map.PATH_SHIRO_SOUND_SE + "sword");
			}
			
			// Update is called once per frame
			protected void  Update ()
			{
				//------ 出現時の回転と、飛ぶ
				c += Time.deltaTime;
				if (c >= time) {
					particle.transform.SetParent (null);//----剣の当たりエフェクトをはなして残す
					Destroy (gameObject);
				}
				//----- 剣の出現回転
				v.y = c / time * 450f;
				tra.localRotation = Quaternion.Euler (v);
			
			}

		}
	}
}
