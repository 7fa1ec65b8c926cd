using UnityEngine;

/// <summary>
/// A mission button: the mission's text and a tick when it is achieved. NONE reads as all missions
/// done, ticked once every mission is.
/// </summary>
public class Mission : MonoBehaviour
{
	public UILabel uiLabel_MissionDesc;
	public UISprite uis_Achieved;

	private MissionsController.MissionList _missionType = MissionsController.MissionList.NONE;

	/// <summary>
	/// Setting it shows the new mission at once, as GameController's in-game banner needs.
	/// </summary>
	public MissionsController.MissionList missionType
	{
		get
		{
			return _missionType;
		}
		set
		{
			_missionType = value;
			updateDisplay();
		}
	}

	public void init(MissionsController.MissionList mission)
	{
		missionType = mission;
	}

	private void OnEnable()
	{
		// Missions achieved while the button was hidden show their tick when it is shown again.
		updateDisplay();
	}

	private void updateDisplay()
	{
		UILocalizeWithFont localize = uiLabel_MissionDesc.GetComponent<UILocalizeWithFont>();
		localize.key = MissionsController.getMissionKey(_missionType);
		localize.Localize();

		// The tick's enabled flag, not its object, so showing the screen recursively keeps it.
		uis_Achieved.enabled = _missionType == MissionsController.MissionList.NONE ? PlayerData.getNextMission() == MissionsController.MissionList.NONE : PlayerData.getMission(_missionType);
	}
}
