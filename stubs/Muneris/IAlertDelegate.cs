// Stand-in for the Muneris SDK's alert callback: told the button the player chose.
public interface IAlertDelegate
{
	void OnAlertOption (string option);
}
