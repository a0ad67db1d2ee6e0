using UnityEngine;

/// <summary>
/// Handles spawning effects for stylized water effects in the ending.
/// </summary>
public class EffectsStylizedWaterFX : MonoBehaviour
{
    /// <summary>
    /// Stylized effects array.
    /// </summary>
    public GameObject[] effectArray;

    /// <summary>
    /// Min wait time to spawn a stylised effect.
    /// </summary>
    private float minTime = 0.1f;

    /// <summary>
    /// Max wait time to spawn a stylised effect.
    /// </summary>
    private float maxTime = 0.2f;

    /// <summary>
    /// Called from Unity backend.
    /// Sets the camera and starts spawning the effects.
    /// </summary>
    private void Start()
    {
        // Uses whichever camera FindObjectOfType returns; with several cameras in the scene, which
        // one is picked is not defined.
        GetComponent<Canvas>().worldCamera = FindObjectOfType<Camera>();
        Invoke("SpawnEffect", UnityEngine.Random.Range(minTime, maxTime));
    }

    /// <summary>
    /// Spawns a stylised effect at a random time.
    /// </summary>
    private void SpawnEffect()
    {
        // The int overload of Random.Range excludes the upper bound, so every element can be
        // picked. An empty array throws here.
        int rand = UnityEngine.Random.Range(0, effectArray.Length);
        if (!effectArray[rand].activeSelf)
        {
            effectArray[rand].SetActive(true);
            // The next spawn is scheduled only after an inactive effect was switched on, 0.1 to
            // 0.2 s later.
            Invoke("SpawnEffect", UnityEngine.Random.Range(minTime, maxTime));
        }

        else
        {
            // Re-rolls at once without waiting. This relies on at least one effect being inactive
            // when it runs.
            SpawnEffect();
        }
    }
}
