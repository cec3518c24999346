using UnityEngine;
using ShiroMini;

public class MenuItem {

	public MenuItem(Graphics g,MySound so,GameData gd,Keys k){
	}

	public void exe(){
	}

	public bool isEnd(){
		return true;
	}
}
