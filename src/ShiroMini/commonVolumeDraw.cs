namespace ShiroMini {
/// <summary>
/// The phone drew its sound volume over each screen while the volume keys changed it. Those keys
/// are not on this keyboard and nothing changes the volume here, so there is nothing to draw.
/// </summary>
public class commonVolumeDraw {
	public void draw(){
	}
}
}
