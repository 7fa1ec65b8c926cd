/*
 * Persistent controller for Google Play Game Services. It tracks whether sign-in succeeded, and on
 * success it submits the high score and unlocks achievements for completed missions. Button clicks
 * arrive through clickedBtn and either show leaderboards and achievements or start authentication
 * when the player is not signed in.
 */
using UnityEngine;

public class GoogleGameController : MonoBehaviour {

    //plugin: PlayGameServices

    //================================= static field =================================
    private static GoogleGameController _Instance;



    //================================= private field =================================
    private bool _isAuthenticated = false;

    //================================= life cycle =================================
    private void Awake()
    {
        // The object survives scene loads, and the most recent Awake becomes the instance.
        // GetInstance returns null until some Awake has run.
        DontDestroyOnLoad(this.gameObject);
        _Instance = this;
    }


    //================================= static get =================================
    public static GoogleGameController GetInstance()
    {
        return _Instance;
    }


    //================================= public =================================

    private void Start()
    {
        // Subscribing in Start means authentication results raised before the first frame are not
        // received.
        addListener();
    }

    private void addListener()
    {
        GPGManager.authenticationSucceededEvent += authenticationSucceeded;
        GPGManager.authenticationFailedEvent += authenticationFailed;
    }

    private void removeListener()
    {
        GPGManager.authenticationSucceededEvent -= authenticationSucceeded;
        GPGManager.authenticationFailedEvent -= authenticationFailed;
    }

    private void OnDestroy()
    {
        removeListener();
    }

    private void authenticationSucceeded(string s)
    {
        Debug.Log("Authentication succeeded");
        _isAuthenticated = true;

        // Every successful sign-in resubmits the stored high score to the current scene's
        // leaderboard.
        PlayGameServices.submitScore(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().leaderBoardID, PlayerData.highestScore);
        
        if (!PlayerData.lastTimeHaveSentAchievement)
        {
            // Loops over mission indices 0 to 33, cast to MissionList, and unlocks the Google
            // achievement for each mission PlayerData marks as done. The whole loop is skipped
            // when lastTimeHaveSentAchievement is true.
            for (int i = 0; i < 34; i++)
            {
                if (PlayerData.getMission((MissionsController.MissionList)i))
                {
                    PlayGameServices.unlockAchievement(GameCharSceneSetting.GetGameCharSceneSetting().getAchievementGoogleKey((MissionsController.MissionList)i), false);
                }
            }
        }
    }

    private void authenticationFailed(string s)
    {
        Debug.Log("Authentication fail :" + s);
        _isAuthenticated = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android a failure alert is shown unless the message is exactly "Unknown error".
            if (s != "Unknown error")
            { 
                EtceteraAndroid.showAlert("Login", "Login Fail", "OK");
            }
        }
    }



    public bool isAuthenticated()
    {
        return _isAuthenticated;
    }

    public void clickedBtn(GoogleGameBtnType ggbt)
    {
        switch (ggbt)
        {
            case GoogleGameBtnType.Login:
                loginGooglePlus();
                break;
            case GoogleGameBtnType.LeaderBoard:
                clickLeaderBoard();
                break;
            case GoogleGameBtnType.Achievement:
                clickAchiecement();
                break;
        }
    }

    private void clickLeaderBoard()
    {
        // When not signed in, this click only starts authentication; the leaderboard is not opened
        // after a later success.
        if (GetInstance().isAuthenticated())
        {
            FlurryController.LogEvent("@clicked Show LeaderBoard");
            PlayGameServices.showLeaderboard(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().leaderBoardID, GPGLeaderboardTimeScope.AllTime);
        }
        else
        {
            PlayGameServices.authenticate();
            FlurryController.LogEvent("@clicked Login Google Game Services");
            Debug.Log("clicked rank but not authenticated");
        }
    }

    private void clickAchiecement()
    {
        // With no else branch, the achievements button does nothing while the player is not signed
        // in.
        if (GetInstance().isAuthenticated())
        {
            FlurryController.LogEvent("@clicked Show Google Achievement");
            PlayGameServices.showAchievements();
        }
    }

    private void loginGooglePlus()
    {
        if (!_isAuthenticated)
        {
            FlurryController.LogEvent("@clicked Login Google Game Services");
            PlayGameServices.authenticate();
        }
        else
        {
            // Once signed in, the Login button opens the list of all leaderboards instead.
            PlayGameServices.showLeaderboards();
        }
    }
}
