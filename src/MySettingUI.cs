/*
 * On Windows standalone builds, makes the canvas scaler match height only.
 */
using UnityEngine;

public class MySettingUI : MonoBehaviour {

	public UnityEngine.UI.CanvasScaler canvas;

	void Start () {
		if( Application.platform == RuntimePlatform.WindowsPlayer ){
			canvas.matchWidthOrHeight = 1f;
		}
	}

	void Update () {
	}
}
