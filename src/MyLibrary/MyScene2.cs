/*
 * Switches scenes by method name through reflection. Change records an Action as the pending
 * scene. Init, once the pending scene differs from the current one, runs that action once and
 * binds the host object's method named "Loop" plus the init name with "Init" removed as the
 * per-frame delegate. Loop calls that delegate and then counts down the simple wait timer.
 */
using UnityEngine;
using System;

namespace MyLibrary{
public class MyScene2
{

	public static string METHODNAME_INIT = "Init";
	public static string METHODNAME_LOOP = "Loop";
	delegate void loop();
	string scene = string.Empty;
	string nextScene = string.Empty;
	System.Reflection.MethodInfo nowloop;
	object baseclass;
	loop nowloop2;
	Action initmethod;

	public MyScene2(object baseclass){
		this.baseclass = baseclass;
	}
	public void Change( Action initMethod ){
		nextScene = initMethod.Method.Name;
		initmethod = initMethod;
	}
	public bool IsScene( Action initMethod ){
		return scene.Equals( initMethod.Method.Name );
	}
	public void Init(){
		// Does nothing until Change names a different method, so Init can be called every frame.
		if( scene==nextScene ){
			return;
		}
		scene = nextScene;
		Type t = baseclass.GetType();	//コールされたインスタンスの保持クラス
		initmethod();
		// An init method named InitTitle binds LoopTitle; GetMethod(string) finds only public
		// methods, and the delegate needs a void method with no parameters.
		nowloop2 = (loop)Delegate.CreateDelegate(typeof(loop), baseclass, t.GetMethod(METHODNAME_LOOP+scene.Replace(METHODNAME_INIT,string.Empty)) );
	}
	public void Loop(){
		if( nowloop2==null ){
			return;
		}
		nowloop2();
		Wait();
	}
	
	//*** 単純ウェイト
	bool wait_on;
	float wait_time;
	public void SetWait( float time ){
		wait_on=true;
		wait_time=time;
	}
	void Wait(){
		if( !wait_on ){
			return;
		}
		// IsWait stays true until the remaining time reaches zero or below.
		wait_time-=Time.deltaTime;
		if( wait_time  > 0 ){
			return;
		}
		wait_on=false;
	}
	public bool IsWait(){
		return wait_on;
	}
}
}
