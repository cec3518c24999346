using UnityEngine;
using ShiroMini;

public class MenuBook {

	public MenuBook(Graphics g,MySound so,GameData gd,Keys k){
	}

	public void exe(){
	}

	public bool isEnd(){
		return true;
	}
}
