/// <summary>
/// The floor maker: digs a maze by walking at random from the middle, so every floor cell joins
/// the others.
/// </summary>
public class tip_AutoMero {

	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	private int[] mukiX = { 0, -1, 0, 1 };
	private int[] mukiY = { 1, 0, -1, 0 };

	/// <summary>
	/// A w x h map, map[x][y], 0 wall and 1 floor, walls all round. per: percent of the inner
	/// cells made floor. room: percent of turns that dig a room (3x3 or 5x5) around the digger.
	/// straight: percent of steps that go on the same way.
	/// </summary>
	public int[][] make2(int w,int h,int per,int room,int straight){
		int[][] map = Etc.newInt(w, h);
		int max = (w - 2) * (h - 2) * per / 100;
		int x = w / 2;
		int y = h / 2;
		int muki = tCw.random(4);
		int floorNum = dig(map, x, y);
		while(floorNum < max){
			if(!tCw.kakuritu(straight)){
				muki = tCw.random(4);
				if(tCw.kakuritu(room)){
					int r = tCw.random(2) + 1;
					for(int i=-r;i<=r;i++){
						for(int j=-r;j<=r;j++){
							floorNum += dig(map, x + i, y + j);
						}
					}
				}
			}
			// 外周の手前で向きを変える
			if(x + mukiX[muki] < 1 || x + mukiX[muki] > w - 2 || y + mukiY[muki] < 1 || y + mukiY[muki] > h - 2){
				muki = tCw.random(4);
				continue;
			}
			x += mukiX[muki];
			y += mukiY[muki];
			floorNum += dig(map, x, y);
		}
		return map;
	}

	/// <summary>
	/// Floor at x,y inside the walls; 1 when it was not floor before.
	/// </summary>
	private int dig(int[][] map,int x,int y){
		if(x < 1 || y < 1 || x > map.Length - 2 || y > map[0].Length - 2 || map[x][y] == 1){
			return 0;
		}
		map[x][y] = 1;
		return 1;
	}
}
