/*
 * Starts or stops a run animation by setting the Animator's "speed" float to 1 or 0.
 */
using UnityEngine;

public class Animation_RunActivation : MonoBehaviour
{
    public Animator anim;

    public void ActivateRun()
    {
        anim.SetFloat("speed", 1f);
    }

    public void DeactivateRun()
    {
        anim.SetFloat("speed", 0f);
    }
}
