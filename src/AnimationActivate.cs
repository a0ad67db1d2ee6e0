/*
 * Sets the chosen Animator bool parameter to boolValue when a Player-tagged collider enters this
 * trigger.
 */
using UnityEngine;

public class AnimationActivate : MonoBehaviour
{
    public Animator anim;
    public string animParam;
    public bool boolValue;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            anim.SetBool(animParam, boolValue);
        }
    }
}
