/// <summary>
/// A search spot: what searching it may turn up, drawn from the floor's pool of search items.
/// </summary>
public class SerchPoint {
	public int mapX;
	public int mapY;

	private GameData gd;
	private Item[] items;
	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	public SerchPoint(GameData gd,Item[] items,int x,int y){
		this.gd = gd;
		this.items = items;
		this.mapX = x;
		this.mapY = y;
	}

	/// <summary>
	/// One try, and one more for every 50 points of the searcher's search; each try finds an item
	/// of the pool half the time. null when nothing is found.
	/// </summary>
	public Item[] serch(ShiroMapChara mc){
		Vector v = new Vector();
		int n = 1 + mc.getSerch() / 50;
		for(int i=0;i<n;i++){
			if(items.Length > 0 && tCw.kakuritu(50)){
				v.addElement(new Item(gd, items[tCw.random(items.Length)]));
			}
		}
		if(v.size() == 0) return null;
		Item[] a = new Item[v.size()];
		for(int i=0;i<a.Length;i++){
			a[i] = (Item)v.elementAt(i);
		}
		return a;
	}
}
