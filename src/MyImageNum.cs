/*
 * Draws an integer from a strip texture holding ten equal-width digit cells, copying one cell per
 * digit side by side through MyDraw.drawCopy. load must run before any draw because img is set
 * only there.
 */
using UnityEngine;

public class MyImageNum : MonoBehaviour {

	Texture img;
	MyWork w = new MyWork();
	MyDraw d = new MyDraw();

	void Start(){
	}

	void Update(){
	}
	
	public void load( string name ){
		img = (Texture)w.loadR( name );
	}

	public void draw( int num, float x, float y ){		
		string c = string.Empty+num;
		int k = c.Length;
		// Each cell is a tenth of the texture width, so digit n's cell starts at x = nw*n.
		int nw = img.width/10;
		for( int i=0; i<k; i++ ){
			int n = int.Parse( c.Substring(i,1) );
			d.drawCopy( img, x+nw*i,y, nw*n, 0, nw, img.height );
		}
	}

	public void draw( int num, float x, float y, int keta ){		
		string c = string.Empty+num;
		int k = c.Length;
		int nw = img.width/10;
		for( int i=0; i<keta; i++ ){
			// Leading positions beyond the number's length stay blank, e.g. 42 with keta 4 draws
			// '4' at slot 2 and '2' at slot 3; longer numbers show only their last keta digits.
			if( keta-i>k ){
				continue;
			}
			int n = int.Parse( c.Substring(k-(keta-i),1) );
			d.drawCopy( img, x+nw*i,y, nw*n, 0, nw, img.height );
		}
	}
	
	public void drawZero( int num, float x, float y, int keta ){
		string c = string.Empty+num;
		int k = c.Length;
		int nw = img.width/10;
		for( int i=0; i<keta; i++ ){
			int n = 0;
			// Here leading positions draw digit 0 instead, so 42 with keta 4 shows 0042.
			if( keta-i>k ){
			}else{
				n = int.Parse( c.Substring(k-(keta-i),1) );
			}

			d.drawCopy( img, x+nw*i,y, nw*n, 0, nw, img.height );
		}
	}
}
