// Stand-in for the Muneris SDK's takeover callback: told when a takeover zone has nothing to show.
public interface ITakeoverDelegate
{
	void OnTakeoverFailed (string zone, string reason);
}
