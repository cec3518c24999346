using UnityEngine;

public class BoxBurst : MonoBehaviour {

	public void Init( Texture2D tex, int num, int power ){
	}
}
