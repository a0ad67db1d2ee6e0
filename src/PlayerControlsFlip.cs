/*
 * Reverses the player's controls while the Player-tagged collider stays inside this trigger and
 * restores them when it leaves, through PlayerController.activateOppositeControls on the tagged
 * player.
 */
using UnityEngine;

public class PlayerControlsFlip : MonoBehaviour
{
    private PlayerController playerController;

    private void Awake()
    {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerController.activateOppositeControls = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerController.activateOppositeControls = false;
        }
    }
}
