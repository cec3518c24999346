/*
 * Static input layer that turns keyboard keys, one configured gamepad button per action, the
 * on-screen virtual pad and the gamepad stick into menu actions. Every query returns false while
 * the shared disable flag is set. Disable, Enable, EnableFlip and DisableTime change that flag.
 * Loop must run once per frame so the stick is turned into single presses that Down, Left, Up and
 * Right read. The release queries do not look at the stick.
 */
using UnityEngine;
using System;
using System.Timers;
using My;
namespace NewDungeon{
public class VelneroInput{
	static bool disable;
	
	static Timer offTimer;
	/// <summary>
	/// Handle of the pending re-enable callback, kept so a new DisableTime or Disable can cancel it
	/// first.
	/// </summary>
	static GameMain.TimeMethod offTimerTimeMethod;
	
	public static void Loop(){
		if(disable){
			return;
		}
		GamePadCross();
	}
	/// <summary>
	/// Cancels any pending re-enable so a timed lock cannot undo this one.
	/// </summary>
	public static void Disable(){
		disable = true;
		if(offTimerTimeMethod != null){
			GameMain.RemoveTimeMethod(offTimerTimeMethod);
		}
	}
	public static void Enable(){
		disable = false;
	}
	public static void EnableFlip(){
		disable = !disable;
	}
	
	public static void DisableTime(){
		DisableTime(0.1f);
	}
	/// <summary>
	/// Locks input for the given seconds, 0.1 by default, after which Enable runs from the GameMain
	/// time callback. An earlier pending callback is removed first, so only the newest lock ends
	/// the blocking.
	/// </summary>
	static void DisableTime(float time){
		if(offTimerTimeMethod != null){
			GameMain.RemoveTimeMethod(offTimerTimeMethod);
		}
		offTimerTimeMethod = GameMain.SetTimeMethod(()=>{
			Enable();
		},time);
		disable = true;
	}
	
	
	static KeyCode[] gamepad;
	/// <summary>
	/// Loads the gamepad button table once, from the My.GameData component on the object named
	/// GameData. The action queries index it by Key.SELECT and Key.CANCEL.
	/// </summary>
	static void InitGamePadKeycode(){
		if(gamepad != null)
			return;
		My.GameData gd = GameObject.Find("GameData").GetComponent<My.GameData>();
		gamepad = gd.sd.gamepad_keys;
	}
	
	
	public static bool Select(){
		if(disable)
			return false;

		InitGamePadKeycode();
		if(Input.GetKeyDown(KeyCode.Return) || 
		Input.GetKeyDown(KeyCode.Space) ||
		Input.GetKeyDown(KeyCode.Z) ||
		Input.GetKeyDown(KeyCode.KeypadEnter) ||
		Input.GetKeyDown(gamepad[(int)Key.SELECT]) ||
		VelneroVirtualPad.Down(VelneroVirtualPad.Key.SELECT)
		)
			return true;

		return false;
	}
	public static bool SelectUp(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyUp(KeyCode.Return) || 
		Input.GetKeyUp(KeyCode.Space) ||
		Input.GetKeyUp(KeyCode.Z) ||
		Input.GetKeyUp(KeyCode.KeypadEnter) ||
		Input.GetKeyUp(gamepad[(int)Key.SELECT]) ||
		VelneroVirtualPad.Up(VelneroVirtualPad.Key.SELECT)
		)
			return true;
			
		return false;
	}
	public static bool Cancel(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyDown(KeyCode.X) ||
		Input.GetKeyDown(KeyCode.Keypad1) ||
		Input.GetKeyDown(KeyCode.Alpha1) ||
		Input.GetKeyDown(KeyCode.Escape) || 
		Input.GetKeyDown(gamepad[(int)Key.CANCEL]) ||
		VelneroVirtualPad.Down(VelneroVirtualPad.Key.CANCEL)
		)
			return true;
		return false;
	}
	/// <summary>
	/// Unlike Cancel, this is true on every frame the key is held, not only on the press frame.
	/// </summary>
	public static bool CancelHold(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKey(KeyCode.X) ||
		Input.GetKey(KeyCode.Keypad1) ||
		Input.GetKey(KeyCode.Alpha1) ||
		Input.GetKey(KeyCode.Escape) || 
		Input.GetKey(gamepad[(int)Key.CANCEL]) ||
		VelneroVirtualPad.Hold(VelneroVirtualPad.Key.CANCEL)
		)
			return true;
		return false;
	}
	public static bool CancelUp(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyUp(KeyCode.X) ||
		Input.GetKeyUp(KeyCode.Keypad1) ||
		Input.GetKeyUp(KeyCode.Alpha1) ||
		Input.GetKeyUp(KeyCode.Escape) || 
		Input.GetKeyUp(gamepad[(int)Key.CANCEL]) ||
		VelneroVirtualPad.Up(VelneroVirtualPad.Key.CANCEL)
		)
			return true;
		return false;
	}
	
	/// <summary>
	/// Besides keys and the virtual pad, this is also true for the one Loop interval right after
	/// the stick is pushed down. Left, Up and Right work the same way.
	/// </summary>
	public static bool Down(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyDown(KeyCode.DownArrow) ||
		Input.GetKeyDown(KeyCode.S) ||
		VelneroVirtualPad.Down(VelneroVirtualPad.Key.DOWN) || 
		GPDown()
		)
			return true;
		return false;
	}
	public static bool DownUp(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyUp(KeyCode.DownArrow) ||
		Input.GetKeyUp(KeyCode.S) ||
		VelneroVirtualPad.Up(VelneroVirtualPad.Key.DOWN)
		)
			return true;
		return false;
	}
	
	public static bool Left(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyDown(KeyCode.LeftArrow) ||
		Input.GetKeyDown(KeyCode.A) || 
		VelneroVirtualPad.Down(VelneroVirtualPad.Key.LEFT) || 
		GPLeft()
		)
			return true;
		return false;
	}
	public static bool LeftUp(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyUp(KeyCode.LeftArrow) ||
		Input.GetKeyUp(KeyCode.A) ||
		VelneroVirtualPad.Up(VelneroVirtualPad.Key.LEFT)
		)
			return true;
		return false;
	}
	
	public static bool Up(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyDown(KeyCode.UpArrow) ||
		Input.GetKeyDown(KeyCode.W) ||
		VelneroVirtualPad.Down(VelneroVirtualPad.Key.UP) || 
		GPUp()
		)
			return true;
		return false;
	}
	public static bool UpUp(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyUp(KeyCode.UpArrow) ||
		Input.GetKeyUp(KeyCode.W) ||
		VelneroVirtualPad.Up(VelneroVirtualPad.Key.UP)
		)
			return true;
		return false;
	}
	
	public static bool Right(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyDown(KeyCode.RightArrow) ||
		Input.GetKeyDown(KeyCode.D) ||
		VelneroVirtualPad.Down(VelneroVirtualPad.Key.RIGHT) || 
		GPRight()
		)
			return true;
		return false;
	}
	public static bool RightUp(){
		if(disable)
			return false;
		InitGamePadKeycode();
		if(Input.GetKeyUp(KeyCode.RightArrow) ||
		Input.GetKeyUp(KeyCode.D) ||
		VelneroVirtualPad.Up(VelneroVirtualPad.Key.RIGHT)
		)
			return true;
		return false;
	}
	
	
	
	static bool gamepadcross_down = false;
	static float gamepadcross_vertical;
	static float gamepadcross_horizontal;
	static KeyCode gamepadcross_down_key;
	/// <summary>
	/// Turns the analog stick into one-shot presses. From rest, any nonzero axis records a
	/// direction and marks the stick held. The next call clears the direction, and no new one is
	/// recorded until both axes read 0. Example: with the stick pushed up, one call sets UpArrow so
	/// Up() is true, the next sets None, and holding up repeats nothing.
	/// </summary>
	static void GamePadCross(){
		if(!gamepadcross_down){
			gamepadcross_vertical = Input.GetAxis("Vertical");
			gamepadcross_horizontal = Input.GetAxis("Horizontal");
			if(gamepadcross_vertical > 0.0f){
				gamepadcross_down_key = KeyCode.UpArrow;
				gamepadcross_down = true;
			}else if(gamepadcross_vertical < 0.0f){
				gamepadcross_down_key = KeyCode.DownArrow;
				gamepadcross_down = true;
			}
			// Horizontal is checked after vertical, so on a diagonal the horizontal direction
			// wins.
			if(gamepadcross_horizontal > 0.0f){
				gamepadcross_down_key = KeyCode.RightArrow;
				gamepadcross_down = true;
			}else if(gamepadcross_horizontal < 0.0f){
				gamepadcross_down_key = KeyCode.LeftArrow;
				gamepadcross_down = true;
			}
		}else{
			gamepadcross_vertical = Input.GetAxis("Vertical");
			gamepadcross_horizontal = Input.GetAxis("Horizontal");
			if(gamepadcross_vertical == 0.0f && gamepadcross_horizontal == 0.0f){
				gamepadcross_down = false;
			}
			// KeyCode.None is 0, so this clears any recorded direction after one interval.
			if(gamepadcross_down_key != 0){
				gamepadcross_down_key = KeyCode.None;
			}
		}
		
	}
	
	static bool GPDown(){
		return (gamepadcross_down_key == KeyCode.DownArrow);
	}
	static bool GPUp(){
		return (gamepadcross_down_key == KeyCode.UpArrow);
	}
	static bool GPLeft(){
		return (gamepadcross_down_key == KeyCode.LeftArrow);
	}
	static bool GPRight(){
		return (gamepadcross_down_key == KeyCode.RightArrow);
	}
	
	
	static Action cl;


}

}
