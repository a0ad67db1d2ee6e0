using UnityEngine;

/// <summary>
/// Keeps this object (the main camera or the player's shadow) at a fixed offset from the player.
/// </summary>
public class CameraController : MonoBehaviour
{
    private Transform player;

    /// <summary>
    /// Distance from the player, taken when Initialize is called.
    /// </summary>
    private Vector3 offset;

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Takes the offset from the player's current position; GameStory calls it when the shadow
    /// appears.
    /// </summary>
    public void Initialize()
    {
        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player").transform;

        offset = transform.position - player.position;
    }

    /// <summary>
    /// Runs after the player moved in this frame; disabling the script stops the following.
    /// </summary>
    void LateUpdate()
    {
        transform.position = player.position + offset;
    }
}
