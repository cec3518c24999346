using UnityEngine;
using ShiroMini;

public class MenuStatus {

	public MenuStatus(Graphics g,MySound so,GameData gd,Keys k){
	}

	public void exe(){
	}

	public bool isEnd(){
		return true;
	}
}
