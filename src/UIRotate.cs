using UnityEngine;

public class UIRotate : MonoBehaviour
{
    private RectTransform thisObject;
    public float speed;

    void Start()
    {
        thisObject = gameObject.GetComponent<RectTransform>();
    }

    void Update()
    {
        // Speed is degrees per second about the screen axis, so 90 gives a quarter turn each
        // second.
        thisObject.Rotate(Vector3.forward * speed * Time.deltaTime);
    }
}
