/*
 * Destroys its GameObject after `time` seconds when time is positive. Every 30 frames it also
 * checks whether the particle system has stopped, and if so destroys the object when it has no
 * children.
 */
using UnityEngine;

public class MyParticleAutoDestroy : MonoBehaviour {

	[Tooltip("ループの時に自動で削除する時間秒")]
	public float time;
	ParticleSystem particle;
	bool loop_del;
	int skipC;

	void Start () {
		particle =  gameObject.GetComponent<ParticleSystem>();
		if( time>0 ){
			loop_del=true;
		}
	}

	void Update () {
		if( loop_del ){
			time-=Time.deltaTime;
			if( time<=0 ){
				Destroy( gameObject );
			}
		}
	
		skipC++;
		if( skipC<30 ){
			return;
		}
		skipC=0;
		if( !particle.isPlaying ){
			del();
		}

	}
	
	void del(){
		if( gameObject.transform.childCount<1 ){
			Destroy( gameObject );
		}
	}
	
	
}
