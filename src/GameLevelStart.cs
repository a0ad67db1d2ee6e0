using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Zooms in the camera and starts the game
/// </summary>
public class GameLevelStart : MonoBehaviour
{
    /// <summary>
    /// Reference to the Camera Game Object.
    /// </summary>
    [SerializeField]
    public GameObject mainCamObj;

    /// <summary>
    /// Reference to the GUI canvas.
    /// </summary>
    [SerializeField]
    public GameObject canvasGUI;

    /// <summary>
    /// Reference to the controls canvas.
    /// </summary>
    [SerializeField]
    public GameObject canvasControls;

    /// <summary>
    /// Reference to the cue to start the game.
    /// </summary>
    [SerializeField]
    public GameObject canvasStartGamePrompt;

    /// <summary>
    /// Reference to the start recording button.
    /// </summary>
    [SerializeField]
    public GameObject buttonStartRecording;

    /// <summary>
    /// Reference to the end recording button.
    /// </summary>
    [SerializeField]
    public GameObject buttonStopRecording;

    /// <summary>
    /// True if the game can start, False otherwise.
    /// </summary>
    public bool startGameTime;

    /// <summary>
    /// Reference to player's animator.
    /// </summary>
    public Animator playerAnim;

    /// <summary>
    /// Reference to the main camera.
    /// </summary>
    private Camera mainCam;

    /// <summary>
    ///  Reference to the Camera Controller script
    /// </summary>
    private CameraController cameraController;

    /// <summary>
    /// Default Cam Position
    /// </summary>
    private Vector3 defaultCamPos;

    /// <summary>
    /// Default Cam Size
    /// </summary>
    private float defaultCamSize;

    /// <summary>
    /// Zoom in and zoom out speed.
    /// </summary>
    private float speed = 10.0f;

    /// <summary>
    /// Called from Unity backend.
    /// Initialises the level start.
    /// </summary>
    private void Awake()
    {
        mainCam = mainCamObj.GetComponent<Camera>();
        cameraController = mainCamObj.GetComponent<CameraController>();
        // Done in Awake so the controller is registered before any Start method runs.
        GameManager.instance.camController = cameraController;
        // The defaults come from index 0, the shared close-up. The per-level entry is only the
        // opening wide shot.
        defaultCamPos = DataLevels.CamPos[0];
        defaultCamSize = DataLevels.OrthoSize[0];
        // Needs an object tagged "Player" with an Animator in its children, or this line throws.
        playerAnim = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Called from Unity backend.
    /// Disables quit and Initializs.
    /// </summary>
    private void Start()
    {
        // Quitting stays blocked until ZoomIn finishes and sets this flag back to true.
        GameManager.instance.quitEnabled = false;
        Initialize();
    }

    /// <summary>
    /// Initialises the camera and canvas to be ready for the zoom in.
    /// </summary>
    private void Initialize() 
    {
        // The build index selects the opening framing and must be below 35.
        int buildIndex = GameManager.instance.buildIndex;
        mainCamObj.transform.position = DataLevels.CamPos[buildIndex]; //grabs cam pos value from datalevel script.
        mainCam.orthographicSize = DataLevels.OrthoSize[buildIndex]; //grabs cam size from datalevel script.
        // The camera controller is disabled so it cannot override the scripted framing.
        ToggleGUI(1);
    }

    /// <summary>
    /// Calls the lerp function of the camera.
    /// </summary>
    public void StartGame()
    {
        // Started by name so StopCoroutine("ZoomIn") can stop it. Calling this twice runs two
        // zooms at once.
        StartCoroutine("ZoomIn");
    }

    /// <summary>
    /// Lerps the camera positioning and orthographic size to the default values.
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator ZoomIn()
    {
        //LERPS TO DEFAULT POSITION AS LONG AS IT IS GREATER THAN 0.1F
        while (Vector3.Distance(mainCamObj.transform.position, defaultCamPos) > 0.1f || Mathf.Abs(mainCam.orthographicSize - defaultCamSize) > 0.1f)
        {
            //CAM POS LERP
            mainCamObj.transform.position = Vector3.Lerp(mainCamObj.transform.position, defaultCamPos, speed * Time.deltaTime);

            //CAM SIZE LERP
            mainCam.orthographicSize = Mathf.Lerp(mainCam.orthographicSize, defaultCamSize, speed * Time.deltaTime);

            // Each frame covers speed * deltaTime of the remaining gap. At 60 fps that is about
            // 1/6; below 10 fps the factor exceeds 1 and Lerp clamps, so it lands in one step.
            yield return null;
        }
        //SET CAMERA TO DEFAULT POSITION
        mainCamObj.transform.position = defaultCamPos;
        // The loop runs until both position and size are within 0.1. These snaps finish
        // both. For level 0 the opening framing already equals the default, so the
        // loop body never runs.
        mainCam.orthographicSize = defaultCamSize;

        //TOGGLE GUI
        ToggleGUI(2);

        //DISABLE THIS GAMEOBJECT
        gameObject.SetActive(false);

        //QUIT ALLOWED
        GameManager.instance.quitEnabled = true;

        // Deactivating the object above stops this coroutine at this yield. The statements before
        // it still run in the same frame.
        yield return null;
    }

    /// <summary>
    /// Toggles the UI
    /// State 1: To disable the ui
    /// State 2: To enable the ui
    /// </summary>
    /// <param name="GUIState">State of the UI</param>
    private void ToggleGUI(int GUIState)
    {
        // Only states 1 and 2 do anything. Any other value is ignored.
        switch (GUIState)
        {
            //State 1: To disable the ui
            case 1:
                canvasStartGamePrompt.SetActive(false);
                canvasControls.SetActive(false);
                canvasGUI.SetActive(false);

                //CAM MOVE NOT ALLOWED
                cameraController.enabled = false;
                break;

            //State 2: To enable the ui
            case 2:
                canvasStartGamePrompt.SetActive(false);

                //CONTROLS ENABLED
                canvasControls.SetActive(true);
                // Looked up after the canvas is activated, because GetComponentInChildren skips
                // inactive objects by default.
                UIJoystickController uiJoystickController = canvasControls.GetComponentInChildren<UIJoystickController>();
                uiJoystickController.Initialize();
                uiJoystickController.gameLevelStart = this;

                //GUI ENABLED
                canvasGUI.SetActive(true);

                // The controller is re-enabled only after the camera has snapped to the default
                // framing.
                cameraController.enabled = true;

                //START GAME HINT TIMER
                Invoke("ShowStartGameHint", 2.0f);
                break;
        }
    }

    /// <summary>
    /// Call Method to show start game hint.
    /// </summary>
    void ShowStartGameHint()
    {
        // Runs 2 s after the UI appears. If the timer was already started, neither the prompt nor
        // the waiting animation is shown.
        if (!startGameTime)
        {
            canvasStartGamePrompt.SetActive(true);

            //PLAY SWAGGER ANIMATION
            playerAnim.SetBool("waiting", true);
        }     
    }

        
	/// <summary>
	/// Starts the game timer.
	/// </summary>
	public void StartGameTimer()
    {
        // Set first, so a pending ShowStartGameHint sees it and stays quiet.
        startGameTime = true;

        //TURNS OFF "START GAME HINT"
        if (canvasStartGamePrompt.activeSelf)
        {
            canvasStartGamePrompt.SetActive(false);
        }

        //STOP SWAGGER ANIMATION
        playerAnim.SetBool("waiting", false);

        //GRABS THE START TIME
        canvasGUI.GetComponentInChildren<GameTimer>().StartTimer();
    }
}
