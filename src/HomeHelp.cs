/*
 * Shows the help pages: a scrolling table of contents of entries read from a tab-separated text
 * file, then a paged view of the chosen entry. HelpTextSet parses the file into HelpText objects,
 * each of which wraps its body into pages of 17 lines and keeps its own current page. exe redraws
 * only while paint is set; key handling sets it on each change and draw clears it.
 */
using UnityEngine;
using ShiroMini;

//ヘルプ
public class HomeHelp : HomeSubBase {

	private Graphics g;
	private MySound s;
	private GameData gd;
	private Keys k;
	private Library l;
	
	private commonVolumeDraw cv;

	private Image[] img ;
	private int fc;

	private string[][] data;
	/// <summary>
	/// Cursor row on screen, held in 0 to 16; the entry index is select + shift.
	/// </summary>
	private int select = 0;
	private int shift = 0;

	private int page = 0;

	private int scene = 0;

	private tips_Doja5_draw tDd = new tips_Doja5_draw();
	private tips_Doja3_work tDw = new tips_Doja3_work();

	private tips_CLDC1_work tCw = new tips_CLDC1_work();
	private tips_CLDC1_240 tC2 = new tips_CLDC1_240();

	private tips_txt_load ttl = new tips_txt_load();

	private bool on = true;
	private string title = "説明";
	/// <summary>
	/// Starts true so the first frame is drawn; a new state change that does not set it leaves the
	/// screen stale.
	/// </summary>
	private bool paint = true;

	private System.Collections.Generic.List<HelpText> helpTexts = new System.Collections.Generic.List<HelpText> ();

	private HelpTextSet helpSet;

	public HomeHelp(Graphics g,MySound s,GameData gd,Keys k, commonVolumeDraw cv){
		this.g = g;
		this.s = s;
		this.gd = gd;
		this.k = k;
		this.l = gd.l;
		this.cv = cv;


		string[] sar={"home/home_titlewin","dangeon/menu/supply/window"};
		this.img = new Image[sar.Length];
		for(int i=0;i<sar.Length;i++){
			img[i] = tDd.load_image("img/"+sar[i]+".gif");
		}

		this.helpSet = new HelpTextSet ();

		tDw.setSoftLabel(commonCanvas.frame,"戻る","");
	}


	public void exe(){
		if (!on) {
			return;
		}

		key();
		task();
		if (paint) {
			draw ();
		}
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
				end ();
			}
			if( k.Select() ){
				s.se(0);
				scene++;
				paint = true;
				tDw.setSoftLabel(commonCanvas.frame,"","目次");
			}else if( k.Up() ){
				s.se(2);
				paint = true;
				select--;
				if(select < 0){
					select = 0;
					if(select + shift > 0){
						shift--;
					}
				}
			}else if( k.Down() ){
				s.se(2);
				paint = true;
				select++;
				// The cursor stops at row 16 and further Down scrolls the list by one while
				// entries remain; row 17 still shows the entry after it.
				if(select > 16){
					select = 16;
					if(select + shift < helpSet.helps.Count-1){
						shift++;
					}
				}
			}
			if( k.Right() ){
			}else if( k.Left() ){
			}
		}else{
			if( k.SOFT2() || k.num1() ){
				s.se(1);
				scene = 0;
				// Each HelpText keeps its own page, so reopening an entry resumes where it was
				// left.
				page = 0;
				paint = true;
				tDw.setSoftLabel(commonCanvas.frame,"戻る","");
				title = "説明";
			}
			if( k.Right() ){
				s.se(2);
				paint = true;
				page ++;
				helpSet.helps[select + shift].addPage(1);
			}else if( k.Left() ){
				s.se(2);
				paint = true;
				helpSet.helps[select + shift].addPage(-1);
			}
		}
	}

	private void task(){

	}

	public void draw(){
		tDd.setColor (g, 0x48, 0x48, 0x48);
		tDd.fillRect (g, 0, 0, 240, 240);

		tDd.drawImage(g,img[0],0,2);
		tDd.setColor(g,255,255,255);
		tDd.drawString(g,title,3,16);

		if(scene == 0){
			for(int i=0;i<18;i++){
				// Draws up to 18 entries starting at shift, skipping indexes past the list.
				if(i + shift >= helpSet.helps.Count) continue;
				if(i == select){
					tDd.setColor(g,255,255,255);
				}else{
					tDd.setColor(g,190,190,190);
				}
				helpSet.helps[i + shift].drawTitle(g,tDd,8,35 + 12 * i);
			}
		}
		if(scene == 1){
			tDd.setColor(g,150,210,255);
			helpSet.helps[select + shift].draw(g,tDd);
		}

		cv.draw();
		tDd.unlock(g);
		paint = false;
	}

	private class HelpTextSet{
		public System.Collections.Generic.List<HelpText> helps = new System.Collections.Generic.List<HelpText>();

		public HelpTextSet(){
			MyWork mw = new MyWork ();
			string tale = LanguageData.GetTale ();
			string[] lines = mw.loadRText (Etc.getRootPath() + "data/helpData2"+tale).Split ('\n');

			System.Collections.Generic.List<string> strs = new System.Collections.Generic.List<string>();
			string hlpText = "";
			string hlpTitle = "";
			for (int i = 0; i < lines.Length; i++) {
				if(lines[i].Trim().Length < 1) continue;
				// Lines with "//" anywhere are dropped, not only those starting with it.
				if(lines[i].indexOf("//") >= 0) continue;

				string[] splitted = lines[i].Split ('\t');

				// Column 0 equal to 0 starts an entry titled by column 1; the inner loop gathers
				// following non-zero lines as its body. int.Parse throws if column 0 is not a
				// number.
				if (int.Parse (splitted [0]) == 0) {

					//テキスト一括作成処理
					hlpText = "";
					hlpTitle = splitted[1];
					for(int j=i+1;j<lines.Length;j++){
						if(lines[j].Trim().Length < 1) continue;
						if(lines[j].indexOf("//") >= 0) continue;
						splitted = lines[j].Split ('\t');

						if (int.Parse (splitted [0]) == 0) {
							// Sets i so the outer loop's i++ lands on the next header; rows "0 A",
							// "1 x", "1 y", "0 B" give entry A with body "x\ny\n", then B starts.
							i = j-1;
							break;
						}

						if(splitted[1].Length > 1){
							splitted[1] = splitted[1].Trim();
						}

						hlpText = hlpText + splitted[1] + "\n";
					}

					HelpText help = new HelpText(hlpText);
					help.setTitle(hlpTitle);
					helps.Add( help );
				}
			}
		}
	}

	private class HelpText {
		private System.Collections.Generic.List<Text> texts = new System.Collections.Generic.List<Text>();
		public string title = "";

		private int page = 0;

		private char sep = '\n';
		private int charNum = 19;
		private int pageRow = 17;
		

		public HelpText(string data){
			string[] rows = data.Split(sep);

			Text text = new Text();
			for (int i = 0; i < rows.Length; i++) {
				// Each source row is cut into 19-character pieces, then passed through
				// splitNumAdjustment.
				string[] toStrs = MyWork.splitNum(rows[i],charNum);
				toStrs = MyWork.splitNumAdjustment(toStrs);

				for(int j=0;j<toStrs.Length;j++){
					// A new page starts once 17 lines are stored, so 40 lines become pages of 17,
					// 17 and 6.
					if(text.strs.Count >= pageRow){
						texts.Add(text);
						text = new Text();
					}

					text.strs.Add(toStrs[j]);
				}
			}
			if (text.strs.Count >= 1) {
				texts.Add(text);
			}
		}

		public void setTitle(string title){
			this.title = title;
		}

		/// <summary>
		/// Clamped to the pages that exist.
		/// </summary>
		public void addPage(int x){
			page += x;
			if(page < 0){
				page = 0;
			}else if(page >= texts.Count){
				page = texts.Count - 1;
			}
		}

		public void drawTitle(Graphics g,tips_Doja5_draw tDd,int x,int y){
			tDd.drawString(g,title,x,y);
		}

		public void draw(Graphics g,tips_Doja5_draw tDd){
			for(int i=0;i<texts[page].strs.Count;i++){
				// 12 px spacing from y 40 puts the 17th line at 232 on the 240 px screen.
				tDd.drawString(g,texts[page].strs[i],5,40+12*i);
			}
		}

		private class Text{
			public System.Collections.Generic.List<string> strs = new System.Collections.Generic.List<string>();
		}
	}
}
