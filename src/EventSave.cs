/// <summary>
/// What is kept locally per event: how many times its banner has been shown.
/// </summary>
public class EventSave
{
	public int event_id;
	public int shownCount;
}
