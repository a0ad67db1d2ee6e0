/*
 * Runs a level's intro tutorial as numbered steps. Start places the camera, hides gameplay and UI,
 * and fades in the story text, then StorySequence(0) reveals the level. Update waits for the
 * character's first grounded frame to run step 1, which shows the move instructions and joystick,
 * and closing them runs step 2. Step 3 freezes the player and shows exit instructions, and closing
 * those runs step 4, which gives control back and shows the GUI. GameManager.instance.quitEnabled
 * is false while the intro or an instruction panel is up, and true after each panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStory : MonoBehaviour
{
    public GameObject levelIntroCanvas;
    public GameObject countdownCanvas;
    public GameObject guiCanvas;
    public GameObject coinsCollectedDisplay;
    public GameObject currentTimeText;
    public GameObject controlsCanvas;

    public GameObject nest;
    public GameObject level;
    public GameObject character;
    public GameObject shadow;

    public GameObject storyCanvas;
    public GameObject storyTextTop;
    public GameObject storyTextBottom;

    public GameObject panelMoveTo;
    public GameObject panelInstructionExit;

    public GameObject blackCanvas;

    public GameObject cam;
    private CameraController cameraController;

    private UIJoystickController uiJoystickController;

    private float clear = 0f;
    /// <summary>
    /// Makes step 1 run only once. Update checks it together with the grounded test.
    /// </summary>
    private bool firstStep = true;

    private float black = 1f;

    /// <summary>
    /// Index into DataLevels.CamPos and DataLevels.OrthoSize for the intro camera framing.
    /// </summary>
    private int curCamSettings = 1;

    private void Awake()
    {
        cameraController = cam.GetComponent<CameraController>();
        // Found here, before Start deactivates controlsCanvas, because GetComponentInChildren
        // without includeInactive skips inactive objects.
        uiJoystickController = controlsCanvas.GetComponentInChildren<UIJoystickController>();

        // Set in Awake so GameManager holds the camera controller before any Start in the scene
        // runs.
        GameManager.instance.camController = cameraController;
    }

    void Start()
    {
        GameManager.instance.quitEnabled = false;

        cam.transform.position = DataLevels.CamPos[curCamSettings];
        cam.GetComponent<Camera>().orthographicSize = DataLevels.OrthoSize[curCamSettings];
        // The controller stays off so the fixed intro framing holds until step 0 enables it.
        cameraController.enabled = false;

        blackCanvas.GetComponent<UIFadingCanvas>().Fade(black, clear, 1f, 0f);

        character.SetActive(false);
        shadow.SetActive(false);
        level.SetActive(false);

        levelIntroCanvas.SetActive(false);
        countdownCanvas.SetActive(false);
        guiCanvas.SetActive(false);
        coinsCollectedDisplay.SetActive(false);
        currentTimeText.SetActive(false);
        controlsCanvas.SetActive(false);

        // Texts start nearly transparent and are raised to full alpha by CrossFadeAlpha in the two
        // invoked methods, at 0.2 s and 1.5 s.
        storyTextTop.GetComponent<Text>().canvasRenderer.SetAlpha(0.01f);
        storyTextBottom.GetComponent<Text>().canvasRenderer.SetAlpha(0.01f);
        Invoke("ActivateStoryTextTop", 0.2f);
        Invoke("ActivateStoryTextBottom", 1.5f);
    }

    void Update()
    {
        // activeInHierarchy is false until step 0 activates the character, so the grounded check
        // only begins after the level is revealed.
        if (character.activeInHierarchy && firstStep)
        {
            if (character.GetComponent<PlayerController>().grounded)
            {
                StorySequence(1);
            }
        }
    }

    /// <summary>
    /// Each value from 0 to 4 sets one stage, and any other value does nothing. Update sends 1, and
    /// the two close methods below send 2 and 4.
    /// </summary>
    public void StorySequence(int step)
    {
        switch (step)
        {
            // Reveals the level and character, hands the camera to its controller and fades the
            // black overlay out again.
            case 0:
                character.SetActive(true);
                cameraController.enabled = true;
                storyCanvas.SetActive(false);
                nest.SetActive(false);
                level.SetActive(true);

                blackCanvas.GetComponent<UIFadingCanvas>().Fade(black, clear, 0.2f, 0.2f);
                break;
            // firstStep is cleared first so later grounded frames do not re-run this step.
            case 1:
                firstStep = false;
                shadow.SetActive(true);
                shadow.GetComponent<CameraController>().Initialize();

                panelMoveTo.SetActive(true);

                controlsCanvas.SetActive(true);
                uiJoystickController.Initialize();
                // Gives the joystick controller a reference back to this script.
                uiJoystickController.gameStory = this;
                break;
            case 2:
                GameManager.instance.quitEnabled = true;

                panelMoveTo.SetActive(false);
                break;
            // Ends any active swipe, then holds the player still, with its controller disabled,
            // position frozen and running sound stopped, until step 4.
            case 3:
                if(uiJoystickController.swipe)
                {
                    uiJoystickController.TerminateTouch();
                }

                GameManager.instance.quitEnabled = false;

                character.GetComponent<PlayerController>().enabled = false;

                character.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;

                AudioManager.instance.StopRunning();

                panelInstructionExit.SetActive(true);
                break;
            case 4:
                character.GetComponent<PlayerController>().enabled = true;

                // The second assignment replaces the first, leaving only rotation frozen, the same
                // constraint PlayerController uses while grounded.
                character.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                character.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;

                panelInstructionExit.SetActive(false);
                guiCanvas.SetActive(true);

                GameManager.instance.quitEnabled = true;
                break;
        }
    }

    void ActivateStoryTextTop()
    {
        storyTextTop.SetActive(true);
        storyTextTop.GetComponent<Text>().CrossFadeAlpha(1, 1f, false);
    }

    void ActivateStoryTextBottom()
    {
        storyTextBottom.SetActive(true);
        storyTextBottom.GetComponent<Text>().CrossFadeAlpha(1, 1f, false);
    }

    /// <summary>
    /// Public entry points for closing the panels: step 2 hides the move panel and step 4 releases
    /// the player.
    /// </summary>
    public void CloseMoveInstructions()
    {
        StorySequence(2);
    }

    public void CloseExitInstructions()
    {
        StorySequence(4);
    }
}
