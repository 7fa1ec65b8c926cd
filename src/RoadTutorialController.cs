using System.Collections.Generic;

/// <summary>
/// Road hints: 0 at the start of a run, 1 jump, 2 slide, 3 turn (with the turn's direction).
/// Each is shown once; shown ones are kept in PlayerData by SaveTutorialsDone for later runs.
/// </summary>
public static class RoadTutorialController
{
	public static event System.Action<int, RoadCell.cellDirection> OnRoadTutorialTriggered;

	///shown since the last save
	private static List<int> _shown = new List<int>();

	public static void TriggerTutorialIfNotShownYet(int index, RoadCell.cellDirection direction)
	{
		if(_shown.Contains(index) || PlayerData.getTutorialDone(index))
			return;

		_shown.Add(index);
		if(OnRoadTutorialTriggered != null)
			OnRoadTutorialTriggered(index, direction);
	}

	public static void SaveTutorialsDone()
	{
		foreach(int index in _shown)
			PlayerData.setTutorialDone(index, true);
		_shown.Clear();
	}
}
