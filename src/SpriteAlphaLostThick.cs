using UnityEngine;

public class SpriteAlphaLostThick : SpriteAlphaLost
{
	Material m;
	bool initok;

	public float thickness=1f;
	public Color color = Color.white;
	
	//--------------
	public void Init(float thick,Color c)
	{
		// The first call wins, so a value set by SwordBlur.Init before Start is not overwritten by
		// Start's own call.
		if (initok)
			return;
		initok = true;

		thickness = thick;
		color = c;
	}
	void  Start ()
	{
		Init (thickness,color);

		base.Start();
		// Reading material gives this renderer its own instance, so setting _Thickness does not
		// change other sprites sharing the material.
		m = r.material;
		m.SetFloat ("_Thickness", thickness);
		r.color = color;
	}
	
	// Update is called once per frame
	void  Update ()
	{
		base.Update ();
	}

	// The renderer's own material instance goes with the sprite.
	void  OnDestroy ()
	{
		Destroy (m);
	}
}
