/*
 * Runs the dungeon-entry screen of the home menu as a per-frame state machine: each exe call reads
 * keys, moves the scene field between main menu, floor picker, fade wait, unlock prompt and unlock
 * banner, then redraws the whole screen. Entering a dungeon works by writing gd.dangeonF and
 * gd.homeToDangeon and then clearing on, so the owner must poll isEnd and act on those fields. The
 * 3D-mode flags live in the save data of the scene's "GameData" object and are persisted through
 * that object's save.
 */
using UnityEngine;
using ShiroMini;

public class HomeDan : HomeSubBase {

	private Graphics g;
	private MySound s;
	private GameData gd;
	private Keys k;
	private Library l;
	
	private commonVolumeDraw cv;

	private Image[] img ;
	private int fc;

	/// <summary>
	/// Screen states: 0 main menu, 1 floor picker, 2 and 3 fade-out then leave, 5 medal unlock
	/// prompt, 6 and 7 unlock banner.
	/// </summary>
	private int scene = 0;

	/// <summary>
	/// Menu row 0 to 4; rows 2 and 3 are the added-dungeon entries and are skipped while
	/// gd.addDangeon is 0. In the floor picker, 1 edits gd.selectF and any other value edits
	/// gd.selectF2.
	/// </summary>
	private int select = 0;

	private tips_Doja5_draw tDd = new tips_Doja5_draw();
	private tips_Doja3_work tDw = new tips_Doja3_work();

	private tips_CLDC1_work tCw = new tips_CLDC1_work();
	private tips_CLDC1_240 tC2 = new tips_CLDC1_240();

	global::NewDungeon.SaveData sd;
	My.GameData mgd;
	private bool on = true;

	private float efWait;

	private string[] menulist;
	private string d3_des;
	/// <summary>
	/// 0 highlights yes and 1 highlights no in the unlock prompt.
	/// </summary>
	private int d3_unlock_carsol;

	public HomeDan(Graphics g,MySound s,GameData gd,Keys k, commonVolumeDraw cv){
		this.g = g;
		this.s = s;
		this.gd = gd;
		this.k = k;
		this.l = gd.l;
		this.cv = cv;

		string[] sar={"home/home_titlewin","home/window_dangeon_f","home/back_dan"};
		this.img = new Image[sar.Length];
		for(int i=0;i<sar.Length;i++){
			img[i] = tDd.load_image("img/"+sar[i]+".gif");
		}

		this.mgd = GameObject.Find ("GameData").GetComponent<My.GameData> ();
		this.sd = mgd.sd;

		tDw.setSoftLabel(commonCanvas.frame,"戻る","");

		// Reaching floor 50 unlocks 3D mode for free, with no medal spent, and the screen opens
		// straight on the unlock banner.
		if (!sd.newDungeonModeUnLock && gd.fMax >= 50) {
			Unlock3Dmode(false);
			scene = 6;
		}

		// The labels embed fMax and fMax2 as they are at construction; they are built once, so
		// later floor changes show only on a newly made screen.
		menulist = new string[]{
			Localize.GetLocalize("最新階へ") + gd.fMax + "F",
			"階を選択する",
			Localize.GetLocalize("追加ダンジョン最新") + gd.fMax2 + "F",
			"追加ダンジョン階選択",
			Localize.GetLocalize("3Dﾓｰﾄﾞ") + "    on    off"
		};


		if (!sd.newDungeonModeUnLock) {
			d3_des = "50Fまで到達orメダル1枚で解放！";
		}else{
			d3_des = "右左でon off 切り替え";
		}

	}


	/// <summary>
	/// Meant to be called once per frame; after end it does nothing.
	/// </summary>
	public void exe(){
		if (!on) {
			return;
		}

		key();
		task();
		draw();
		fc++;
		tCw.sleepWait(0);
	}
	private void end(){
		on = false;
	}
	public bool isEnd(){
		return !on;
	}
	private void key(){
		// While the unlock prompt is open, soft key 1 and key 1 do not leave the screen; there,
		// key 1 only cancels the prompt. In the floor picker key 1 only goes back to the menu.
		if (scene != 5) {
			if (k.SOFT1() || (k.num1() && scene != 1)) {
				end ();
			}
		}

		if(scene == 0){
			if( k.Select() ){
				s.se(0);
				if( select == 0 || select == 2 ){
					if(select == 0){
						gd.dangeonF = gd.fMax;
					}else if(gd.addDangeon == 1 && select == 2){
						//追加ダンジョン
						gd.dangeonF = gd.fMax2;
					}
					// Row 0 enters at the highest reached floor, row 2 at the highest
					// added-dungeon floor.
					gd.homeToDangeon = true;
					end ();
				}else if(select == 4){
					//3d mode
					if(!sd.newDungeonModeUnLock){
						// Only reached while locked; with the mode unlocked, Select on this row
						// does nothing and Left or Right toggles it instead.
						if(gd.medal < 1){
							d3_des = "メダルを持ってない！";
							return;
						}
						scene = 5;
					}

				}else{
					// Rows 1 and 3 open the floor picker.
					scene++;
					tDw.setSoftLabel(commonCanvas.frame,"戻る","ｷｬﾝｾﾙ");
				}
			}else if( k.Up() ){
				s.se(2);
				select--;

				// Skips the hidden rows: moving up from 4 lands on 3 and is pulled to 1.
				if(select >= 2 && select <= 3 && gd.addDangeon == 0){
					select = 1;
				}

				if(select < 0) select = 4;
			}else if( k.Down() ){
				s.se(2);
				select++;

				// Moving down from 1 lands on 2 and jumps to 4.
				if(select >= 2 && select <= 3 && gd.addDangeon == 0){
					select = 4;
				}

				if(select >= 5) select = 0;
			}else if( k.Left() || k.Right() ){
				if(select != 4) return;
				if(!sd.newDungeonModeUnLock) return;

				s.se(2);
				sd.newDungeonMode = !sd.newDungeonMode;
			}


		}else if(scene == 1){

			if( k.SOFT2() || k.num1() ){
				s.se(1);
				tDw.setSoftLabel(commonCanvas.frame,"戻る","");
				scene = 0;
			}
			if( k.Select() ){
				s.se(0);
				if(select == 1){
					gd.dangeonF = gd.selectF;
				}else if(gd.addDangeon == 1 && select == 3){
					//追加ダンジョン
					gd.dangeonF = gd.selectF2;
				}
				gd.homeToDangeon = true;
				end ();
			}else if( k.Up() ){
				s.se(2);
				if(select == 1){
					gd.selectF++;
					// Main floors stay in 1..fMax, added floors in 201..fMax2.
					if(gd.selectF > gd.fMax) gd.selectF = gd.fMax;
				}else{
					gd.selectF2++;
					if(gd.selectF2 > gd.fMax2) gd.selectF2 = gd.fMax2;
				}
			}else if( k.Down() ){
				s.se(2);
				if(select == 1){
					gd.selectF--;
					if(gd.selectF < 1) gd.selectF = 1;
				}else{
					gd.selectF2--;
					if(gd.selectF2 < 201) gd.selectF2 = 201;
				}
			}else if( k.Right() ){
				// Right lowers the floor by 10 and Left raises it, both clamped; selectF 5 minus
				// 10 gives -5, which becomes 1.
				s.se(2);
				if(select == 1){
					gd.selectF-=10;
					if(gd.selectF < 1) gd.selectF = 1;
				}else{
					gd.selectF2-=10;
					if(gd.selectF2 < 201) gd.selectF2 = 201;
				}
			}else if( k.Left() ){
				s.se(2);
				if(select == 1){
					gd.selectF+=10;
					if(gd.selectF > gd.fMax) gd.selectF = gd.fMax;
				}else{
					gd.selectF2+=10;
					if(gd.selectF2 > gd.fMax2) gd.selectF2 = gd.fMax2;
				}
			}
		}else if(scene == 2){
			NowLoading n = GameObject.Find("GameCtr").GetComponent<GameMain>().nowloading;
			n.FadeOut();
			scene ++;
			// A half-second wait, counted down with frame time in scene 3, lets the fade play
			// before the screen ends.
			efWait = 0.5f;
		}else if(scene == 3){
			efWait -= Time.deltaTime;
			if(efWait > 0f) return;
			gd.homeToDangeon = true;
			end ();
			scene ++;
		}else if(scene == 5){
			//3d mode解放要請中
			if( k.Select() ){
				s.se(0);
				// Cursor 0 means yes: the medal is spent and the banner shown; otherwise it
				// returns to the menu unchanged.
				if(d3_unlock_carsol == 0){
					Unlock3Dmode(true);
					scene = 6;
				}else{
					scene = 0;
				}
			}else if( k.Left() || k.Right() ){
				s.se(2);
				d3_unlock_carsol = d3_unlock_carsol == 0?1:0;
			}else if(k.num1()){
				s.se(1);
				scene = 0;
			}
		}else if(scene == 6){
			// Plays the unlock sound once; scene 7 then holds the banner until Select.
			global::NewDungeon.Map.SE(global::NewDungeon.Map.PATH_SOUND_SE + "supply");
			scene++;
		}else if(scene == 7){
			if( k.Select() ){
				scene = 0;
			}
		}
	}

	private bool NewDungeon(){
		 return GameObject.Find ("GameData").GetComponent<My.GameData> ().sd.newDungeonMode;
	}

	/// <summary>
	/// medal is true only when the player pays, which also spends one medal and calls gd.save; both
	/// paths store the flag through mgd.save.
	/// </summary>
	private void Unlock3Dmode(bool medal){
		if (medal) {
			gd.addMedal(-1);
			gd.save();
		}
		sd.newDungeonModeUnLock = true;
		d3_des = "右左でon off 切り替え";
		mgd.save();
	}

	private void task(){

	}

	public void draw(){
		string[] sar = new string[2]{"",""};

		// 5 by 5 tiles of 48 px cover the 240 by 240 screen.
		for(int j=0;j<5;j++){
			for(int i=0;i<5;i++){
				tDd.drawImage(g,img[2],i*48,j*48);
			}
		}

		tDd.drawImage(g,img[0],0,2);
		tDd.setColor(g,255,255,255);
		tDd.drawString(g,"ダンジョン",3,16);

		tDd.drawImage(g,img[1],(240-img[1].getWidth())/2,89);

		if(scene == 0){
			// The bar top is 12 px above the text y of the same row (106+12*i), so bar and label
			// move together.
			drawSelect(45,94+select*12,150,12);

			for(int i=0;i<2;i++){
				if(!sd.newDungeonModeUnLock){
					tDd.setColor(g,30,30,30);
				}else if( (i == 0 && sd.newDungeonMode) || (i == 1 && !sd.newDungeonMode)){
					tDd.setColor(g,100,200,255);
				}else{
					tDd.setColor(g,30,30,35);
				}

				// The on and off boxes sit at x 101 and 149 on row 4 (y 142 is 94+4*12); dark grey
				// while locked, blue for the active setting.
				tDd.fillRect(g,101+i*4*12,142,36,12);
			}

			if(select == 4){
				tDd.setColor(g,30,30,35);
				tDd.fillRect(g,0,224,240,16);

				tDd.setColor(g,255,255,255);
				tDd.drawString(g,d3_des,5,236);
			}

			tDd.setColor(g,255,255,255);
			for(int i=0;i<menulist.Length;i++){
				// Hidden rows are skipped but keep their slots, so row 4 stays at y 154 and lines
				// up with select 4.
				if(gd.addDangeon == 0 && i >= 2 && i <= 3) continue;
				if(i == 4 && !sd.newDungeonModeUnLock){
					tDd.setColor(g,150,150,150);
				}else{
					tDd.setColor(g,255,255,255);
				}
				tDd.drawString(g,menulist[i],53,106+12*i);
			}
		}else if(scene == 1){
			int f = gd.selectF;
			if(select == 3)f = gd.selectF2;
			sar = new string[]{f+"F","↑↓で±1","←→で±10"};

			tDd.setColor(g,255,255,255);
			for(int i=0;i<sar.Length;i++){
				tDd.drawString(g,sar[i],53,106+12*i);
			}
		}else if(scene == 5){
			tDd.setColor(g,30,30,35);
			tDd.fillRect(g,0,108,240,24);

			tDd.setColor(g,255,255,255);
			tDd.drawString(g,"メダル1枚で解放しますか？",5,120);

			if(d3_unlock_carsol==0){
				tDd.setColor(g,255,255,255);
			}else{
				tDd.setColor(g,100,100,100);
			}
			tDd.drawString(g,"はい",120,132);

			if(d3_unlock_carsol==1){
				tDd.setColor(g,255,255,255);
			}else{
				tDd.setColor(g,100,100,100);
			}
			tDd.drawString(g,"いいえ",168,132);
		}else if(scene >= 6 && scene <=7 ){
			tDd.setColor(g,30,30,35);
			tDd.fillRect(g,0,114,240,12);

			tDd.setColor(g,255,100,100);
			tDd.drawString(g,"3Dモードが解放されました！",5,126);
		}



		cv.draw();
		tDd.unlock(g);
	}

	/// <summary>
	/// Two rects, one 1 px narrower and one 1 px shorter, leave the four corner pixels unfilled,
	/// giving rounded corners.
	/// </summary>
	private void drawSelect(int x,int y,int w,int h){
		tDd.setColor(g,83, 128, 255);
		tDd.fillRect(g,x,y+1,w,h-2);
		tDd.fillRect(g,x+1,y,w-2,h);
	}
}
