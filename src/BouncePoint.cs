using UnityEngine;

public class BouncePoint : MonoBehaviour {

	public void Init( int point, Color color, float speed ){
	}
}
