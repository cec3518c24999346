using UnityEngine;

public class SpriteAlphaLost : MonoBehaviour
{
	protected SpriteRenderer r;
	float c;

	public float lifetime = 0.2f;

	// Use this for initialization
	protected void  Start ()
	{
		r = GetComponent<SpriteRenderer> ();
	}

	// Update is called once per frame
	protected void  Update ()
	{
		c += Time.deltaTime;
		if (c >= lifetime) {
			// Clamping before the alpha step makes the final frame draw at alpha 0; Destroy only
			// takes effect after this frame, so r is still usable.
			c = lifetime;
			Destroy (gameObject);
		}
		Color col = r.color;
		// Linear fade from 1 to 0 over lifetime, e.g. lifetime 0.2 and c 0.05 gives alpha 0.75.
		col.a = (lifetime - c) / lifetime;
		r.color = col;
	}

}
