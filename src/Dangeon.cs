using UnityEngine;
using ShiroMini;
using UnityEngine.SceneManagement;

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

	/// <summary>
	/// Loads the scene the floor ended for. There are no story screens, so a story goes on to
	/// where it would lead: the dungeon when storyToDangeon is set, else home. A fall ends the run:
	/// the next one makes a new player. The game data is saved first.
	/// </summary>
	public static void AfterEnd(int nextScene){
		GameData gd = tempQVGA3_Canvas.gdStatic;
		if(gd.gameover){
			gd.gameover = false;
			gd.p = null;
		}
		if(nextScene == (int)NewDungeon.Map.NextScene.STORY){
			nextScene = (int)(gd.storyToDangeon ? NewDungeon.Map.NextScene.DUNGEON : NewDungeon.Map.NextScene.HOME);
		}
		gd.save();
		if(nextScene == (int)NewDungeon.Map.NextScene.DUNGEON){
			SceneManager.LoadScene(HomeCtr.DUNGEON_SCENE);
		}else{
			SceneManager.LoadScene(HomeCtr.HOME_SCENE);
		}
	}
}
