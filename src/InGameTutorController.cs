/*
 * Shows in-game tutorial hints when RoadTutorialController raises OnRoadTutorialTriggered with a
 * road index and direction. updateTutor picks the hint data for that index and shows the icon,
 * localized text and background, then hides them after two seconds. updateTutorAnimation plays
 * either a swipe fingerprint tween or an arrow scale tween, depending on the scene's control type.
 */
using UnityEngine;

public class InGameTutorController : MonoBehaviour
{
    //===================== serialize field =====================
    #region Serializable

    [System.Serializable]
    public class InGameTutorData
    {
        public string[] iconSpriteName;
        public string descriptionKey;
    }

    #endregion


    #region
    /// <summary>
    /// Hint data indexed by road tutorial index, used for swipe controls.
    /// </summary>
    public InGameTutorData[] inGameTutorData;
    /// <summary>
    /// Button-control variant of the hints. When this array is empty, the swipe data is used for
    /// every control type.
    /// </summary>
    public InGameTutorData[] inGameTutorData_Btn;

    public UISprite uis_Icon;

    public UISprite uis_fingerPrint;
    public UISlicedSprite uiss_Bg;
    public UILabel uiLabel_Desc;

    public TweenTransform tt_FingerPrint;

    public TweenScale ts_arrow;
    public Transform trans_Left, trans_Right;
    public Transform trans_Top, trans_Bot;
    #endregion

    //===================== private field =====================

    #region
    private UILocalizeWithFont _UILocalizeWithFont_tutorialDescSwipe;
    #endregion



    private void Awake()
    {
        this._UILocalizeWithFont_tutorialDescSwipe = this.uiLabel_Desc.GetComponent<UILocalizeWithFont>();
        addListener();
    }

    private void OnDestroy()
    {
        removeListener();
    }

    private void addListener()
    {
        RoadTutorialController.OnRoadTutorialTriggered += onRoadTutorTriggered;
    }

    private void removeListener()
    {
        RoadTutorialController.OnRoadTutorialTriggered -= onRoadTutorTriggered;
    }

    private void onRoadTutorTriggered(int roadIndex,RoadCell.cellDirection direction)
    {
        updateTutor(roadIndex, direction);
        updateTutorAnimation(roadIndex, direction);
    }

    private void updateTutor(int index,RoadCell.cellDirection direction)
    {
        // The bound comes from inGameTutorData even when the button array is chosen below. An
        // index past it hides the tutorial at once.
        if (index >= this.inGameTutorData.Length)
        {
            disableTutor();
            return;
        }

        InGameTutorData[] dataArray = this.inGameTutorData;

        if (inGameTutorData_Btn.Length > 0)
        {
            // SWIPE selects the swipe data; any other control type selects the button data.
            dataArray = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameCharSceneInfo.GameControlType.SWIPE ? inGameTutorData : inGameTutorData_Btn;
        }

        for (int i = 0; i < dataArray.Length; i++)
        {
            if (i == index)
            {
                // Index 3 carries two icons: [1] for north_east and [0] for north_west. Any other
                // direction keeps the previously shown icon.
                if (i == 3)
                {
                    switch (direction)
                    {
                        case RoadCell.cellDirection.north_east:
                            this.uis_Icon.spriteName = dataArray[i].iconSpriteName[1];
                            break;
                        case RoadCell.cellDirection.north_west:
                            this.uis_Icon.spriteName = dataArray[i].iconSpriteName[0];
                            break;
                    }
                }
                else
                {
                    this.uis_Icon.spriteName = dataArray[i].iconSpriteName[0];
                }

                this._UILocalizeWithFont_tutorialDescSwipe.key = dataArray[i].descriptionKey;
                this._UILocalizeWithFont_tutorialDescSwipe.Localize();
                // disableTutor is invoked by name, so renaming it silently stops the two-second
                // hide. An earlier hint's hide is dropped, so this one stays up its full time.
                CancelInvoke("disableTutor");
                Invoke("disableTutor", 2.0f);
            }
        }
        // These run even when no entry matched the index, which re-shows the previous icon and
        // text. MakePixelPerfect sizes the sprite to the current sprite image.
        this.uis_Icon.enabled = true;
        this.uis_Icon.MakePixelPerfect();
        this.uiLabel_Desc.enabled = true;
        this.uiss_Bg.enabled = true;
    }



    private void updateTutorAnimation(int roadIndex, RoadCell.cellDirection direction)
    {
        // Index 0 and indices above 3 get no animation.
        if (roadIndex == 0 || roadIndex > 3)
        {
            return;
        }

        if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameCharSceneInfo.GameControlType.SWIPE)
        {
            // The tween is reset before from and to are changed, so each trigger replays from the
            // start.
            this.tt_FingerPrint.Reset();
            this.uis_fingerPrint.enabled = true;
            if (roadIndex == 3)
            {
                switch (direction)
                {
                    case RoadCell.cellDirection.north_east:
                        this.tt_FingerPrint.from = this.trans_Left.transform;
                        this.tt_FingerPrint.to = this.trans_Right.transform;
                        break;
                    case RoadCell.cellDirection.north_west:
                        this.tt_FingerPrint.from = this.trans_Right.transform;
                        this.tt_FingerPrint.to = this.trans_Left.transform;
                        break;
                }
            }
            else if (roadIndex == 1) //up
            {
                // Index 1 moves the fingerprint from bottom to top, index 2 from top to bottom,
                // and index 3 moves it horizontally toward the turn direction.
                this.tt_FingerPrint.from = this.trans_Bot.transform;
                this.tt_FingerPrint.to = this.trans_Top.transform;
            }
            else if (roadIndex == 2)
            {
                this.tt_FingerPrint.from = this.trans_Top.transform;
                this.tt_FingerPrint.to = this.trans_Bot.transform;
            }
            this.tt_FingerPrint.Play(true);
        }
        else //btn
        {
            // The arrow is optional in button mode; without it, nothing animates.
            if (ts_arrow == null)
            {
                return;
            }
            ts_arrow.Reset();
            ts_arrow.Play(true);
        }
    }



    /// <summary>
    /// Hides every hint element, clears the text and rewinds both tweens. It runs two seconds after
    /// a hint is shown, or at once for an out-of-range index.
    /// </summary>
    private void disableTutor()
    {
        this.uis_Icon.enabled = false;
        this.uiLabel_Desc.enabled = false;
        this.uiss_Bg.enabled = false;
        this.uiLabel_Desc.text = string.Empty;

        this.uis_fingerPrint.enabled = false;
        this.tt_FingerPrint.Reset();

        if (ts_arrow == null)
        {
            return;
        }
        ts_arrow.enabled = false;
        ts_arrow.Reset();
    }
}
