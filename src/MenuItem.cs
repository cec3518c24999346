/*
 * Bag screen, called once a frame through exe. Up and down move a cursor that wraps over all
 * BAG_MAX slots, and a 16-row window follows the cursor. Select sorts the item by group2:
 * equipment is swapped with what the player has on, consumables are handed to the dungeon through
 * gd.useItem before the screen closes, and anything else is refused with a message.
 */
using UnityEngine;
using ShiroMini;

//道具
/// <summary>
/// The bag: up and down choose an item, select uses it (the screen ends and the dungeon uses
/// gd.useItem) or equips it (what was equipped goes into its slot). Keys, orbs and revival items
/// work by themselves and are not used here.
/// </summary>
public class MenuItem {

	private Graphics g;
	private MySound s;
	private GameData gd;
	private Keys k;
	private Library l;

	private Image[] img ;

	/// <summary>
	/// Index of the cursor's bag slot, from 0 to BAG_MAX-1.
	/// </summary>
	private int select = 0;
	private int shift = 0;
	/// <summary>
	/// The last result line, drawn at the bottom; it stays until the next equip or refusal replaces
	/// it.
	/// </summary>
	private string mes = "";

	private tips_Doja5_draw tDd = new tips_Doja5_draw();
	private tips_Doja3_work tDw = new tips_Doja3_work();
	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	private bool on = true;

	public MenuItem(Graphics g,MySound s,GameData gd,Keys k){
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
		if( k.SOFT1() || k.num1() ){
			s.se(1);
			end();
			return;
		}
		if( k.Up() ){
			s.se(2);
			select--;
			// Wraps around: up from slot 0 goes to the last slot.
			if(select < 0) select = GameData.BAG_MAX-1;
		}else if( k.Down() ){
			s.se(2);
			select++;
			if(select >= GameData.BAG_MAX) select = 0;
		}else if( k.Select() ){
			Item it = gd.bag[select];
			if(it == null) return;
			// Equipment kinds are group2 10 to 13. Values 7 to 9 (keys, orbs, revival items) fall
			// through to the refusal.
			if(it.group2 >= Item.GE_POWER){
				s.se(0);
				// 魔法は空いている枠へ、空きがなければ1つ目と入れ替え
				int slot = 0;
				// Walking down from the end, the last empty slot found is the lowest one. If no
				// slot is empty, slot stays 0.
				for(int i=gd.p.equipMagic.Length-1;i>=0;i--){
					if(gd.p.equipMagic[i] == null) slot = i;
				}
				// Whatever equip returns replaces the chosen item in the same bag slot.
				gd.bag[select] = gd.p.equip(it,slot);
				mes = l.getItemS(it,1)+Localize.GetLocalize("を装備した！");
				NewDungeon.Map.ChangeActiveSkill();
			}else if(it.group2 <= 6){
				s.se(0);
				gd.useItem = it;
				gd.removeItemBag(it);
				end();
			}else{
				s.se(1);
				mes = Localize.GetLocalize("ここでは使えない！");
			}
		}
		// 16行ずつ表示
		if(select < shift) shift = select;
		if(select > shift + 15) shift = select - 15;
	}

	public void draw(){
		tDd.setColor (g, 0x48, 0x48, 0x48);
		tDd.fillRect (g, 0, 0, 240, 240);

		tDd.drawImage(g,img[0],0,2);
		tDd.setColor(g,255,255,255);
		tDd.drawString(g,"道具",3,16);

		for(int i=0;i<16;i++){
			Item it = gd.bag[i + shift];
			// The highlight is drawn before the null check, so an empty selected slot is still
			// marked.
			if(i + shift == select){
				tDd.setColor(g,83, 128, 255);
				tDd.fillRect(g,5,24 + 12 * i,230,12);
			}
			if(it == null) continue;
			tDd.setColor(g,255,255,255);
			tDd.drawString(g,l.getItemS(it,1)+" Lv"+it.lv,8,35 + 12 * i);
		}

		tDd.setColor(g,255,255,255);
		tDd.drawString(g,mes,5,236);

		tDd.unlock(g);
	}
}
