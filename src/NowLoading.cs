using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The black screen over a scene, on an object with a UI Image: FadeIn clears it, FadeOut covers the
/// screen, each over time seconds.
/// </summary>
public class NowLoading : MonoBehaviour {
	public float time = 0.5f;
	private float alpha;
	private float to;

	public void FadeIn(){
		alpha = 1f;
		to = 0f;
	}
	public void FadeOut(){
		to = 1f;
	}

	void Update(){
		alpha = Mathf.MoveTowards(alpha, to, Time.deltaTime / time);
		GetComponent<Image>().color = new Color(0f, 0f, 0f, alpha);
	}
}
