/*
 * Keeps an ordered list of name/value string pairs. Each setter turns its value into a string and
 * appends a pair: ints as decimal text, bools as "1"/"0", string and int arrays joined with
 * commas, and bool arrays as a run of digits. The getters find the first pair with the name and
 * parse it back. getSavesData flattens all pairs into one ';'-separated string, and setSavesData
 * rebuilds the list from such a string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MyHash
{
		
	/// <summary>
	/// Each entry is a two-element array, [0] the name and [1] the value, kept in insertion order.
	/// </summary>
	List<string[]> data = new List<string[]>();

	/***
	 * set
	 * 
	 * 追加できる型はstring、stringの配列、int、intの配列。
	 * いずれも経由でstringにする。
	 *
	 */
	
	public void set( string name, string dd ){
		string[] c = {name,dd};
		// Appends without looking for the name, so setting a name twice keeps both entries and
		// lookups still return the earlier one.
		data.Add( c );
	}
	public void set( string name, int x ){
		set( name, string.Empty+x );
	}
	public void setB( string name, bool b ){
		int c=0;
		if( b ){
			c=1;
		}		
		set( name, string.Empty+c );
	}
	/// <summary>
	/// Each element becomes one character, e.g. {true,false,true} stores "101"; getBA reads it back
	/// one digit per element.
	/// </summary>
	public void setB( string name, bool[] b ){
		string c = string.Empty;
		for( int i=0; i<b.GetLength(0); i++ ){
			if( b[i] ){
				c=c+"1";
			}else{
				c=c+"0";
			}
		}
		set( name, c );
	}
	/// <summary>
	/// No trailing comma is added, e.g. {"a","b"} stores "a,b" and {"a"} stores "a".
	/// </summary>
	public void set( string name, string[] dd ){
		string dde=string.Empty;
		for( int i=0; i<dd.GetLength(0); i++ ){
			dde = dde + dd[i];
			if( i<dd.GetLength(0)-1 ){
				dde = dde+ ",";
			}
		}
	
		set( name, dde );
	}
	public void set( string name, int[] x ){
		string xx=string.Empty;
		for( int i=0; i<x.GetLength(0); i++ ){
			xx = xx + string.Empty + x[i];
			if( i<x.GetLength(0)-1 ){
				xx = xx + ",";
			}
		}
		set( name, xx );
	}
	
	/***
	 * isName
	 */
	
	public bool isName( string name ){
		string s = getS(name);
		if( s==null ){
			return false;
		}else{
			return true;
		}
	}
	
	/***
	 * get
	 * 
	 * int,bool,配列を取得したい場合はそっちの型で取得。
	 * stringはもちろん、配列、intも実際にstringに入れている。
	 */
	public string getS( string name ){
		// Linear scan; the first entry whose name matches wins.
		foreach (string[] a in data){
			if( a[0].Equals(name) ){
				return a[1];
			}
		}
		return null;
	}
		
	public int get( string name ){
		// int.Parse throws when the name is absent (null) or when the value is not a single
		// integer, such as a joined array.
		return int.Parse( getS(name) );
	}
	
	public bool getB( string name ){
		// Only exactly 1 maps to true; every other integer gives false.
		int x = get( name );
		if( x==1 ){
			return true;
		}else{
			return false;
		}
	}
	
	public bool[] getBA( string name ){
		string s = getS(name);
		ArrayList getA = new ArrayList();
		for( int i=0; i<s.Length; i++ ){
			// Any nonzero digit counts as true.
			int x = int.Parse(s.Substring(i,1));
			if( x==0 ){
				getA.Add(false);
			}else{
				getA.Add(true);
			}
		}
		bool[] arr = new bool[getA.Count];
		for( int i=0; i<arr.GetLength(0); i++ ){
			arr[i] = (bool)getA[i];
		}
		return arr;
	}
	
	public string[] getsS( string name ){
		string s = string.Empty;
		foreach (string[] a in data){
			if( a[0].Equals(name) ){
				s = a[1];
				break;
			}
		}
		// s starts as empty, not null, so a missing name and an empty stored value both return
		// null.
		if( s==null || s.Length==0 ){
			return null;
		}
		string[] xx = s.Split( new char[] { ',' } );
		return xx;
	}
	
	public int[] gets( string name ){
		string s = getS(name);
		if( s==null ){
			return null;
		}
		
		// For example, a stored "3,-1" parses to {3,-1}.
		string[] xx = s.Split( new char[] { ',' } );
		int[] xi = new int[xx.GetLength(0)];
		for( int i=0; i<xi.GetLength(0); i++ ){
			xi[i] = int.Parse( xx[i] );
		}
		
		return xi;
	}

	public string getSavesData(){
		string sd = string.Empty;
		for( int i=0; i<data.Count; i++ ){
			string[] a = data[i];
			// Pairs (a,1),(b,2) give "a;1;b;2", with no trailing ';'.
			sd = sd + a[0] + ";" + a[1];
			if( i<data.Count-1 ){
				sd = sd+";";
			}
		}
		return sd;
	}

	/// <summary>
	/// Drops all current entries first. The input splits into ';' parts taken two by two; an empty
	/// string gives an empty store.
	/// </summary>
	public void setSavesData( string dd ){
		data.Clear();
		string[] d = dd.Split( new char[] { ';' } );
		// The i+1 bound drops an odd trailing part that has no value after it.
		for( int i=0; i+1<d.GetLength(0); i+=2 ){
			string[] a = { d[i], d[i+1] };
			data.Add( a );
		}
	}
	
}
