using UnityEngine;

/// <summary>
/// The cage by the start line: its sound and its idle / active animation.
/// </summary>
public class CageController : MonoBehaviour
{
	public string clipActive = "active_0";
	public string clipIdle = "standby_0";

	public void turnOnAudio(bool on)
	{
		if(on)
		{
			audio.volume = PlayerData.settingsSoundVolume;
			// keep a sound that already plays running
			if(!audio.isPlaying)
				audio.Play();
		}
		else
		{
			audio.Stop();
		}
	}

	public void playActive()
	{
		animation.CrossFade(clipActive);
	}

	public void playIdle()
	{
		animation.CrossFade(clipIdle);
	}
}
