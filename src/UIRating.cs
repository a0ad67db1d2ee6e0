/*
 * Rating prompt: RateGame calls UIMainMenu.RateGameLink; closing it by button or Escape
 * reactivates the game over canvas and destroys the prompt.
 */
using UnityEngine;

public class UIRating : MonoBehaviour
{

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            DestroyObject();
        }
    }

    public void RateGame()
    {
        UIMainMenu.RateGameLink();
    }

    public void DestroyObject()
    {
        GameManager.instance.gameOverCanvas.SetActive(true);
        Destroy(gameObject);
    }

}
