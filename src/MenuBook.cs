/*
 * Book screen, driven one frame per exe call until isEnd. Cell 0 of each row of the item or enemy
 * table is read as an id, and that id indexes GameData's found flags. At most 16 rows show from
 * the current scroll offset.
 */
using UnityEngine;
using ShiroMini;

//図鑑
/// <summary>
/// The book: page 0 the items, page 1 the enemies, in table order; what was found or beaten shows
/// its name, the rest "？？？". Left and right turn the page, up and down scroll.
/// </summary>
public class MenuBook {

	private Graphics g;
	private MySound s;
	private GameData gd;
	private Keys k;
	private Library l;

	private Image[] img ;

	/// <summary>
	/// 0 shows the item table and 1 the enemy table. Either left or right flips between them.
	/// </summary>
	private int page = 0;
	/// <summary>
	/// Index of the first of the 16 rows shown.
	/// </summary>
	private int shift = 0;

	private tips_Doja5_draw tDd = new tips_Doja5_draw();
	private tips_Doja3_work tDw = new tips_Doja3_work();
	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	private bool on = true;

	public MenuBook(Graphics g,MySound s,GameData gd,Keys k){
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
		string[][] t = table();
		if( k.SOFT1() || k.num1() ){
			s.se(1);
			end();
		}else if( k.Left() || k.Right() ){
			s.se(2);
			// Resetting the scroll matters because the two tables can differ in length.
			page = 1 - page;
			shift = 0;
		}else if( k.Up() ){
			s.se(2);
			if(shift > 0) shift--;
		}else if( k.Down() ){
			s.se(2);
			// Stops when the last row is on screen: with 20 rows, shift runs from 0 to 4. A table
			// of 16 rows or fewer never scrolls.
			if(shift + 16 < t.Length) shift++;
		}
	}

	private string[][] table(){
		if(page == 0) return l.item;
		return l.enemy;
	}
	/// <summary>
	/// The id is used directly as the index into bookItem or bookEnemy, so each table id must be
	/// within the bounds of that array.
	/// </summary>
	private bool found(int id){
		if(page == 0) return gd.bookItem[id];
		return gd.bookEnemy[id];
	}

	public void draw(){
		string[][] t = table();
		int n = 0;
		// Counts every row in the table for the header, not just the rows on screen.
		for(int i=0;i<t.Length;i++){
			if(found(tCw.parse(t[i][0]))) n++;
		}

		tDd.setColor (g, 0x48, 0x48, 0x48);
		tDd.fillRect (g, 0, 0, 240, 240);

		tDd.drawImage(g,img[0],0,2);
		tDd.setColor(g,255,255,255);
		string[] sar = {"道具","モンスター"};
		tDd.drawString(g,"図鑑 "+sar[page]+" "+n+"/"+t.Length,3,16);

		for(int i=0;i<16 && i + shift < t.Length;i++){
			string[] row = t[i + shift];
			if(found(tCw.parse(row[0]))){
				tDd.setColor(g,255,255,255);
				tDd.drawString(g,row[1],8,47 + 12 * i);
			}else{
				tDd.setColor(g,150,150,150);
				tDd.drawString(g,"？？？",8,47 + 12 * i);
			}
		}

		tDd.unlock(g);
	}
}
