/*
 * Settings-menu button that plays a click sound and, depending on gameSettingBtnType, opens
 * support, opens more apps, or toggles the Facebook login. For the login type, Awake fetches the
 * label's localizer and subscribes to the login and logout events. The label then switches between
 * "Login Facebook" and "Logout Facebook" on enable, on those events and one second after a logout.
 */
using UnityEngine;

public class GameSettingsBtn : MonoBehaviour{

    //========================== serlize field ==========================
    public GameSettingBtnType gameSettingBtnType;
    public UILabel uiLabel_BtnWording;

    private UILocalizeWithFont _UILocalizeWithFont_btnWording;

    public AudioClip audioChing;
    public AudioClip audioActivate;

    //========================== enum ==========================
    public enum GameSettingBtnType
    {
        Support,
        LoginFb,
        MoreGame,
    }

    //========================== life ==========================
    private void Awake()
    {
        // Non-login buttons stop here, so they never subscribe and their localizer field stays
        // null. Removing handlers in OnDestroy that were never added does nothing.
        if (this.gameSettingBtnType != GameSettingBtnType.LoginFb)
        {
            return;
        }

        this._UILocalizeWithFont_btnWording = this.uiLabel_BtnWording.GetComponent<UILocalizeWithFont>();

        addListener();

    }

    private void OnEnable()
    {

        // The saved sound volume is re-applied each time the button is enabled, so slider changes
        // made elsewhere take effect the next time this button appears.
        this.gameObject.audio.volume = PlayerData.settingsSoundVolume;
        // Unity runs Awake before OnEnable, so the login button's localizer is already set here.
        // Other types return early in updateBtnWording before touching the null field.
        updateBtnWording();
    }

    private void OnDestroy()
    {
        removeListener();
    }

    //========================== callbacks ==========================
    private void OnClick()
    {
        // The click sound is set and played before the action runs. A null audioChing skips Play.
        this.audio.clip = this.audioChing;
        if (this.audio.clip != null)
        {
            this.audio.Play();
        }

        clickedBtn();        
    }

    //========================== custom ==========================

    private void clickedBtn()
    {
        switch (this.gameSettingBtnType)
        {
            case GameSettingBtnType.LoginFb:
                clickedFacebookBtn();
                break;

            case GameSettingBtnType.Support:
                FlurryController.LogEvent("@ To Support Page");
                Muneris.ShowCustomerSupport();
                break;

            case GameSettingBtnType.MoreGame:
                FlurryController.LogEvent("@ To More Games");
                Muneris.ShowMoreApps();
                break;
        }
            
    }

    private void clickedFacebookBtn()
    {
        if (SocialNetworkingController.IsLoggedIn())//is logged in
        {
            FlurryController.LogEvent("@ Logout Facebook");
            SocialNetworkingController.Logout();
            // The label refresh is called by name one second later, so renaming updateBtnWording
            // silently stops it.
            Invoke("updateBtnWording", 1.0f);
        }
        else//Log in
        {
            FlurryController.LogEvent("@ Login Facebook From Options");
            // Login does not refresh the label here; that happens when the OnSuccessedLogin event
            // reaches onSuccessedLogin.
            FBLeaderboardController.GetInstance().init(FBLeaderboardController.AfterTokenFetchAction.NULL);
        }
    }

    private void updateBtnWording()
    {
        if (this.gameSettingBtnType != GameSettingBtnType.LoginFb)
        {
            return;
        }

        if (this.uiLabel_BtnWording == null)
        {
            return;
        }
        Debug.Log("update btn wording " + SocialNetworkingController.IsLoggedIn());
        // The key is taken from the live login state each time, then Localize turns it into the
        // displayed text.
        this._UILocalizeWithFont_btnWording.key = SocialNetworkingController.IsLoggedIn() ? "Logout Facebook" : "Login Facebook";
        this._UILocalizeWithFont_btnWording.Localize();

    }

    

    private void addListener()
    {
        SocialNetworkingController.OnSuccessedLogin += onSuccessedLogin;
        SocialNetworkingController.OnLogout += onLogout;
    }

    private void removeListener()
    {
        SocialNetworkingController.OnSuccessedLogin -= onSuccessedLogin;
        SocialNetworkingController.OnLogout -= onLogout;
    }

    private void onSuccessedLogin()
    {
        Debug.Log("game setting btn login success");
        updateBtnWording();
    }

    private void onLogout()
    {
        Debug.Log("game setting btn logout success");
        updateBtnWording();
    }
}
