// Stand-in for the Muneris SDK's message callback: told of each vendor credit that arrives.
public interface IMessageDelegate
{
	void OnCreditsReceived (int credits);
}
