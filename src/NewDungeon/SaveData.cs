/*
 * Holds persisted player settings with their defaults: reduced resolution on, quality level 3,
 * graphics tier 2 and all post effects off. The quality settings panel reads and writes these
 * values.
 */
using UnityEngine;

namespace NewDungeon{
public class SaveData {
	public int attack_skill_master_point = 0;
	public bool framerate_down;
	public bool resolution_down = true;
	public QualitySettings.PostData post = new QualitySettings.PostData();
	public int quality_level = 3;
	public UnityEngine.Rendering.GraphicsTier tier = UnityEngine.Rendering.GraphicsTier.Tier2;
	public KeyCode[] gamepad_keys = InputKey.GamePad.button_keycode;
	public bool newDungeonModeUnLock;
	public bool newDungeonMode;
	public bool customize_rotatelock;
	public DeviceOrientation customize_rotatelock_orientation;
}
}
