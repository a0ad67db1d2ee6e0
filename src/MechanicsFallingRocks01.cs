/*
 * Repeats a falling-rock hazard forever. Each cycle resets the rock to its starting pose, holds it
 * still, lets physics drop it, then makes it harmless before the next reset. One cycle lasts 5.6
 * seconds: 0.1 held, 3 falling with colliders and the kill trigger on, and 2.5 with them off.
 */
using System.Collections;
using UnityEngine;

public class MechanicsFallingRocks01 : MonoBehaviour
{
    private TriggerKillPlayer triggerKill;

    private Vector3 initialPosition;
    private Quaternion initialRotation;

    private Rigidbody rb;

    void Start()
    {
        // TriggerKillPlayer and Rigidbody must be on this same object, and the start pose is
        // captured once here and reused every cycle.
        triggerKill = GetComponent<TriggerKillPlayer>();

        initialPosition = transform.position;
        initialRotation = transform.rotation;

        rb = GetComponent<Rigidbody>();

        StartCoroutine(RestartFallingRocks());
    }

    IEnumerator RestartFallingRocks()
    {
        while (true)
        {
            // Activate colliders
            SetKillTriggerStatus(true);

            // Reset Position/Rotation
            transform.position = initialPosition;
            transform.rotation = initialRotation;

            // Start sleeping
            rb.isKinematic = true;

            // Kinematic for 0.1 s so physics does not act on the freshly reset pose. Switching
            // back to dynamic lets the rock fall.
            yield return new WaitForSeconds(0.1f);

            // Start simulation
            rb.isKinematic = false;

            yield return new WaitForSeconds(3f);

            // Deactivate colliders
            SetKillTriggerStatus(false);

            yield return new WaitForSeconds(2.5f);
        }
    }

    /// <summary>
    /// Switches every BoxCollider on this object and the TriggerKillPlayer script together, on or
    /// off.
    /// </summary>
    void SetKillTriggerStatus(bool status)
    {
        SetAllCollidersStatus(status);
        triggerKill.enabled = status;
    }

    void SetAllCollidersStatus(bool active)
    {
        BoxCollider[] colliders;
        colliders = GetComponents<BoxCollider>();

        foreach (BoxCollider col in colliders)
        {
            col.enabled = active;
        }
    }
}
