using UnityEngine;

/// <summary>
/// Handles the spawning of the wind in the ending.
/// </summary>
public class EffectsWind : MonoBehaviour
{
    /// <summary>
    /// Wind array.
    /// </summary>
    public GameObject[] windArray;

    /// <summary>
    /// Min wait time for wind spawning.
    /// </summary>
    private float minTime = 5;

    /// <summary>
    /// Max wait time for wind spawning.
    /// </summary>
    private float maxTime = 10;

    /// <summary>
    /// Called from Unity backend.
    /// Starts spwaning the wind.
    /// </summary>
    private void Start()
    {
        Invoke("SpawnWind", UnityEngine.Random.Range(minTime, maxTime));
    }

    /// <summary>
    /// Spawns the wind at a random time.
    /// </summary>
    private void SpawnWind()
    {
        int rand = UnityEngine.Random.Range(0, windArray.Length);
        // Every wind element needs a RectTransform.
        RectTransform rectTransform = windArray[rand].GetComponent<RectTransform>();
        // Keeps the whole rect inside the screen. For example, with a 1080 px wide screen and a
        // 200 px wide rect, x falls between -440 and 440.
        rectTransform.localPosition = new Vector3(UnityEngine.Random.Range(-Screen.width / 2 + rectTransform.sizeDelta.x / 2, Screen.width / 2 - rectTransform.sizeDelta.x / 2),
                                                  UnityEngine.Random.Range(-Screen.height / 2 + rectTransform.sizeDelta.y / 2, Screen.height / 2 - rectTransform.sizeDelta.y / 2),
                                                  0);
        // Unlike water and waves, an element that is already active is simply moved and reused.
        windArray[rand].SetActive(true);
        // Reschedules every 5 to 10 s whatever element was picked.
        Invoke("SpawnWind", UnityEngine.Random.Range(minTime, maxTime));
    }
}
