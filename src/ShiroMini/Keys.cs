using UnityEngine;

namespace ShiroMini {
/// <summary>
/// The phone keys as the screens read them: the presses that commonCanvas.processEvent collected
/// are taken at the first read of a frame, so one key may be asked for several times in that frame.
/// </summary>
public class Keys {
	private int frame = -1;
	private int trg;

	private bool push(int key){
		if(frame != Time.frameCount){
			frame = Time.frameCount;
			trg = commonCanvas.frame.keyTrg;
			commonCanvas.frame.keyTrg = 0;
		}
		return (trg & (1 << key)) != 0;
	}

	public bool Select(){
		return push(Display.KEY_SELECT);
	}
	public bool num1(){
		return push(Display.KEY_1);
	}
	public bool SOFT1(){
		return push(Display.KEY_SOFT1);
	}
	public bool SOFT2(){
		return push(Display.KEY_SOFT2);
	}
	public bool Up(){
		return push(Display.KEY_UP);
	}
	public bool Down(){
		return push(Display.KEY_DOWN);
	}
	public bool Left(){
		return push(Display.KEY_LEFT);
	}
	public bool Right(){
		return push(Display.KEY_RIGHT);
	}
}
}
