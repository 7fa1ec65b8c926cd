/*
 * Keeps the music slider, the saved settingsMusicVolume and the music AudioSource in step.
 * Enabling loads the saved value, and each slider change writes both the saved value and the
 * player.
 */
using UnityEngine;

public class GameSettings_MusicVolume : MonoBehaviour 
{
    public UISlider slider;
    public AudioSource musicPlayer;

	// Use this for initialization
    private void OnEnable()
    {
        slider.sliderValue = PlayerData.settingsMusicVolume;
        musicPlayer.volume = slider.sliderValue;
    }

    private void OnSliderChange(float val)
    {
        PlayerData.settingsMusicVolume = val;
        musicPlayer.volume = val;
    }
	
}
