using UnityEngine;

/// <summary>
/// Destroys its object time seconds after it starts.
/// </summary>
public class TimeDestroy : MonoBehaviour {
	public float time = 1f;

	void Start () {
		Destroy( gameObject, time );
	}
}
