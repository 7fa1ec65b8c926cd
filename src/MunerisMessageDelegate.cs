/// <summary>
/// Muneris message callback: vendor credits become coins.
/// </summary>
public class MunerisMessageDelegate : IMessageDelegate
{
	public void OnCreditsReceived(int credits)
	{
		GameController.GetVenderPoints(credits);
	}
}
