using UnityEngine;
using ShiroMini;

/// <summary>
/// What stays of the phone game's dungeon screen: the phone context its menus draw with, the
/// boss of this floor beaten or not, and where to go when a floor ends.
/// </summary>
public class Dangeon {
	public static Graphics gStatic;
	public static MySound soStatic;
	public static GameData gdStatic;
	public static Keys keyStatic;

	private static bool killed;

	public static void KilledBossReset(){
		killed = false;
	}
	public static void killedBoss(){
		killed = true;
	}
	public static bool isKilledBoss(){
		return killed;
	}

	public static void AfterEnd(int nextScene){
	}
}
