/// <summary>
/// DoJa work helpers: the soft key labels.
/// </summary>
public class tips_Doja3_work {
	public void setSoftLabel(commonCanvas frame,string soft1,string soft2){
		frame.softLabel[0] = soft1;
		frame.softLabel[1] = soft2;
	}
}
