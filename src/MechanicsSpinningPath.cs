/*
 * Spins this object every frame; rotationDirection is Euler degrees per second about each axis.
 */
using UnityEngine;

public class MechanicsSpinningPath : MonoBehaviour
{
    public Vector3 rotationDirection;

    void Update()
    {
        transform.Rotate(rotationDirection * Time.deltaTime);
    }
}
