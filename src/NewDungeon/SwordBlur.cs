/*
 * Stolen variant that tints and thickens its blur template through SpriteAlphaLostThick and can
 * release a detached bar smoke.
 */
using UnityEngine;

namespace NewDungeon
{
	namespace Ef
	{
		public class SwordBlur : Stolen
		{
			//---------- 剣のブレを連続で表示して残像と速度表現

			//---
			public float thickness;
			public ParticleSystem barSmoke;
			
			bool  initok=false;
			
			public Color color = Color.white;
			//---
			public void Init(float thickness,Color c,bool smokeOn)
			{
				// Only the first call counts, so an Init made before Start keeps its values over
				// the inspector values that Start passes.
				if(initok)return;
				initok=true;
				
				this.thickness=thickness;
				color=c;
				
				var sl=baseBlur.GetComponent<SpriteAlphaLostThick>();
				sl.Init(thickness,c);
				//--------
				if(smokeOn){
					barSmoke.transform.SetParent(null);
					barSmoke.gameObject.SetActive(true);
				}
			}
			
			//----------
			void  Start ()
			{
				Init(thickness,color,false);
				base.Start();
			}
			void  Update ()
			{
				base.Update();
			}
			
			
		}
	}
}
