/*
 * Shows a quit prompt: Start marks it open and either calls
 * uiMainMenu.LevelSelectionCanvasState(false, 1) on the main menu or freezes time during play;
 * CloseQuitCanvas, also run on Escape, undoes that and destroys the object.
 */
using UnityEngine;

public class UIQuit : MonoBehaviour
{
    public UIMainMenu uiMainMenu;
    public GameObject controller;
    public UIJoystickController uiJoystickController;

    void Start()
    {
        GameManager.instance.quitCanvasActive = true;
        if (GameManager.instance.mainMenuScreen)
            uiMainMenu.LevelSelectionCanvasState(false, 1);
        else
        {
            if (!GameManager.instance.gamePaused)
                GameManager.instance.FreezeTime();
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            CloseQuitCanvas();
        }
    }

    public void CloseQuitCanvas()
    {
        if (GameManager.instance.mainMenuScreen)
            uiMainMenu.LevelSelectionCanvasState(true, 1);
        else
        {
            // This only undoes what Start did: if the game was already paused, time stays frozen
            // and the controller is left alone.
            if (!GameManager.instance.gamePaused)
            {
                GameManager.instance.UnfreezeTime();
                controller.SetActive(true);
                uiJoystickController.Initialize();
            }
        }
        GameManager.instance.quitCanvasActive = false;
        Destroy(gameObject);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
