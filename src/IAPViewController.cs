using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The coin packs for sale, a row each with its buy button. The store answers through
/// GoogleIABManager; a paid pack adds its coins.
/// </summary>
public class IAPViewController : MonoBehaviour
{
	/// <summary>
	/// Added to each pack row made from go_PackRow; hands its click back with the pack's index.
	/// </summary>
	public class PackButton : MonoBehaviour
	{
		public IAPViewController controller;
		public int packIndex;

		void OnClick()
		{
			controller.buyPack(packIndex);
		}
	}

	/// <summary>
	/// The packs, one entry each in the three arrays: store sku, coins given, price shown.
	/// </summary>
	public string[] packSkus = { "coins_5000", "coins_12000", "coins_30000", "coins_80000" };
	public int[] packCoins = { 5000, 12000, 30000, 80000 };
	public string[] packPrices = { "US$0.99", "US$1.99", "US$4.99", "US$9.99" };

	/// <summary>
	/// A pack row and its buy button: a UILabel on its root shows the coins and the price.
	/// </summary>
	public GameObject go_PackRow;
	public Transform tran_Packs;
	public float rowDistance = 110.0f;

	private List<GameObject> _packRows = new List<GameObject>();

	void Awake()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += purchaseFailed;
	}

	void OnDestroy()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
	}

	/// <summary>
	/// Called each time the IAP screen opens; the rows are made the first time.
	/// </summary>
	public void Init()
	{
		for (int i = _packRows.Count; i < packSkus.Length; i++)
		{
			GameObject row = (GameObject)Instantiate(go_PackRow);
			// Named by the sku, e.g. "pack_coins_5000", so a tap can name it.
			row.name = "pack_" + packSkus[i];
			row.transform.parent = tran_Packs;
			row.transform.localPosition = new Vector3(0, -(i * rowDistance), 0);
			row.transform.localScale = Vector3.one;
			PackButton packButton = row.AddComponent<PackButton>();
			packButton.controller = this;
			packButton.packIndex = i;
			// "#,##0" groups the thousands, e.g. "12,000 - US$1.99".
			row.GetComponent<UILabel>().text = packCoins[i].ToString("#,##0") + " - " + packPrices[i];
			_packRows.Add(row);
		}
	}

	private void buyPack(int index)
	{
		GoogleIAB.purchaseProduct(packSkus[index]);
	}

	private void purchaseSucceeded(string sku)
	{
		PlayerData.availableCoins += packCoins[System.Array.IndexOf(packSkus, sku)];
	}

	private void purchaseFailed(string error)
	{
		Debug.Log("IAP purchase failed: " + error);
	}
}
