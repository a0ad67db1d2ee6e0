/*
 * Spins its RectTransform about the Z axis by speed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class UIRotate : MonoBehaviour
{
    private RectTransform rectTransform;
    public float speed;

    void Start()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();
    }

    void Update()
    {
        rectTransform.Rotate(Vector3.forward * speed * Time.deltaTime);
    }
}
