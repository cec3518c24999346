/*
 * Plays BGM on one looping AudioSource and sound effects on a second source through PlayOneShot,
 * plus a pool of SEMAX extra sources for se2 and groupSePlay2. init must run before playback
 * because it adds all the sources; Start calls it unless another script did first. Volumes are
 * static, so a new instance picks up the last levels through upVolume. Each play call checks
 * soundOff. Indexed SE clips load into a 30-slot array, and group SE keep up to 10 separate clip
 * arrays.
 */
using UnityEngine;

/***
 *SE
 */
public class MySound : MonoBehaviour {
	
	//設定されたSEを使いまわしつつ、できるだけ発音を被らないようにAudioSourceを使いわす方法。
	//20としているが、SEが再生中はAudioSourceを使わないので、最大でもSEの再生量程度。
	static int SEMAX = 20;
	/// <summary>
	/// Shared by all instances; init reapplies them through upVolume.
	/// </summary>
	static float volumeBgm = 1;
	static float volumeSe = 1;

	
	MyWork w;
	bool soundOff;
	AudioSource audioBgm;
	AudioSource audioSe;
	/// <summary>
	/// seLoad fills from index 0, so it holds at most 30 names.
	/// </summary>
	AudioClip[] clip = new AudioClip[30];
	bool initOK;
	string nowBgmName=string.Empty;
	public static int GROUP_SE_MAX = 10;
	
	AudioSource[] audioSe2 = new AudioSource[SEMAX];
	AudioClip[][] groupSe_clip = new AudioClip[GROUP_SE_MAX][];

	void Start () {
		if( !initOK ){
			init();
		}
	}
	public void init() {
		if( w==null ){
			w = gameObject.AddComponent<MyWork>();
		}
		audioBgm = gameObject.AddComponent<AudioSource>();
		audioSe = gameObject.AddComponent<AudioSource>();
		audioBgm.spatialBlend=0;
		audioSe.spatialBlend=0;
		initOK=true;

		for( int i=0; i<audioSe2.Length; i++ ){
			audioSe2[i] = gameObject.AddComponent<AudioSource>();
			audioSe2[i].spatialBlend=0;
		}
		upVolume();
	
	}
	void Update() {

	}

	public void setOff( bool offf ){
		if( offf ){
			// Pausing comes before soundOff is set because bgmPause does nothing while soundOff is
			// true.
			bgmPause();
		}
		soundOff = offf;
	}
	public void setOff(){
		bgmPause();
		soundOff=true;
	}
	public void setOn(){
		// Cleared first so that bgmReplay is not blocked.
		soundOff=false;
		bgmReplay();
	}

	public void setVolumeBgm( float v ){
		volumeBgm = v;
		audioBgm.volume = v;
	}
	public void setVolumeSe( float v ){
		volumeSe = v;
		audioSe.volume = v;
		foreach(AudioSource source in audioSe2){
			source.volume = v;
		}
	}
	public void upVolume(){
		setVolumeBgm( volumeBgm );
		setVolumeSe( volumeSe );
	}

	/**
	 * BGM
	 */
	public void bgm( string name ){
		nowBgmName = name;
		audioBgm.Stop();		//他ループをとめておく
		AudioClip clip = (AudioClip)w.loadR(name);
		audioBgm.clip = clip;
		audioBgm.loop=true;
		// The clip is assigned even when sound is off, so setOn can resume it later through
		// bgmReplay.
		if( soundOff ){
			return;
		}
		audioBgm.Play();
	}
	public void bgm( AudioClip clip ){
		// Uses this object's name only so that nowBgmName is non-empty, which bgmReplay requires.
		nowBgmName = this.name;
		audioBgm.Stop();		//他ループをとめておく
		audioBgm.clip = clip;
		audioBgm.loop=true;
		if( soundOff ){
			return;
		}
		audioBgm.Play();
	}
	
	public void bgmReplay(){
		if( soundOff ){
			return;
		}
		if( nowBgmName.Length==0 ){
			return;
		}
		audioBgm.Play();
	}
	
	public void bgmPause(){
		if( soundOff ){
			return;
		}
		audioBgm.Pause();
	}
	
	public void bgmStop(){
		// An empty name makes bgmReplay do nothing until bgm is called again.
		nowBgmName = string.Empty;
		audioBgm.Stop();
		if( soundOff ){
			return;
		}
	}

	/*
	 * SE
	 */
	public void seLoad( string[] names ){
		if( w==null ){
			w = gameObject.AddComponent<MyWork>();
		}

		for( int i=0; i<names.GetLength(0); i++ ){
			clip[i] = (AudioClip)w.loadR(names[i]);
		}
	}
	
	public void se( int index ){
		if( soundOff ){
			return;
		}
		audioSe.PlayOneShot( clip[index] );
	}
	
	public void se( string path ){
		if( soundOff ){
			return;
		}
		audioSe.PlayOneShot( (AudioClip)w.loadR(path) );
	}
	
	public void se( AudioClip clip ){
		if( soundOff ){
			return;
		}
		audioSe.PlayOneShot( clip );
	}
	
	public void se2( int index ){
		if( soundOff ){
			return;
		}
		// Uses the first idle pooled source; if all are busy, the clip is layered onto source 0.
		for( int i=0; i<audioSe2.Length; i++ ){
			if( !audioSe2[i].isPlaying ){
				audioSe2[i].PlayOneShot( clip[index] );
				return;
			}
		}
		audioSe2[0].PlayOneShot( clip[index] );
	}

	
	//*****************************************
	// 互換：bgm2とse2はcase7に残している
	//*****************************************
	public void bgm2( string name ){
		bgm( "sound/bgm/"+name );
	}
	public void seLoad2( string[] names ){
		for( int i=0; i<names.GetLength(0); i++ ){
			// Rewrites the caller's array in place, prefixing each name with the SE folder.
			names[i]="sound/se/"+names[i];
		}
		seLoad( names );
	}


	/**
	 * groupSe
	 * 
	 * groupSeはseLoadで設定しているSEとはIndexが被ることを許容し、独立して扱う。
	 * 多くの場合、敵ごとに鳴らすSEが違ったり、ガチャでそのガチャ独自のSEを鳴らす場合など、
	 * 同じ条件のSEを別の音色に変えて楽しむ用途を想定、
	 * groupSeはこの配置の用途でのみ利用库
	 */
	 
	/*
	 * groupSeLoad
	 * 
	 * 新規でロードする。paths、つまり、同じ条件SE（例として敵の特性ごと）にロードするべきファイル名を配列で渡す
	 * id：groupSe番号
	 */
	public void groupSeLoad( int id, string[] paths ){
		if( w==null ){
			w = gameObject.AddComponent<MyWork>();
		}
		AudioClip[] clips = new AudioClip[paths.Length];
		for( int i=0; i<paths.GetLength(0); i++ ){
			clips[i] = (AudioClip)w.loadR(paths[i]);
		}		
		
		// Replaces any clip array already held at this id; id must be 0 to GROUP_SE_MAX-1.
		groupSe_clip[id] = clips;
	}
	
	/*
	 * se2（被らないよう多重に鳴らすけどAudio20個用意するやりかたを応用しただけです
	 */
	  
	public void groupSePlay( int id, int index ){
		if( soundOff ){
			return;
		}
		audioSe.PlayOneShot( groupSe_clip[id][index] );
	}
	
	public void groupSePlay2( int id, int index ){
		if( soundOff ){
			return;
		}
		for( int i=0; i<audioSe2.Length; i++ ){
			if( !audioSe2[i].isPlaying ){
				audioSe2[i].PlayOneShot( groupSe_clip[id][index] );
				return;
			}
		}
		audioSe2[0].PlayOneShot( groupSe_clip[id][index] );
	}
	
	
	/*
	 * groupSeReset
	 *
	 * 保持している同条件SEを開放。メモリ圧迫回避
	 */
	
	public void groupSeReset( int id ){
		// Only drops this array; playing this id again needs a new groupSeLoad.
		groupSe_clip[id] = null;
	}
	
	public void groupSeReset(){
		for( int i=0; i<groupSe_clip.Length; i++ ){
			groupSeReset( i );
		}
	}
}
