/*
 * Counts elapsed time while started and shows it as MM:ss.ff on the Text of the same object. It
 * can also save a best time for each scene, in milliseconds. StartTimer and StopTimer only toggle
 * counting and never reset curTime, so StoreBestTime records whatever has built up when it is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameTimer : MonoBehaviour
{
    public Text curTimeDisplay;
    public int totalMillisec;

    public bool bestTime;
    public bool firstTime;

    private bool startTime = false;
    private float curTime = 0;

    private void Awake()
    {
        // Replaces any Text set in the inspector with the one on this GameObject.
        curTimeDisplay = GetComponent<Text>();
    }

    private void Update()
    {
        if (startTime)
        {
            // Example: curTime 75.437 gives hundredths floor(7543.7 % 100) = 43, seconds
            // floor(75.437 % 60) = 15, minutes floor(75.437 / 60) = 1, shown as 01:15.43.
            curTime += Time.deltaTime;

            // Format hundredths of a second
            int hundredths = Mathf.FloorToInt((curTime * 100) % 100);

            // Format seconds
            int seconds = Mathf.FloorToInt(curTime % 60);
            // Seconds % gives limit on total value
            // MM:ss.ff
            // 60.0f % 60 = 0
            // 59.05f % 60 = 59

            // Format minutes
            int minutes = Mathf.FloorToInt(curTime / 60);
            // Seconds / 60 gives value for minutes since only means minus
            // MM:ss:ff
            // 60.0f / 60 = 1
            // 59.0f / 60 = 0.98 rounded down to 0

            curTimeDisplay.text = string.Format("{0:D2}:{1:D2}.{2:D2}", minutes, seconds, hundredths);
        }
    }

    public void StartTimer()
    {
        startTime = true;
    }

    public void StopTimer()
    {
        startTime = false;
    }

    public void StoreBestTime()
    {
        // The key is built from the active scene's name, so each level keeps its own record.
        string recordName = SceneManager.GetActiveScene().name + "_BestTime";

        // Floored to whole milliseconds, so 75.437 s becomes 75437.
        totalMillisec = Mathf.FloorToInt(curTime * 1000);
        if (ZPlayerPrefs.HasKey(recordName))
        {
            firstTime = false;
            // Lower is better. Only a strictly smaller time replaces the stored record and sets
            // bestTime, and a scene with no record stores the first time and sets firstTime.
            if (ZPlayerPrefs.GetInt(recordName) > totalMillisec)
            {
                bestTime = true;
                ZPlayerPrefs.SetInt(recordName, totalMillisec);
            }
        }
        else
        {
            firstTime = true;
            ZPlayerPrefs.SetInt(recordName, totalMillisec);
        }
    }
}
