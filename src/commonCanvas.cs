using System.Collections.Generic;

/// <summary>
/// The phone's canvas: the 240x240 screen that tips_Doja5_draw draws on, the labels of the two soft
/// keys, and the key events that Keys reads. frame is the one canvas now shown.
/// </summary>
public class commonCanvas {
	public static int EVENT_TYPE_DOWN = 0;
	public static int EVENT_TYPE_UP = 1;

	public static commonCanvas frame = new commonCanvas();

	/// <summary>
	/// Soft key 1 (left) and soft key 2 (right); "" hides a label.
	/// </summary>
	public string[] softLabel = {"",""};

	/// <summary>
	/// What is being drawn now, and what the last unlock put on the screen. The shown list stays
	/// until the next unlock, so a screen that repaints only on change keeps its picture.
	/// </summary>
	public List<Drawn> drawing = new List<Drawn>();
	public List<Drawn> shown = new List<Drawn>();

	/// <summary>
	/// Keys pressed since Keys last read them, one bit per Display key code.
	/// </summary>
	public int keyTrg;

	/// <summary>
	/// A press marks the key; a release needs nothing more, since the screens read presses only.
	/// </summary>
	public static void processEvent(int type,int param){
		if(type == EVENT_TYPE_DOWN){
			frame.keyTrg |= 1 << param;
		}
	}

	/// <summary>
	/// One thing drawn: "text" (a string or a number drawn with digit images, y its baseline),
	/// "rect" (a filled rectangle) or "image" (text holds the image path).
	/// </summary>
	public class Drawn {
		public string kind;
		public int x;
		public int y;
		public int w;
		public int h;
		public int color;
		public int alpha;
		public string text;
	}
}
