/// <summary>
/// The events server account this install registered, saved locally to log in with next time.
/// </summary>
public class EventUserData
{
	public string user_name;
	public string user_passwd;
}
