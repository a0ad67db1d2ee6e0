/*
 * While the player stays in this trigger, orbits it around this object's position about world Y at
 * rotationSpeed degrees per second.
 */
using UnityEngine;

public class PlayerRotateAround : MonoBehaviour
{
    public float rotationSpeed;

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.transform.RotateAround(transform.position, Vector3.up, rotationSpeed * Time.deltaTime);
        }
    }
}
