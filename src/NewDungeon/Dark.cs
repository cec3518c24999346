/*
 * Drives the darkness of a dungeon. Every passTime seconds the current level steps one toward the
 * lesser of the maximum and the lamp cap. The lamp cap is recomputed from the lamp value in the
 * GameData given to Init. Each frame the directional light, a point light and the dark material's
 * _Scale ease toward targets derived from that level, and level 0 restores full light.
 */
using UnityEngine;

namespace NewDungeon
{
	namespace Gimic
	{
		namespace Dark
		{
			public class Dark : MonoBehaviour
			{
				//----------------- 灯りと暗闇のギミック

				//--------
				public int test_darkLevelMax = 0;//--- テストでいきなり与える
				public int test_lamp = 0;//---
				
				/// <summary>
				/// Static, so the lamp cap is shared by all Dark instances and keeps its last value
				/// when gd.lamp falls to 0.
				/// </summary>
				static int lampLevel=5;
				//--------
				//--------
				//--配置ライト
				public Light dictional;
				public Light light;
				//---
				public Material dark;
				public float lightMin;
				public float lightMax;
				public float darkMin;
				public float darkMax;
				
				[Tooltip("闇レベルの上限値 明るい1~X暗い")]
				public int darkLevelMaxMax=5;
				int darkLevelMax=5;
				
				public float passTime=0.5f;//--闇が進む時間間隔
				//---
				int darkLevelNow;//---現在の闇レベル, 0 - darkLevelのMax
				//--
				//--
				GameData gd;
				//---
				float	count;
				
				//--
				float dark_scale;
				float dark_scale_old;
				float point_intensity;
				float point_intensity_old;
				//--
				//---------- test関数
				void  test ()
				{
					if (test_darkLevelMax > 0) {
						darkLevelMax = test_darkLevelMax;
						darkLevelNow = test_darkLevelMax;
						test_darkLevelMax = 0;
					}
					if (test_lamp > 0) {
						gd.lamp = test_lamp;
						test_lamp = 0;
					}
				}
				public void Init(GameData gd,int maxLevel){
					
					this.gd = gd;
					darkLevelMax=maxLevel;
					
					gameObject.SetActive (true);
					light.gameObject.SetActive (true);
				}
				
				// Use this for initialization
				void  Start ()
				{
					point_intensity = 0f;
					dark_scale = 0f;//-------１に近いほど暗い
				}
				
				// Update is called once per frame
				void  Update ()
				{
					//-------- 移動ごとに暗くなる
					count += Time.deltaTime;
					if (count >= passTime) {
						count = 0;
						//--- 暗闇を増減
						if (darkLevelNow < darkLevelMax && darkLevelNow < lampLevel){
							darkLevelNow++;//--- 暗くなっていく			
						}else if(darkLevelNow>lampLevel){
							darkLevelNow--;//--- 明るくなっていく 
						}
						
					}
					//----------- ランプパワーによる闇レベルの上書き
					if(gd.lamp>0){
						if(gd.lamp>50){
							lampLevel=0;
						}else{
			
							// Integer division: lamp 25 gives 5 - 2 = 3, lamp 9 gives 5, and lamp
							// 50 gives 0.
							lampLevel=5- gd.lamp/10;
						}

					}
					
					// --- 闇レベルの数
					if (darkLevelNow == 0) {
						//--- 完全に明るいのとき--- 操作スムーズな動きを...
						if (dictional.intensity < 1f) {
							dictional.intensity += 10*Time.deltaTime;
							if (dictional.intensity > 1f)
								dictional.intensity = 1f;
						}
						if (point_intensity > 0) {
							point_intensity -= 10*Time.deltaTime;
							if (point_intensity < 0)
								point_intensity = 0f;
							light.intensity = point_intensity;
						}
						//---
						if (dark_scale > 0f) {
							dark_scale -= 10*Time.deltaTime;
							if (dark_scale < 0f)
								dark_scale = 0f;
							
							dark.SetFloat ("_Scale", dark_scale);
						}
						//---
					} else {
						if (dictional.intensity > 0) {
							dictional.intensity -= 2f*Time.deltaTime;
							if (dictional.intensity < 0f)
								dictional.intensity = 0f;
						}
						//---
						point_intensity=Mathf.MoveTowards(point_intensity,lightMin+(lightMax-lightMin)/(darkLevelMaxMax-1)*(darkLevelMaxMax-darkLevelNow-1),2f*Time.deltaTime);//---
						//---
						//---
						if(Mathf.Abs(point_intensity-point_intensity_old)>0.001f){
							light.intensity = point_intensity;
						}
						point_intensity_old=point_intensity;
						//---
						//---
						dark_scale = Mathf.MoveTowards (dark_scale, darkMax + (darkMin - darkMax)/(darkLevelMaxMax-1)*(darkLevelNow-1), Time.deltaTime);
						if(Mathf.Abs(dark_scale-dark_scale_old)>0.001f){
							dark.SetFloat ("_Scale", dark_scale);
						}
						dark_scale_old=dark_scale;
					}
					
					
				}
			}
		}
	}
}
