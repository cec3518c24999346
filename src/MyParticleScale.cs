/*
 * On Start, multiplies the particle system's start size, speed and rotation by one factor. That
 * factor is the explicit scale when it is not 1, otherwise the parent's x scale when a parent is
 * set, otherwise this object's own x scale.
 */
using UnityEngine;

public class MyParticleScale : MonoBehaviour {

	[Tooltip("子にして使う場合はここに親をセットしないとUIで使う時スケール設定できない")] 
	public Transform parent;
	[Tooltip("直接倍率指定（サブエミッターで利用するときなど用）")] 
	public float scale=1;
	
	
	void Start () {
		if( scale != 1 ){
			ScaleParticle( gameObject.GetComponent<ParticleSystem>(), scale );
		}else if( parent==null ){
			ScaleParticle( gameObject.GetComponent<ParticleSystem>(), gameObject.transform.localScale.x );
		}else{
			ScaleParticle( gameObject.GetComponent<ParticleSystem>(), parent.localScale.x );
		}
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Only the x component of any scale is used, and the change is applied once because Start runs
	/// once.
	/// </summary>
	public void ScaleParticle(ParticleSystem particle, float scale) {
        particle.startSize *= scale;
        particle.startSpeed *= scale;
        particle.startRotation *= scale;
    }	
	
}
