using UnityEngine;

/// <summary>
/// Forwards a click to the GoogleGameController instance, and googleGameBtnType selects the action.
/// </summary>
public class GoogleGameBtn : MonoBehaviour {

    public GoogleGameBtnType googleGameBtnType;

    void OnClick()
    {
        clicked();
    }

    private void clicked()
    {
        GoogleGameController.GetInstance().clickedBtn(googleGameBtnType);
    }
}
