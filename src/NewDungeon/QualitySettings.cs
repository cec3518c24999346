/*
 * Edits and applies graphics options kept in the shared SaveData. Show copies the saved values
 * onto five sliders, ButtonOK writes the sliders back and applies them through EnableData, and
 * ButtonCancel only hides the panel. EnableData is static and reads the save directly, so saved
 * settings can be applied without the panel being open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using My;

namespace NewDungeon{
public class QualitySettings : MonoBehaviour
{

	SaveData sd;
	
	public Slider post, resolution, framerate, level, tier;
	/// <summary>
	/// Four post-effect switches reduced to one slider step: 0 is all off, 2 is all on and 1 is the
	/// mixed preset.
	/// </summary>
	public class PostData{
		public bool anti;
		public bool depth;
		public bool aoss;
		public bool bloom;
		
		public PostData(){
			
		}
		public void SetInt(int x){
			if(x == 0){
				anti = depth = aoss = bloom = false;
			}else if(x == 2){
				anti = depth = aoss = bloom = true;
			}else{
				depth = false;
				aoss = true;
				anti = false;
				bloom = true;
			}
		}
		public int GetInt(){
			if(anti == true && depth == true && aoss == true && bloom == true)
				return 2;
			if(anti == false && depth == false && aoss == false && bloom == false)
				return 0;
			
			
			// Any mix returns 1, so a mix other than the preset still shows as the middle step and
			// becomes the preset after OK.
			return 1;
		}
	}

	void Start () {
		// The resolution row is hidden on non-phone devices, which matches EnableData changing
		// resolution only on phones.
		if(!MyWork.isPhone()){
			resolution.transform.parent.gameObject.SetActive(false);
		}
		sd = VelneroNewDungeon.sd;
	}
	public void Show(){
		sd = VelneroNewDungeon.sd;
		DataToUI();
		gameObject.SetActive(true);
	}
	void End(){
		gameObject.SetActive(false);
	}
	
	void Update () {
		
	}
	public void ButtonOK(){
		UIToData();
		EnableData();
		End();
		
	}
	public void ButtonCancel(){
		End();
	}
	
	void DataToUI(){
		post.value = sd.post.GetInt();
		resolution.value = sd.resolution_down ? 0 : 1;
		framerate.value = sd.framerate_down ? 0 : 1;
		level.value = LevelToInt(sd.quality_level);
		tier.value = (int)sd.tier;
	}
	void UIToData(){
		sd.post.SetInt((int)post.value);
		// Slider 0 means reduced resolution, and any value above 0 means full resolution.
		sd.resolution_down = (resolution.value > 0.0f) ? false : true;
		sd.framerate_down = (framerate.value > 0.0f) ? false : true;
		sd.quality_level = (int)IntToLevel((int)level.value);
		sd.tier = (GraphicsTier)(int)tier.value;
	}
	
	public static void EnableData(){
		SaveData sd = VelneroNewDungeon.sd;
		int post_int = sd.post.GetInt();
		// Step 0 turns off the whole post effect component instead of each model.
		if(post_int == 0){
			Map.postEffectStatic.enabled = false;
		}else{
			var profile = Map.postEffectStatic.profile;
			profile.antialiasing.enabled = sd.post.anti;
			profile.ambientOcclusion.enabled = sd.post.aoss;
			profile.depthOfField.enabled = sd.post.depth;
			if(sd.post.depth)
				Map.SetDepthOfField();
			profile.bloom.enabled = sd.post.bloom;
			
			Map.postEffectStatic.enabled = true ;
		}

		GameMain.SetBaseResolution();

		// Each branch runs only when the current resolution differs from the wanted one, so
		// calling again does not switch a second time.
		if(MyWork.isPhone()){
			if(sd.resolution_down && GameMain.IsDefaultResolution()){
				GameMain.SetHalfResolution();
			}else if(!sd.resolution_down && !GameMain.IsDefaultResolution()){
				GameMain.DefaultResolution();
			}
		}
		if(sd.framerate_down){
			MyWork.changeFramerateStatic(30);
		}else{
			MyWork.changeFramerateStatic(60);
		}
		
		UnityEngine.QualitySettings.SetQualityLevel(sd.quality_level);
		Graphics.activeTier = sd.tier;
	}
	
	/// <summary>
	/// Folds quality levels onto three slider steps: 1 to 4 give 1, 5 and above give 2, and 0 or
	/// below passes through. Together with IntToLevel, a saved 4 shows as 1 and is saved back as 3.
	/// </summary>
	int LevelToInt(int level){
		if(level > 0 && level < 5){
			return 1;
		}else if(level >= 5){
			return 2;
		}
		return level;
	}
	QualityLevel IntToLevel(int x){
		if(x == 1){
			x = 3;
		}else if(x == 2){
			x = 5;
		}
		return (QualityLevel)x;
	}



}


}
