using System.Collections.Generic;

/// <summary>
/// java.util.Vector as the phone code uses it: an untyped list.
/// </summary>
public class Vector {
	private List<object> list = new List<object>();

	public void addElement(object o){
		list.Add(o);
	}
	public object elementAt(int index){
		return list[index];
	}
	public int size(){
		return list.Count;
	}
	public void removeAllElements(){
		list.Clear();
	}
}
