using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles the color of the level exit and start gate.
/// </summary>
public class EffectsLevelExitStartColor : MonoBehaviour
{
    /// <summary>
    /// Reference to the start and end level particles.
    /// </summary>
    public ParticleSystem v1, v2, h1, h2;

    /// <summary>
    /// Called from Unity backend.
    /// Checks if the current level is a winter level, to colour the gate accordingly.
    /// </summary>
    private void Start()
    {
        //FIND THE VERTICLE AND HORIZONTAL PARTICLE SYSTEMS
        ParticleSystem.MainModule pSystemV1 = v1.main;
        // MainModule is a struct, but its setters write through to the particle system, so
        // assigning startColor on these locals takes effect.
        ParticleSystem.MainModule pSystemV2 = v2.main;
        ParticleSystem.MainModule pSystemH1 = h1.main;
        ParticleSystem.MainModule pSystemH2 = h2.main;

        //IF THE LEVEL IS A WINTER LEVEL THEN CHANGE SOME COLORS
        if (SceneManager.GetActiveScene().name.Contains("Winter"))
        {
            // Any scene whose name contains "Winter" (case-sensitive) gets a cream tint on all
            // four gate systems.
            Color color = new Color32(255, 228, 153, 255);
            pSystemV1.startColor = color;
            pSystemV2.startColor = color;
            pSystemH1.startColor = color;
            pSystemH2.startColor = color;
        }

        else
        {
            // Other scenes are set to white, so the prefab's own start colour is always
            // overridden.
            pSystemV1.startColor = Color.white;
            pSystemV2.startColor = Color.white;
            pSystemH1.startColor = Color.white;
            pSystemH2.startColor = Color.white;
        }
    }
}
