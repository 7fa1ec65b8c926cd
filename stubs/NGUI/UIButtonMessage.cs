// Stand-in for NGUI's UIButtonMessage: on a click, sends functionName to the target object (its
// own object when none is set). The engine's SendMessage finds static methods too, which is how
// a button reaches GameController.ClosePopUp.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick ()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;

		GameObject go = (target != null) ? target : gameObject;
		go.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
	}
}
