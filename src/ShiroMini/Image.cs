using UnityEngine;

namespace ShiroMini {
/// <summary>
/// An image of the phone game, held as the Texture2D loaded from Resources.
/// </summary>
public class Image {
	public string path;
	public Texture2D tex;

	/// <summary>
	/// path is a Resources path without extension.
	/// </summary>
	public static Image load_image(string path){
		Image img = new Image();
		img.path = path;
		img.tex = (Texture2D)MyWork.loadRStatic(path);
		return img;
	}

	public int getWidth(){
		return tex.width;
	}
	public int getHeight(){
		return tex.height;
	}
}
}
