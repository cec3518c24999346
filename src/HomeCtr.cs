using UnityEngine;
using UnityEngine.SceneManagement;
using ShiroMini;
using NewDungeon;

/// <summary>
/// Runs one home screen of the phone layer: makes what the screens take (sound with the three menu
/// sounds, the game data, keys, the volume overlay), feeds the keys from VelneroInput's select,
/// cancel and directions, calls the screen's exe once a frame until it ends, and then saves both
/// game data and goes to the dungeon if the screen chose a floor.
/// </summary>
public class HomeCtr : MonoBehaviour {
	public enum Sub {
		DAN,
		GATYA,
		HELP
	}
	public Sub sub;

	public static string DUNGEON_SCENE = "NewDungeon";
	public static string HOME_SCENE = "Home";

	private MySound s;
	private GameData gd;
	private Keys k;
	private commonVolumeDraw cv;
	public HomeSubBase home;

	void Start(){
		commonCanvas.frame = new commonCanvas();
		if(tempQVGA3_Canvas.gdStatic == null){
			tempQVGA3_Canvas.gdStatic = new GameData();
		}
		gd = tempQVGA3_Canvas.gdStatic;

		s = PhoneSound(gameObject);
		k = new Keys();
		cv = new commonVolumeDraw();
		VelneroInput.Enable();

		// The screens draw on commonCanvas's screen; the phone's Graphics is only handed on, null
		// as the dungeon hands it.
		if(sub == Sub.DAN){
			home = new HomeDan(null, s, gd, k, cv);
		}else if(sub == Sub.GATYA){
			home = new HomeGatya(null, s, gd, k, cv);
		}else{
			home = new HomeHelp(null, s, gd, k, cv);
		}
	}

	void Update(){
		if(home.isEnd()) return;

		VelneroInput.Loop();
		PhoneKeys();

		home.exe();

		if(home.isEnd()){
			GameObject.Find("GameData").GetComponent<My.GameData>().save();
			gd.save();
			if(gd.homeToDangeon){
				gd.homeToDangeon = false;
				SceneManager.LoadScene(DUNGEON_SCENE);
			}
		}
	}

	/// <summary>
	/// The phone screens' sound on g: sound 0 is select, 1 cancel and 2 the cursor, as the screens
	/// play them.
	/// </summary>
	public static MySound PhoneSound(GameObject g){
		MySound s = g.AddComponent<MySound>();
		s.init();
		string se = Map.PATH_SHIRO_SOUND_SE;
		s.seLoad(new string[]{se + "select", se + "cancel", se + "carsol"});
		return s;
	}

	/// <summary>
	/// Select, cancel and the directions of VelneroInput as phone key events (the dungeon's menu
	/// screens take them too).
	/// </summary>
	public static void PhoneKeys(){
		key(VelneroInput.Select(), Display.KEY_SELECT);
		key(VelneroInput.Cancel(), Display.KEY_1);
		key(VelneroInput.Up(), Display.KEY_UP);
		key(VelneroInput.Down(), Display.KEY_DOWN);
		key(VelneroInput.Left(), Display.KEY_LEFT);
		key(VelneroInput.Right(), Display.KEY_RIGHT);
	}

	private static void key(bool down,int displayKey){
		if(down) commonCanvas.processEvent(commonCanvas.EVENT_TYPE_DOWN, displayKey);
	}
}
