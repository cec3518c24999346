/*
 * Supply list screen. The constructor gathers, once, every item-table row whose column 12 parses
 * above 0. Each frame then counts and lists those rows, 14 at a time, marking the ones whose id is
 * set in gd.supplyComp.
 */
using UnityEngine;
using ShiroMini;

//調達
/// <summary>
/// The supplies: every item that a supply asks for (item table column 12), brought or not yet.
/// Up and down scroll.
/// </summary>
public class MenuSupply {

	private Graphics g;
	private MySound s;
	private GameData gd;
	private Keys k;
	private Library l;

	private Image[] img ;

	/// <summary>
	/// Holds the matching rows themselves (string arrays), in table order. It is not rebuilt, so
	/// the list is fixed for the life of the screen.
	/// </summary>
	private Vector v = new Vector();
	private int shift = 0;

	private tips_Doja5_draw tDd = new tips_Doja5_draw();
	private tips_Doja3_work tDw = new tips_Doja3_work();
	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	private bool on = true;

	public MenuSupply(Graphics g,MySound s,GameData gd,Keys k){
		this.g = g;
		this.s = s;
		this.gd = gd;
		this.k = k;
		this.l = gd.l;

		string[] sar={"home/home_titlewin","dangeon/menu/supply/window"};
		this.img = new Image[sar.Length];
		for(int i=0;i<sar.Length;i++){
			// Index 0 is the title bar and index 1 the notice window drawn under it.
			img[i] = tDd.load_image("img/"+sar[i]+".gif");
		}

		for(int i=0;i<l.item.Length;i++){
			// Only a value above 0 counts, so 0 or a negative value leaves the item off the list.
			if(tCw.parse(l.item[i][12]) > 0) v.addElement(l.item[i]);
		}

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
		}else if( k.Up() ){
			s.se(2);
			if(shift > 0) shift--;
		}else if( k.Down() ){
			s.se(2);
			// Stops once the last row is visible: with 18 rows, shift runs from 0 to 4.
			if(shift + 14 < v.size()) shift++;
		}
	}

	public void draw(){
		int n = 0;
		for(int i=0;i<v.size();i++){
			// Cell 0 is parsed as the id and used as the index into supplyComp.
			if(gd.supplyComp[tCw.parse(((string[])v.elementAt(i))[0])]) n++;
		}

		tDd.setColor (g, 0x48, 0x48, 0x48);
		tDd.fillRect (g, 0, 0, 240, 240);

		tDd.drawImage(g,img[0],0,2);
		tDd.setColor(g,255,255,255);
		tDd.drawString(g,"調達 "+n+"/"+v.size(),3,16);

		// Centred horizontally on the 240-pixel screen; the rows below start at y 83 to leave room
		// for it.
		tDd.drawImage(g,img[1],(240-img[1].getWidth())/2,24);
		tDd.drawString(g,"鞄に入れると調達完了",30,52);

		for(int i=0;i<14 && i + shift < v.size();i++){
			string[] row = (string[])v.elementAt(i + shift);
			if(gd.supplyComp[tCw.parse(row[0])]){
				tDd.setColor(g,255,255,255);
				tDd.drawString(g,row[1]+" 調達済",8,83 + 12 * i);
			}else{
				tDd.setColor(g,150,150,150);
				tDd.drawString(g,row[1],8,83 + 12 * i);
			}
		}

		tDd.unlock(g);
	}
}
