/// <summary>
/// Muneris alert callback: the button the player chose goes to the game.
/// </summary>
public class MunerisAlertDelegate : IAlertDelegate
{
	public void OnAlertOption(string option)
	{
		GameController.IntrepretMunerisAlertOption(option);
	}
}
