/*
 * A click on this object's collider opens the pause popup, only while the game is running.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    private void OnMouseDown()
    {
        if (GameManager.gameState == GameState.RUNNING)
        {
            GameplayPopupControl.instance.PauseGamePlay();
        }
    }
}
