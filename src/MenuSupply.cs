using UnityEngine;
using ShiroMini;

public class MenuSupply {

	public MenuSupply(Graphics g,MySound so,GameData gd,Keys k){
	}

	public void exe(){
	}

	public bool isEnd(){
		return true;
	}
}
