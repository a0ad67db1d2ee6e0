// Stands for the nest's hatch clip in level 0: the engine stand-in plays no clips, so this calls
// the clip's two animation events on the nest's EggListener once the story texts are read.
using UnityEngine;

public class NestHatchClip : MonoBehaviour
{
    // Seconds from the scene's start: the story texts are in by 2.5 s, the black screen's fade takes 0.1 s.
    const float FadeToBlackTime = 5f;
    const float BeginStoryTellingTime = 5.2f;

    void Start()
    {
        Invoke("FadeToBlack", FadeToBlackTime);
        Invoke("BeginStoryTelling", BeginStoryTellingTime);
    }

    void FadeToBlack()
    {
        GetComponent<EggListener>().FadeToBlack();
    }

    void BeginStoryTelling()
    {
        GetComponent<EggListener>().BeginStoryTelling();
    }
}
