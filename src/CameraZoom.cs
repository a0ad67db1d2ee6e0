/*
 * Lets the player hold a UI element to zoom the camera out to a level-wide view, and snaps it back
 * on release. Pressing hides the pause button, disables CameraController so it does not move the
 * camera during the zoom, and starts a coroutine that eases position and orthographic size toward
 * the DataLevels entries for the current build index. Releasing stops that coroutine, re-enables
 * CameraController and the pause button, and resets the camera to DataLevels entry 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraZoom : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject mainCamObj, pauseBtn, startRecordingBtn;
    private Camera mainCam;
    private CameraController cameraController;
    private int curLevel;
    private Vector3 defaultCamPos;
    private float defaultCamSize;

    float speed = 10f;

    private void Awake()
    {
        mainCam = mainCamObj.GetComponent<Camera>();
        cameraController = mainCamObj.GetComponent<CameraController>();
        defaultCamPos = DataLevels.CamPos[0];
        defaultCamSize = DataLevels.OrthoSize[0];
    }

    void Start()
    {
        // Used as the index into the DataLevels arrays, so it must lie within their bounds.
        curLevel = GameManager.instance.buildIndex;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pauseBtn.SetActive(false);
        cameraController.enabled = false;
        StartCoroutine("ZoomOut");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Stopping by name works here because the coroutine was started by its string name.
        StopCoroutine("ZoomOut");
        cameraController.enabled = true;
        mainCamObj.transform.position = defaultCamPos;
        mainCam.orthographicSize = defaultCamSize;
        pauseBtn.SetActive(true);
    }

    IEnumerator ZoomOut()
    {
        // Each frame moves speed × deltaTime of the remaining gap, about 0.17 at 60 fps; once
        // position and size are both within 0.1 of the target the loop ends and the values are set
        // exactly.
        while (Vector3.Distance(mainCamObj.transform.position, DataLevels.CamPos[curLevel]) > 0.1f || Mathf.Abs(mainCam.orthographicSize - DataLevels.OrthoSize[curLevel]) > 0.1f)
        {
            mainCamObj.transform.position = Vector3.Lerp(mainCamObj.transform.position, DataLevels.CamPos[curLevel], speed * Time.deltaTime);
            mainCam.orthographicSize = Mathf.Lerp(mainCam.orthographicSize, DataLevels.OrthoSize[curLevel], speed * Time.deltaTime);
            yield return null;
        }
        mainCamObj.transform.position = DataLevels.CamPos[curLevel];
        mainCam.orthographicSize = DataLevels.OrthoSize[curLevel];
        yield return null;
    }
}
