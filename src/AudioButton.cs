/*
 * Plays the assigned clip through the shared AudioManager at normal pitch each time the Button on
 * this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AudioButton : MonoBehaviour
{
    public AudioClip sound;

    /// <summary>
    /// Looks the Button up on each access; RequireComponent keeps one attached.
    /// </summary>
    private Button button
    {
        get
        {
            return GetComponent<Button>();
        }
    }

    void Start()
    {
        button.onClick.AddListener(() =>
        {
            PlaySound();
        });
    }

    void PlaySound()
    {
        AudioManager.instance.PlaySingle(sound, false);
    }
}
