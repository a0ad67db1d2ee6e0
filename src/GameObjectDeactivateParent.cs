/*
 * Public hook that switches off this object's parent, so the object needs a parent transform.
 */
using UnityEngine;

public class GameObjectDeactivateParent : MonoBehaviour
{
    public void DeactivateParentGameObject()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
