/// <summary>
/// CLDC helpers of the phone game: random numbers (drawn through UnityEngine.Random, so a seeded
/// run repeats), probability, number parsing and string splitting.
/// </summary>
public class tips_CLDC1_work {

	/// <summary>
	/// 0 to n-1.
	/// </summary>
	public int random(int n){
		return UnityEngine.Random.Range(0, n);
	}
	/// <summary>
	/// 0 to n-1, like random.
	/// </summary>
	public int random2(int n){
		return random(n);
	}
	/// <summary>
	/// True with a chance of x percent: 100 or more always, 0 or less never.
	/// </summary>
	public bool kakuritu(int x){
		return random(100) < x;
	}

	public int abs(int x){
		if(x < 0) return -x;
		return x;
	}

	public int parse(string s){
		return Integer.parseInt(s);
	}
	public int[] parse(string[] s){
		int[] x = new int[s.Length];
		for(int i=0;i<s.Length;i++){
			x[i] = parse(s[i]);
		}
		return x;
	}

	/// <summary>
	/// Every piece between separators, empty ones included.
	/// </summary>
	public string[] split(string s,string sep){
		return s.Split(new string[]{sep}, System.StringSplitOptions.None);
	}

	// The phone loop slept here after each frame; the engine paces the frames now.
	public void sleepWait(int ms){
	}
}
