namespace ShiroMini {
/// <summary>
/// The phone's volume overlay, drawn while its volume keys changed the volume; nothing changes it here.
/// </summary>
public class commonVolumeDraw {
	public void draw(){
	}
}
}
