// Stand-in for the Muneris SDK's banner ad callback: told when the ad zone has nothing to show.
public interface IAdDelegate
{
	void OnAdFailed (string zone, string reason);
}
