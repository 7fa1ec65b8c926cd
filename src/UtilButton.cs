/*
 * In-game utility button. Press state goes to GameController.utilButtonPressed, and a click runs
 * the boost or resurrect matching utilType. Its audio uses the saved sound volume, applied each
 * time the button is enabled.
 */
using UnityEngine;
//
// The UtilButton Component
// This component reacts to Clicks and Presses
//

public class UtilButton : MonoBehaviour
{
    public GameController gameController;
    
    public StoreUtil.UtilityType utilType;
    public AudioClip audioClip;

    private void OnEnable()
    {
        this.gameObject.audio.volume = PlayerData.settingsSoundVolume;
    }

    public void OnPress(bool isPressed)
    {
        gameController.utilButtonPressed(isPressed);
    }

    public void OnClick()
    {
        switch (utilType)
        {
            case StoreUtil.UtilityType.Ahead1000:
                gameController.boost1000();
                break;
            case StoreUtil.UtilityType.Ahead2500:
                gameController.boost2500();
                break;
            case StoreUtil.UtilityType.Resurrect:
                gameController.resurrect();
                break;
        }
        // The sound plays after the action. A null audioClip still replaces the previous clip but
        // skips Play.
        this.audio.clip = audioClip;
        if (this.audio.clip != null)
        {
            this.audio.Play();
        }
    }
    
}
