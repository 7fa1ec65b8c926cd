/*
 * Startup step. It logs the session start and initializes Google Play Game Services with the
 * current app config's ID when the scene setting allows it. It then loads the game scene named by
 * that same scene setting, so nothing here runs again after the load.
 */
using UnityEngine;

public class InitController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        FlurryController.LogEvent("Game - Session Start");

        //Login Google Play Services
        if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canGooglePlayServices)
        {
            Debug.Log("********************Init Google Game Services*************************");
            Debug.Log("********************" + AppConfigController.GetCurrentAppConfig().googleGameServicesID + "*************************");
            PlayGameServices.enableDebugLog(true);
            PlayGameServices.init(AppConfigController.GetCurrentAppConfig().googleGameServicesID,false,true,true);
        }

        string nextScene = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameScene;
        Application.LoadLevel(nextScene);

    }
}
