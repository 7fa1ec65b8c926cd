/*
 * Fills the end-of-run screen with the localized multiplier line, the next mission, and one button
 * per mission finished this run. The buttons are created on enable and destroyed on disable, so
 * each showing starts from an empty missionButtons list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PostMortem : MonoBehaviour
{
    public GameController gameController;
    public UILabel multiplier;
    public Mission nextMission;

    public UICamera scrollCam;
    public GameObject go_MissionBtn;
    public Transform scrollPageTran;
    public UIDraggableCamera uiDragCam;

    private UILocalizeWithFont _UILocalizeWithFont_multiplier;


    public List<GameObject> missionButtons = new List<GameObject>();
    public float btnDistance = 110.0f;

    // Use this for initialization
    void Start()
    {
        this._UILocalizeWithFont_multiplier = this.multiplier.GetComponent<UILocalizeWithFont>();
    }

    private void OnDisable()
    {
        resetBtn();
    }

    private void OnEnable()
    {
        updateData();
    }

    public void updateData()
    {
        // Unity runs OnEnable before Start, so the localizer is fetched again here rather than
        // relying on the one set in Start.
        this._UILocalizeWithFont_multiplier = this.multiplier.GetComponent<UILocalizeWithFont>();

        this._UILocalizeWithFont_multiplier.key = "Multiplier:";
        this._UILocalizeWithFont_multiplier.Localize();
        // Keeps the localized text up to its last colon and appends the two-digit multiplier, so
        // "Multiplier:" with 5 becomes "Multiplier: 05x". Text with no colon keeps nothing and
        // becomes " 05x".
        this.multiplier.text = this.multiplier.text.Substring(0, this.multiplier.text.LastIndexOf(':') + 1) + " " + this.gameController.currentMultiplier.ToString("D2") + "x";
        this.nextMission.init(PlayerData.getNextMission());
        genFinishedMission();
    }

    private void resetBtn()
    {
        if (missionButtons.Count <= 0)
        {
            return;
        }
        // Walking backwards lets RemoveAt drop the last entry without shifting the ones still to
        // visit.
        for (int i = missionButtons.Count - 1; i >= 0; i--)
        {
            Destroy(missionButtons[i]);
            missionButtons.RemoveAt(i);
        }
    }

    private void genFinishedMission()
    {
        int finishedAmt = gameController.missions.accomplishedThisRun.Count;
        if (finishedAmt <= 0)
        {
            return;
        }

        for (int i = 0; i < finishedAmt; i++)
        {
            // missionButtons[i] is the button just added only when the list started empty, as it
            // does after resetBtn.
            missionButtons.Add(Instantiate(go_MissionBtn) as GameObject);
            missionButtons[i].transform.parent = scrollPageTran.transform;
            // Buttons stack downward from the scroll page origin at btnDistance steps: 0, -110,
            // -220 with the default.
            missionButtons[i].transform.localPosition = new Vector3(0, -(i * this.btnDistance), 0);
            missionButtons[i].transform.localScale = Vector3.one;
            UIDragCamera uiDragCamera = missionButtons[i].GetComponent<UIDragCamera>();
            uiDragCamera.draggableCamera = uiDragCam;
            Mission mission = missionButtons[i].GetComponent<Mission>();
            mission.init(gameController.missions.accomplishedThisRun[i]);
        }
    }
}
