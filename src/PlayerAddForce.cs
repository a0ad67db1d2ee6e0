/*
 * While the Player-tagged collider stays in this trigger, pushes the player's rigidbody with
 * forceDirection in world axes every physics step.
 */
using UnityEngine;

public class PlayerAddForce : MonoBehaviour
{
    public Vector3 forceDirection;
    private Rigidbody playerRigidbody;

    void Awake()
    {
        playerRigidbody = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerRigidbody.AddForce(forceDirection);
        }
    }
}
