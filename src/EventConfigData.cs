using System.Collections.Generic;

/// <summary>
/// An event's config: its default language, its delete/disable flags and its banners by
/// language name.
/// </summary>
public class EventConfigData
{
	public string default_lang;
	public int delete;
	public int disable;
	public Dictionary<string, EventBannerData> eventBannerDatas = new Dictionary<string, EventBannerData>();
}
