using UnityEngine;

/// <summary>
/// Artefact from the past.
/// Stores the last played level.
/// </summary>
public class GameLevelTracker : MonoBehaviour
{
    /// <summary>
    /// Stores the last played level.
    /// </summary>
    private void Start()
    {
        // Written on every level start and overwrites the previous value.
        PlayerPrefs.SetInt("LevelLastPlayed", GameManager.instance.buildIndex);
    }
}
