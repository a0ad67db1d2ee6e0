/*
 * Hides a target object at load and shows it when a Player-tagged collider enters this trigger;
 * nothing here hides it again.
 */
using UnityEngine;

public class TriggerActivateGameObject : MonoBehaviour
{
    public GameObject targetGameObject;

    private void Awake()
    {
        targetGameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            targetGameObject.SetActive(true);
        }
    }
}
