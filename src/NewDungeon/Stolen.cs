/*
 * Spins a hand through a full turn over rotateTime, forward or reversed. At regular intervals it
 * leaves a clone of a blur template frozen at the current angle, choosing the clone's sprite by
 * how far the spin has got. The whole object is destroyed once the turn completes.
 */
using UnityEngine;

namespace NewDungeon
{
	namespace Ef
	{
		public class Stolen : MonoBehaviour
		{
			//---------- 削除する剣のブレの部分を、４つくらいに分けてはめて、徐々にフェードアウトする

			public Transform hand;//==
			public GameObject baseBlur;//--
			public Sprite[] sprites;//------
			public float rotateTime = 1f;//--------------
			public float blurPer = 0.2f;//---
			int blurNum;
			float blurTime;
			float blurC;
			int blurMakeNum;
			
			public AudioClip se;
			//---
			float	count;
			
			public bool rotateRe;
			Vector3 rotate;
			
			//------------
			// Use this for initialization
			protected void  Start ()
			{
				if (se != null)
					Map.SE (se);
				// A blurPer of 0.25 gives 4 intervals of a quarter of rotateTime each; starting
				// blurC full makes the first blur on the first frame.
				blurNum = (int)(1f / blurPer);
				blurTime = rotateTime * blurPer;
				blurC = blurTime;
			}
			
			// Update is called once per frame
			protected void  Update ()
			{
				count += Time.deltaTime;
				if (count >= rotateTime) {
					count = rotateTime;
					
					Destroy (gameObject);
				}
				
				if (rotateRe==false) {
					rotate.z = 360f * (count / rotateTime);
				} else {
					rotate.z = 360f * ((rotateTime - count) / rotateTime);
				}
				//--- 剣のブレ
				blurC += Time.deltaTime;
				if (blurC >= blurTime) {
					blurC = 0;
					//--
					blurMakeNum++;
					// At most blurNum - 1 blurs are made. Sprites are taken in order, the last one
					// is held, and near the end the index counts back down, clamped to the array.
					if (blurMakeNum < blurNum) {
						//--
						int blurIndex = 0;
						if (blurMakeNum - 1 <= sprites.Length - 1) {
							blurIndex = blurMakeNum - 1;
						} else if (blurMakeNum - 1 >= blurNum - sprites.Length - 1) {
							blurIndex = Mathf.Clamp (sprites.Length - (blurMakeNum - (blurNum - sprites.Length)), 0, sprites.Length - 1);
						} else {
							blurIndex = sprites.Length - 1;
						}
						//--
						MakeBlur (blurIndex, rotate.z);
					}
				}
				//--
				if (hand != null) {
					hand.localRotation = Quaternion.Euler (rotate);
				}
			}
			//--
			void  MakeBlur (int blurIndex, float rotate)
			{
				GameObject blur = Instantiate (baseBlur)as GameObject;
				// The clone sits beside the template under the same parent, with its local
				// rotation fixed at the given angle.
				blur.transform.SetParent (baseBlur.transform.parent);
				blur.transform.localPosition = Vector3.zero;
				blur.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, rotate));
				blur.transform.localScale = Vector3.one;
				//--
				SpriteRenderer ren = blur.GetComponent<SpriteRenderer> ();
				ren.sprite = sprites [blurIndex];
				//--
				blur.SetActive (true);
			}
			
		}
	}
}
