/*
 * Fades a CanvasGroup's alpha after a delay, then starts the game if a GameLevelStart is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFadingCanvas : MonoBehaviour {

    public GameLevelStart gameLevelStart;

    public void Fade(float beginAlpha, float endAlpha, float alphaDuration, float delay)
    {
        StartCoroutine(BeginFade(beginAlpha, endAlpha, alphaDuration, delay));
    }

    private IEnumerator BeginFade(float from, float to, float duration, float delay)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        yield return new WaitForSeconds(delay);

        float elapsedTime = 0f;
        // Mathf.Lerp clamps its fraction, so the last frame lands exactly on the target value.
        // With a zero duration the loop runs once and jumps straight to it.
        while (elapsedTime <= duration)
        {
            elapsedTime += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(from, to, elapsedTime / duration);
            yield return null;
        }
        if (gameLevelStart != null)
        {
            gameLevelStart.StartGame();
        }

        yield return null;
    }
}
