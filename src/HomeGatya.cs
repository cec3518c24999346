/*
 * Runs the gacha screen: the player pays 200 gold or one medal, watches a short animation and
 * receives a random item from the item table into storage. Each exe call handles keys, advances
 * the scene (0 choose, 1 a 20-frame animation, 2 roll and store the item, 3 wait for the result
 * message to be dismissed), then redraws. The cost is taken on Select, before the roll, and
 * gd.save runs only after the item is stored. PikaPika draws the pulsing sparkles behind the menu,
 * timed by frame time rather than frame count.
 */
using UnityEngine;
using ShiroMini;

public class HomeGatya : HomeSubBase {

	private Graphics g;
	private MySound s;
	private GameData gd;
	private Keys k;
	private Library l;
	
	private commonVolumeDraw cv;

	private Image[] img;
	private Image[] img_num;

	private int fc;

	private int scene = 0;

	private int select = 0;

	private tips_Doja5_draw tDd = new tips_Doja5_draw();
	private tips_Doja3_work tDw = new tips_Doja3_work();

	private tips_CLDC1_work tCw = new tips_CLDC1_work();
	private tips_CLDC1_240 tC2 = new tips_CLDC1_240();

	private bool on = true;

	/// <summary>
	/// Price of the normal draw, also shown in its menu label.
	/// </summary>
	private int gold = 200;
	/// <summary>
	/// Slide positions of img[3] and img[4]; draw moves them toward targets chosen by select, a
	/// fixed step per frame.
	/// </summary>
	private int takoX = 56;
	private int takoX2 = 240;
	/// <summary>
	/// Divides the slide distances with integer division, so 139/5 gives 27 px per frame.
	/// </summary>
	private int takoF = 5;

	private int count = 0;

	private Item item;

	/// <summary>
	/// on_mes decides whether the message is drawn; mes sets mes_c to 40, and it is only ever
	/// zeroed again by key handling.
	/// </summary>
	private bool on_mes = false;
	private string mes_s = "";
	private int mes_c = 0;

	PikaPika pikapika;

	public HomeGatya(Graphics g,MySound s,GameData gd,Keys k, commonVolumeDraw cv){
		this.g = g;
		this.s = s;
		this.gd = gd;
		this.k = k;
		this.l = gd.l;
		this.cv = cv;

		string[] sar={"home/home_titlewin","dangeon/menu/supply/window","home/home_money","home/penzo_silver","home/penzo_gold","home/back_gatya"};
		this.img = new Image[sar.Length];
		for(int i=0;i<sar.Length;i++){
			img[i] = tDd.load_image("img/"+sar[i]+".gif");
		}
		sar = new string[]{"dangeon/num6x10"};
		this.img_num = new Image[sar.Length];
		for(int i=0;i<img_num.Length;i++){
			img_num[i] = tDd.load_image("img/"+sar[i]+".gif");
		}

		tDw.setSoftLabel(commonCanvas.frame,"戻る","");

		this.pikapika = new PikaPika(g,tDd);

	}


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
		if(scene == 0){
			if( k.SOFT1() || k.num1() ){
				// The first back press after a message only zeroes mes_c and leaves the message
				// drawn; the next press leaves the screen.
				if(mes_c > 0){
					mes_c = 0;
					s.se(1);
					return;
				}
				end ();
			}
			if( k.Select() ){
				s.se(0);
				// While a message shows, Select only hides it, so buying needs another press.
				if(on_mes){
					on_mes = false;
					mes_c = 0;
					return;
				}
				// When gd.isHaveItem is false nothing is spent and only a message appears.
				if(gd.isHaveItem()){
					if(select == 0){
						if(gd.gold >= gold){
							gd.addGold(-gold);
							scene++;
						}else{
							mes("ゴールドが足りない！");
						}
					}else if(select == 1){
						if(gd.medal >= 1){
							gd.addMedal(-1);
							scene++;
						}else{
							mes("メダルを持ってない！");
						}
					}
				}else{
					mes("鞄も倉庫もいっぱいだ！");
				}

			}
			if( k.Up() ){
				s.se(2);
				select--;
				if(select < 0) select = 1;
			}else if( k.Down() ){
				s.se(2);
				select++;
				if(select > 1) select = 0;
			}
		}else if(scene == 1){
		}else if(scene == 3){
			if( k.Select() ){
				s.se(0);
				if(on_mes){
					on_mes = false;
					mes_c = 0;
					return;
				}
			}
		}
	}

	private void task(){
		if(scene == 0){
		}else if(scene == 1){
			// 20 frames of animation; during them draw bobs the figure for the chosen draw.
			count++;
			if(count >= 20){
				count = 0;
				scene++;
			}
		}else if(scene == 2){
			getItem();
			// The save after this also records the gold or medal spent back in scene 0.
			gd.addSoko2(new Item(gd,item));
			mes(l.getItemS(item,1) + Localize.GetLocalize("が出てきた！！"));
			scene ++;
			gd.save();
		}else if(scene == 3){
			// Returns to the menu only after Select clears on_mes.
			if(!on_mes){
				scene = 0;
			}
		}else if(scene == 4){
		}
	}

	public void draw(){
		string work = "";
		string[] sar = new string[2]{"",""};

		for(int j=0;j<5;j++){
			for(int i=0;i<5;i++){
				tDd.drawImage(g,img[5],i*48,j*48);
			}
		}

		int pX;
		int pY;
		int t_off = 0;
		int s_off = 0;

		pX = 0;
		pY = 0;

		if(scene == 1){
			// fc%8 < 4 lifts the chosen figure 6 px for 4 of every 8 frames.
			if(select == 0 && fc%8 < 4){
				t_off = -6;
			}
			if(select == 1 && fc%8 < 4){
				s_off = -6;
			}
		}

		tDd.drawImage(g,img[3],takoX,165-img[3].getHeight()+t_off);
		tDd.drawImage(g,img[4],takoX2,165-img[4].getHeight()+s_off);

		// With select 1, img[4] moves 240, 208 ... 48, then 16 clamped to 41, and img[3] steps by
		// 36 from 57 until past -127, ending at -159; with select 0 the first frame takes img[3]
		// from 56 to 83, clamped to 57.
		if(select == 0){
			if(takoX < 57){
				takoX += 139/takoF;
				if(takoX > 57){
					takoX = 57;
				}
			}
			if(takoX2 < 240){
				takoX2 += (200-23)/takoF;
			}
		}else{
			if(takoX > -127){
				takoX -= 184/takoF;
			}
			if(takoX2 > 41){
				takoX2 -= 161/takoF;
				if(takoX2 < 41) takoX2 = 41;
			}
		}

		pikapika.draw ();

		tDd.drawImage(g,img[0],0,2);
		tDd.setColor(g,255,255,255);
		tDd.drawString(g,"ガチャペンゾ",3,16);

		tDd.drawImage(g,img[1],(240- img[1].getWidth())/2,167);

		drawSelect (42, 184+12*select, 155, 12);

		tDd.setColor(g,255,255,255);
		tDd.drawString(g,Localize.GetLocalize("ガチャ") + " " + gold + "G" ,54,195);
		tDd.drawString(g,"レアガチャ メダル1枚",54,207);

		// Only the top half of the money image is drawn; gold and medal counts go at y 7 and 19.
		tDd.drawImage(g,img[2],155,3,0,0,img[2].getWidth(),img[2].getHeight()/2);
		tDd.drawImageNumSpace(g,img_num[0],gd.gold,173,7,8);
		tDd.drawImageNumSpace(g,img_num[0],gd.medal,173,19,8);

		if(on_mes){
			tDd.setColor(g,61,63,66,0.5f);
			tDd.fillRect(g, 0, 112, 240, 16);

			tDd.setColor(g,255,255,255);
			work = mes_s;
			// Centres assuming 12 px per character: a 10-character message starts at x 60.
			tDd.drawString(g,work,(240-12*work.Length)/2,126);
		}

		cv.draw();
		tDd.unlock(g);
	}

	private void drawSelect(int x,int y,int w,int h){
		tDd.setColor(g,83, 128, 255);
		tDd.fillRect(g,x,y+1,w,h-2);
		tDd.fillRect(g,x+1,y,w-2,h);
	}

	private void mes(string str){
		on_mes = true;
		mes_s = str;
		mes_c = 40;
	}

	private void getItem(){
		// Normal draw: when kakuritu(5) is true it uses the rare pool; otherwise it rerolls random
		// table rows until one passes the floor rules. tf is column 5, compared with fMax and
		// fMax2; rows with 0 there never come from this loop.
		if(select == 0){
			if(tCw.kakuritu(5)){
				getItemR();
			}else{
				item = null;
				while(item == null){
					int ran = tCw.random(l.item.Length);
					int tf = tCw.parse(l.item[ran][5]);
					if(tf > 0){
						// When kakuritu(40) passes, any row whose tf is already reached can come
						// out; otherwise, or if unreached, the tier rules below decide.
						if(tCw.kakuritu(40)){
							//通常でもでることがある
							bool b_fmax = false;
							if(gd.addDangeon == 0){
								if(tf <= gd.fMax){
									b_fmax = true;
								}
							}else{
								if(tf <= 200 && tf <= gd.fMax){
									b_fmax = true;
								}else if(tf > 200 && tf <= gd.fMax2){
									b_fmax = true;
								}
							}
							if(b_fmax){
								item = new Item(gd,tCw.parse(l.item[ran][0]),1);
								break;
							}
						}

						//メイン武器防具

						if(gd.addDangeon == 0){
							// Main dungeon only: tf must be at least fMax and within a cap set by
							// fMax: under 70 up to 100, 70 to 99 up to 140, 100 to 169 up to 200,
							// else 240. With fMax 80, tf 120 passes.
							if( tf >= gd.fMax){
								if(gd.fMax < 100){
									if(gd.fMax < 70){
										if(tf <= 100){
											item = new Item(gd,tCw.parse(l.item[ran][0]),1);
										}
									}else if(tf <= 140){
										item = new Item(gd,tCw.parse(l.item[ran][0]),1);
									}
								}else if(gd.fMax < 170){
									if(tf <= 200){
										item = new Item(gd,tCw.parse(l.item[ran][0]),1);
									}
								}else{
									if(tf <= 240){
										item = new Item(gd,tCw.parse(l.item[ran][0]),1);
									}
								}
							}
						//追加ダンジョン
						}else{
							// Added dungeon: below fMax2 270 any tf at or above fMax2 qualifies;
							// from 270 on, any tf of 250 or more.
							if(gd.fMax2 < 270){
								if( tf >= gd.fMax2){
									item = new Item(gd,tCw.parse(l.item[ran][0]),1);
								}
							}else if(gd.fMax2 >= 270 && tf >= 250 ){
								item = new Item(gd,tCw.parse(l.item[ran][0]),1);
							}
						}
					}
				}
			}
		}else{
			getItemR();
		}
	}

	/// <summary>
	/// Rare pool: rerolls until a row has column 5 equal to 0 and id not 249, plus column 4 equal
	/// to 0 and column 6 at most 1 in the main dungeon, or column 6 at most 2 with the added
	/// dungeon.
	/// </summary>
	private void getItemR(){
		item = null;
		while(item == null){
			int ran = tCw.random(l.item.Length);
				if(	tCw.parse(l.item[ran][5]) == 0 ){
					if(gd.addDangeon == 0){
						if(tCw.parse(l.item[ran][0]) != 249 && tCw.parse(l.item[ran][4]) == 0 && tCw.parse(l.item[ran][6]) <= 1){
							item = new Item(gd,tCw.parse(l.item[ran][0]),1);
						}
					}else{
						if(tCw.parse(l.item[ran][0]) != 249 && tCw.parse(l.item[ran][6]) <= 2){
							item = new Item(gd,tCw.parse(l.item[ran][0]),1);
						}
					}
				}
		}
	}
}

/// <summary>
/// Sparkles are placed once at construction around a centre point; after drawOff(true), draw shows
/// none of them.
/// </summary>
class PikaPika {
	Image img;

	Graphics g;
	tips_Doja5_draw tDd;

	bool drawoff;

	System.Collections.Generic.List<Pika> list=new System.Collections.Generic.List<Pika>();

	public PikaPika(Graphics g,tips_Doja5_draw tdd){
		init(g,tdd,120,120,60,15,10);
	}

	public PikaPika(Graphics g,tips_Doja5_draw tdd,int x,int y,int rangee,int noarea,int pikaNum){
		init (g,tdd,x,y,rangee,noarea,pikaNum);
	}

	private void init(Graphics g,tips_Doja5_draw tdd,int x,int y,int rangee,int noarea,int pikaNum){
		this.g = g;
		tDd = tdd;

		img = tdd.load_image("img/home/pika.png");

		makePikas (x,y,rangee,noarea,pikaNum);
	}

	private void makePikas(int x,int y,int rangee,int noarea,int pikaNum){
		for (int i = 0; i < pikaNum; i++) {
			// Each sparkle gets its own start delay of 0 to 0.5 s so they do not pulse together.
			Pika p = new Pika(img,x + range(rangee,noarea),y + range(rangee,noarea), Random.Range (0f, 0.5f));
			list.Add(p);
		}
	}

	public void draw(){
		if (drawoff)
			return;
		foreach (Pika p in list) {
			p.draw (g, tDd);
		}
	}

	public void drawOff(bool b){
		drawoff = b;
	}

	/// <summary>
	/// Returns an offset of at least noarea, below about noarea+1.1*(range-noarea), with a random
	/// sign; defaults give 15 to 64 px. Axes are drawn apart, so no sparkle lies within 15 px of
	/// the centre's row or column.
	/// </summary>
	private int range(float range,float noarea){
		float ran = Random.Range (0f, 1.1f * (range-noarea));
		if (Random.Range (0, 100) < 50) {
			return (int)-(ran + noarea);
		} else {
			return (int)(ran + noarea);
		}
	}

	class Pika{
		Image img;

		float scale = 1f;
		float scaletimec;
		int dir = 1;
		float scaletime = 0.2f;
		float minscale = 0.2f;

		int x;
		int y;
		float dilay;

		public Pika(Image img,int x,int y,float dilay){
			this.img = img;
			this.x = x;
			this.y = y;
			this.dilay = dilay;
		}

		public void draw(Graphics g,tips_Doja5_draw tDd){
			// Nothing is drawn until the delay runs out.
			if(dilay > 0f){
				dilay -= Time.deltaTime;
				if(dilay > 0f) return;
			}

			// Draws with the scale set on the previous call, then updates it: shrinking from 1 to
			// 0.2 over 0.2 s while dir is 1, growing back while -1; scaletimec 0.1 gives 0.6.
			tDd.drawScaledImageC (g, img, x, y, scale);
			if (dir == 1) {
				scale = (1f - minscale) * ((scaletime - scaletimec) / scaletime) + minscale;
			} else {
				scale = (1f - minscale) * ((scaletimec) / scaletime) + minscale;
			}
			scaletimec += Time.deltaTime;
			if (scaletimec < scaletime)
				return;
			scaletimec = 0f;
			dir *= -1;
		}
	}
}
