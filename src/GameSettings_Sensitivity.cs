/*
 * Loads the saved sensitivity onto the slider when enabled and writes each slider change back to
 * PlayerData.settingsSensitivity.
 */
using UnityEngine;

public class GameSettings_Sensitivity : MonoBehaviour 
{
    public UISlider slider;

	// Use this for initialization
    private void OnEnable()
    {
        slider.sliderValue = PlayerData.settingsSensitivity;
    }

    private void OnSliderChange(float val)
    {
        PlayerData.settingsSensitivity = val;
    }
}
