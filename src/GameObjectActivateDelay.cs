/*
 * Switches on a list of GameObjects once, a set number of seconds after this component starts.
 */
using UnityEngine;

public class GameObjectActivateDelay : MonoBehaviour
{
    public float delay;
    public GameObject[] targetGameObjects;

    void Start()
    {
        // Invoke finds the method by its name string, so renaming ActivateGameObjects breaks this
        // call without a compile error.
        Invoke("ActivateGameObjects", delay);
    }

    void ActivateGameObjects()
    {
        foreach (GameObject goActivate in targetGameObjects)
        {
            goActivate.SetActive(true);
        }
    }
}
