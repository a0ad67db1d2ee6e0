using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each level button of the level selection open or locked.
/// </summary>
public class UILevelSelectSwatches : MonoBehaviour
{
    /// <summary>
    /// One button per level, index = level number; a locked button's child is its lock overlay.
    /// </summary>
    public Button[] levelButtons;

    /// <summary>
    /// Runs each time the level selection is shown, and when toggled off and on to refresh.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < levelButtons.Length; i++)
        {
            bool unlocked = GameManager.instance.levelUnlocked[i];
            levelButtons[i].interactable = unlocked;

            if (unlocked && levelButtons[i].transform.childCount > 0)
                Destroy(levelButtons[i].transform.GetChild(0).gameObject);
        }
    }
}
