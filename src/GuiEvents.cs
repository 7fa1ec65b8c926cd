using UnityEngine;

/// <summary>
/// A menu button. A click hands its event type to GameController.guiEvent, which changes the
/// game state.
/// </summary>
public class GuiEvents : MonoBehaviour
{
	public enum GuiEventType
	{
		TapToStart,
		MainMenu,
		Restart,
		Pause,
		Resume,
		Continue,
		MissionReport,
		GameOver,
		Options,
		Mission,
		Privacy,
		Store,
		IAP,
		Stats,
		PostScoreFB,
		CharacterStore,
		CharStoreToStart,
		LeaderBoard,
		Facebook,
		ToPreviousState,
		DailyBonus,
		BackMenuFromCharacterStore,
		BackMenuFromGameOver
	}

	public GuiEventType guiEventType;

	void OnClick()
	{
		GameController.GetInstance().guiEvent(guiEventType);
	}
}
