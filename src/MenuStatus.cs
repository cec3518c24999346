/*
 * Status screen, read-only. Each frame, draw rebuilds twelve text lines from the player and
 * GameData, and select, key 1 or soft key 1 closes the screen.
 */
using UnityEngine;
using ShiroMini;

//ステータス
/// <summary>
/// The player: level, HP, SP, experience, the four stats with equipment and buffs, what is
/// equipped, the floor and the score. Any key of select, 1 or soft 1 goes back.
/// </summary>
public class MenuStatus {

	private Graphics g;
	private MySound s;
	private GameData gd;
	private Keys k;
	private Library l;

	private Image[] img ;

	private tips_Doja5_draw tDd = new tips_Doja5_draw();
	private tips_Doja3_work tDw = new tips_Doja3_work();
	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	private bool on = true;

	public MenuStatus(Graphics g,MySound s,GameData gd,Keys k){
		this.g = g;
		this.s = s;
		this.gd = gd;
		this.k = k;
		this.l = gd.l;

		this.img = new Image[]{tDd.load_image("img/home/home_titlewin.gif")};

		tDw.setSoftLabel(commonCanvas.frame,"戻る","");
	}

	public void exe(){
		if (!on) {
			return;
		}

		key();
		draw();
		tCw.sleepWait(0);
	}
	private void end(){
		on = false;
	}
	public bool isEnd(){
		return !on;
	}
	private void key(){
		// Unlike the other menus, select also closes this one, since the screen has nothing to
		// choose.
		if( k.SOFT1() || k.num1() || k.Select() ){
			s.se(1);
			end();
		}
	}

	public void draw(){
		ShiroMapChara p = gd.p;
		// The player's values are read fresh each frame, so changes made elsewhere show on the
		// next draw.
		string[] sar = {
			p.name+"  Lv"+p.lv,
			"HP "+p.hp+"/"+p.hpMax+"  SP "+p.sp+"/"+p.spMax,
			"EXP "+p.exp+"  NEXT "+(l.getExpNext(p.lv)-p.expN),
			Localize.GetLocalize("力")+" "+p.getPower()+"  "+Localize.GetLocalize("守")+" "+p.getGard(),
			Localize.GetLocalize("魔")+" "+p.getGardm()+"  "+Localize.GetLocalize("探")+" "+p.getSerch(),
			"剣 "+name(p.equipSword),
			"盾 "+name(p.equipShield),
			"手 "+name(p.equipGrove),
			"魔 "+name(p.equipMagic[0]),
			"魔 "+name(p.equipMagic[1]),
			"魔 "+name(p.equipMagic[2]),
			gd.dangeonF+"F  "+Localize.GetLocalize("スコア")+" "+gd.score
		};

		tDd.setColor (g, 0x48, 0x48, 0x48);
		tDd.fillRect (g, 0, 0, 240, 240);

		tDd.drawImage(g,img[0],0,2);
		tDd.setColor(g,255,255,255);
		tDd.drawString(g,"ステータス",3,16);

		// Twelve lines at 12-pixel steps run from y 47 to y 179.
		for(int i=0;i<sar.Length;i++){
			tDd.drawString(g,sar[i],8,47 + 12 * i);
		}

		tDd.unlock(g);
	}

	/// <summary>
	/// Empty equipment slots show as "-".
	/// </summary>
	private string name(Item it){
		if(it == null) return "-";
		return l.getItemS(it,1)+" Lv"+it.lv;
	}
}
