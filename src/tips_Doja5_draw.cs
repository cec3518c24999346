using UnityEngine;
using ShiroMini;

/// <summary>
/// DoJa drawing helpers. Everything is drawn on the screen of commonCanvas.frame; the Graphics
/// passed in is the phone's drawing context and is only handed on. Strings use a 12 px font and y is
/// their baseline; a drawing is kept as what a player sees (text runs, filled rectangles, images),
/// and unlock shows the frame.
/// </summary>
public class tips_Doja5_draw {
	private int color = 0xffffff;
	private int alpha = 255;
	private bool flip;

	/// <summary>
	/// path is relative to the game's resource root and carries the phone file's extension, e.g.
	/// "img/home/back_dan.gif".
	/// </summary>
	public Image load_image(string path){
		int dot = path.LastIndexOf('.');
		if(dot > path.LastIndexOf('/')) path = path.Substring(0, dot);
		return Image.load_image(Etc.getRootPath() + path);
	}

	public void setColor(Graphics g,int r,int gg,int b){
		setColor(g, r, gg, b, 1f);
	}
	public void setColor(Graphics g,int r,int gg,int b,float a){
		color = (r << 16) | (gg << 8) | b;
		alpha = (int)(a * 255f);
	}

	public void fillRect(Graphics g,int x,int y,int w,int h){
		add("rect", x, y, w, h, null);
	}

	public void drawString(Graphics g,string s,int x,int y){
		add("text", x, y, 12 * s.Length, 12, s);
	}

	public void drawImage(Graphics g,Image img,int x,int y){
		drawImage(g, img, x, y, 0, 0, img.getWidth(), img.getHeight());
	}
	/// <summary>
	/// The w x h part of img at (sx,sy), drawn at (dx,dy).
	/// </summary>
	public void drawImage(Graphics g,Image img,int dx,int dy,int sx,int sy,int w,int h){
		drawScaledImage(g, img, dx, dy, w, h, sx, sy, w, h);
	}
	/// <summary>
	/// The sw x sh part of img at (sx,sy), drawn into dw x dh at (dx,dy).
	/// </summary>
	public void drawScaledImage(Graphics g,Image img,int dx,int dy,int dw,int dh,int sx,int sy,int sw,int sh){
		string s = img.path;
		if(flip) s = s + " (flipped)";
		add("image", dx, dy, dw, dh, s);
	}
	/// <summary>
	/// The whole image scaled by scale about its centre at (cx,cy).
	/// </summary>
	public void drawScaledImageC(Graphics g,Image img,int cx,int cy,float scale){
		int w = (int)(img.getWidth() * scale);
		int h = (int)(img.getHeight() * scale);
		drawScaledImage(g, img, cx - w / 2, cy - h / 2, w, h, 0, 0, img.getWidth(), img.getHeight());
	}

	/// <summary>
	/// Image draws after flipX are mirrored left to right until flipReset.
	/// </summary>
	public void flipX(Graphics g){
		flip = true;
	}
	public void flipReset(Graphics g){
		flip = false;
	}

	/// <summary>
	/// num in the digit cells of img, a strip of the ten digits 0-9 side by side, from (x,y) on.
	/// </summary>
	public void drawImageNum(Graphics g,Image img,int num,int x,int y){
		string s = string.Empty + num;
		int w = img.getWidth() / 10;
		add("text", x, y + img.getHeight(), w * s.Length, img.getHeight(), s);
	}
	/// <summary>
	/// num right-aligned in keta digit cells, the cells left of it blank.
	/// </summary>
	public void drawImageNumSpace(Graphics g,Image img,int num,int x,int y,int keta){
		string s = string.Empty + num;
		int w = img.getWidth() / 10;
		drawImageNum(g, img, num, x + (keta - s.Length) * w, y);
	}

	/// <summary>
	/// Ends the frame: what was drawn since the last unlock is now on the screen.
	/// </summary>
	public void unlock(Graphics g){
		commonCanvas c = commonCanvas.frame;
		c.shown = c.drawing;
		c.drawing = new System.Collections.Generic.List<commonCanvas.Drawn>();
	}

	private void add(string kind,int x,int y,int w,int h,string text){
		commonCanvas.Drawn d = new commonCanvas.Drawn();
		d.kind = kind;
		d.x = x;
		d.y = y;
		d.w = w;
		d.h = h;
		d.color = color;
		d.alpha = alpha;
		d.text = text;
		commonCanvas.frame.drawing.Add(d);
	}
}
