/*
 * Public hook that switches off this component's own GameObject.
 */
using UnityEngine;

public class GameObjectDeactivate : MonoBehaviour
{
    public void DeactivateGameObject()
    {
        gameObject.SetActive(false);
    }
}
