using System;

/// <summary>
/// One event from the events server: when it runs, how often its banner may show (repeats) and
/// its config.
/// </summary>
public class EventData
{
	public int event_id;
	public DateTime start_date;
	public DateTime end_date;
	public DateTime now;
	public string repeats;
	public int priority;
	public string type;
	public EventConfigData eventConfigData = new EventConfigData();
}
