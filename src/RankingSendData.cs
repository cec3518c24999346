/// <summary>
/// Counts sent with the ranking: times fallen and enemies beaten.
/// </summary>
public class RankingSendData {
	private static RankingSendData data;

	public int op_over;
	public int op_kill;

	public static RankingSendData getRankingSendData(){
		if(data == null){
			data = new RankingSendData();
		}
		return data;
	}
}
