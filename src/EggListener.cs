using UnityEngine;

/// <summary>
/// Trigger Easter egg sequence.
/// </summary>
public class EggListener : MonoBehaviour
{
    /// <summary>
    /// Reference to the GameStory gameobject.
    /// </summary>
    public GameObject gameStory;

    /// <summary>
    /// Reference to the blackscreen canvas.
    /// </summary>
    public GameObject blackCanvas;

    /// <summary>
    /// Fades the black screen.
    /// </summary>
    public void FadeToBlack()
    {
        // Both public handlers need their Inspector references set; each does a single
        // GetComponent lookup per call.
        blackCanvas.GetComponent<UIFadingCanvas>().Fade(0f, 1f, 0.1f, 0f);
    }

    /// <summary>
    /// Starts storytelling.
    /// </summary>
    public void BeginStoryTelling()
    {
        // Always starts the story from sequence 0.
        gameStory.GetComponent<GameStory>().StorySequence(0);
    }
}
