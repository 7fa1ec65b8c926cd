using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The daily bonus page: one stamp a day, each day of a 5-day cycle with its gift. Collecting is
/// open once PlayerData.nextCollectStampTime has passed and moves it a day on.
/// </summary>
public class DailyBonusController : MonoBehaviour
{
	public static event Action OnFinishGetBonusGift;

	/// <summary>
	/// The gifts by day of the cycle (the stamp count modulo 5): coins, except a resurrect on
	/// day 2 and a 400m head start on day 4. The keys name them on the page.
	/// </summary>
	private static readonly int[] giftCoins = { 500, 0, 1000, 0, 3000 };
	private static readonly string[] giftKeys = { "500 Coins", "Resurrect", "1000 Coins", "Ahead 400m", "3000 Coins" };

	/// <summary>
	/// A day tile: a UILabel with a UILocalizeWithFont on its root shows the day's gift.
	/// </summary>
	public GameObject go_DayTile;
	public Transform tran_Days;
	public float dayDistance = 110.0f;
	public Color color_Stamped = new Color(0.5f, 0.5f, 0.5f, 1f);
	public Color color_Open = Color.white;
	public UILabel uiLabel_TodayGift;
	/// <summary>
	/// How long the collected gift shows before OnFinishGetBonusGift.
	/// </summary>
	public float giftShowTime = 1.5f;

	public bool gettingBonus;

	private List<UILabel> _dayLabels = new List<UILabel>();

	public void initDailyBonusPage()
	{
		int today = PlayerData.dailyStampCount % giftCoins.Length;
		for (int i = 0; i < giftCoins.Length; i++)
		{
			if (i == _dayLabels.Count)
			{
				GameObject tile = (GameObject)Instantiate(go_DayTile);
				// Named by the day, e.g. "day_1".
				tile.name = "day_" + (i + 1);
				tile.transform.parent = tran_Days;
				tile.transform.localPosition = new Vector3(i * dayDistance, 0, 0);
				tile.transform.localScale = Vector3.one;
				_dayLabels.Add(tile.GetComponent<UILabel>());
				localize(_dayLabels[i], giftKeys[i]);
			}
			// The days already collected in this cycle are stamped.
			_dayLabels[i].color = (i < today ? color_Stamped : color_Open);
		}
		localize(uiLabel_TodayGift, giftKeys[today]);
	}

	/// <summary>
	/// The collect button, through GameController.checkingBonus.
	/// </summary>
	public void checkGetStamp()
	{
		if (TimeManager.GetRemainingTime(DateTime.Parse(PlayerData.nextCollectStampTime)) > 0)
		{
			return;
		}

		gettingBonus = true;
		int today = PlayerData.dailyStampCount % giftCoins.Length;
		switch (today)
		{
			case 1:
				PlayerData.utilsResurrect++;
				break;
			case 3:
				PlayerData.utilsAhead1000++;
				break;
			default:
				PlayerData.availableCoins += giftCoins[today];
				break;
		}
		PlayerData.dailyStampCount++;
		PlayerData.nextCollectStampTime = TimeManager.GetTargetDateTime(86400).ToString();

		_dayLabels[today].color = color_Stamped;
		StartCoroutine(finishGetBonusGift());
	}

	private IEnumerator finishGetBonusGift()
	{
		yield return new WaitForSeconds(giftShowTime);
		// Cleared first: the listener leaves for the title, which is blocked while gettingBonus.
		gettingBonus = false;
		if (OnFinishGetBonusGift != null)
		{
			OnFinishGetBonusGift();
		}
	}

	private static void localize(UILabel label, string key)
	{
		UILocalizeWithFont localize = label.GetComponent<UILocalizeWithFont>();
		localize.key = key;
		localize.Localize();
	}
}
