/*
 * Mirrors settingsSoundVolume on a slider. The value is only stored here, and buttons apply it to
 * their audio when enabled.
 */
using UnityEngine;

public class GameSettings_SoundVolume : MonoBehaviour 
{
    public UISlider slider;

	// Use this for initialization
    private void OnEnable()
    {
        slider.sliderValue = PlayerData.settingsSoundVolume;
    }

    private void OnSliderChange(float val)
    {
        PlayerData.settingsSoundVolume = val;
    }
}
