using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen joystick: the drag from the touch-down point gives the player's input.
/// </summary>
public class UIJoystickController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// Read by PlayerController; x and y lie within the unit circle.
    /// </summary>
    public Vector2 joystickInput;

    /// <summary>
    /// True while the joystick is touched.
    /// </summary>
    public bool swipe;

    /// <summary>
    /// Drag distance in pixels that gives a full push.
    /// </summary>
    public float dragRadius = 100f;

    /// <summary>
    /// Set by GameLevelStart when the controls appear; the first touch starts its timer.
    /// </summary>
    public GameLevelStart gameLevelStart;

    /// <summary>
    /// Set by GameStory in the tutorial; the first touch closes the move instructions.
    /// </summary>
    public GameStory gameStory;

    private Vector2 touchStart;

    public void OnPointerDown(PointerEventData eventData)
    {
        touchStart = eventData.position;
        swipe = true;

        if (gameLevelStart != null && !gameLevelStart.startGameTime)
            gameLevelStart.StartGameTimer();

        // Only the first touch closes the instructions.
        if (gameStory != null)
        {
            gameStory.CloseMoveInstructions();
            gameStory = null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        joystickInput = Vector2.ClampMagnitude((eventData.position - touchStart) / dragRadius, 1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TerminateTouch();
    }

    /// <summary>
    /// Ends the touch: no input until the next one.
    /// </summary>
    public void TerminateTouch()
    {
        joystickInput = Vector2.zero;
        swipe = false;
    }

    /// <summary>
    /// Called when the controls are shown again, so no old touch keeps moving the player.
    /// </summary>
    public void Initialize()
    {
        TerminateTouch();
    }
}
