/*
 * Each frame while active, writes the available coins padded to six digits, so 42 shows as 000042.
 */
using UnityEngine;

public class IAPDisplay : MonoBehaviour
{
    public UILabel availableCoins;
	void Update ()
    {
        if (transform.gameObject.active)
        {
            availableCoins.text = PlayerData.availableCoins.ToString("D6");
        }
    }
	

}
