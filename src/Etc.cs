using UnityEngine;

/// <summary>
/// Helpers of the phone layer: frame pacing against the old 60 fps, the resource root and Java-style
/// array allocation.
/// </summary>
public class Etc {
	/// <summary>
	/// How many 60 fps ticks this frame stands for: 1 at 60 fps, 2 at 30 fps, never less than 1.
	/// </summary>
	public static int getFrameIncrement(){
		int x = (int)(Time.deltaTime * 60f + 0.5f);
		if(x < 1) x = 1;
		return x;
	}
	public static float getFrameIncrementF(){
		return Time.deltaTime * 60f;
	}

	/// <summary>
	/// Images and text of the phone game live under this folder of Resources.
	/// </summary>
	public static string getRootPath(){
		return "ShiroMini/res_fix/";
	}

	/// <summary>
	/// new int[a][b] in Java.
	/// </summary>
	public static int[][] newInt(int a,int b){
		int[][] x = new int[a][];
		for(int i=0;i<a;i++){
			x[i] = new int[b];
		}
		return x;
	}
	public static bool[][] newBool(int a,int b){
		bool[][] x = new bool[a][];
		for(int i=0;i<a;i++){
			x[i] = new bool[b];
		}
		return x;
	}
}
