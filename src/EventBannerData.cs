/// <summary>
/// An event banner in one language: its SD and HD image URLs and where a tap on it leads.
/// </summary>
public class EventBannerData
{
	public string language;
	public string imgsd;
	public string imghd;
	public string linkurl;
}
