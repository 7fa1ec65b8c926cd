/*
 * Shows the coin balance each frame. On enable it shows the character store button when the game
 * is restarting, and the main menu button otherwise.
 */
using UnityEngine;

public class StoreDisplay : MonoBehaviour
{
    public UILabel availableCoins;
    public GameController gameController;
    public GameObject backMainMenuBtn, toCharStoreBtn;

    // Update is called once per frame
    void Update()
    {
        if (transform.gameObject.active)
        {
            availableCoins.text = PlayerData.availableCoins.ToString("D6");
        }
    }

    private void OnEnable()
    {
        // The two buttons take opposite states, so only one is active at a time.
        backMainMenuBtn.SetActiveRecursively(!(this.gameController.isRestartingGame));
        toCharStoreBtn.SetActiveRecursively(this.gameController.isRestartingGame);
    }
}
