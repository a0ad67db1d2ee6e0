using UnityEngine;

/// <summary>
/// Handles spawning effects for waves in the ending.
/// </summary>
public class EffectsWaves : MonoBehaviour
{
    /// <summary>
    /// Wave effects array.
    /// </summary>
    public GameObject[] waveArray;

    /// <summary>
    /// Min wait time to spawn a wave effect.
    /// </summary>
    private float minTime = 0.2f;

    /// <summary>
    /// Max wait time to spawn a wave effect.
    /// </summary>
    private float maxTime = 0.5f;

    /// <summary>
    /// Called from Unity backend.
    /// Starts spawning the effects.
    /// </summary>
    private void Start()
    {
        Invoke("SpawnWave", UnityEngine.Random.Range(minTime, maxTime));
    }

    /// <summary>
    /// Spawns a wave effect at a random time.
    /// </summary>
    private void SpawnWave()
    {
        // The upper bound is exclusive, so all waves can be picked. An empty array throws.
        int rand = UnityEngine.Random.Range(0, waveArray.Length);
        if (!waveArray[rand].activeSelf)
        {
            waveArray[rand].SetActive(true);
            // The next wave follows 0.2 to 0.5 s after one is switched on.
            Invoke("SpawnWave", UnityEngine.Random.Range(minTime, maxTime));
        }

        else
        {
            // Re-rolls immediately. At least one wave must be inactive for this to return.
            SpawnWave();
        }
    }
}
