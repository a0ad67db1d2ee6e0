/*
 * Collects a coin when the player enters its trigger: it adds coinValue to GameManager's total,
 * plays the clip and starts the collected animation.
 */
using UnityEngine;

public class TriggerCoinCollect : MonoBehaviour
{
    public AudioClip clip;
    public int coinValue;
    public Animator anim;
    public Collider coinCollider;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Turning the collider off first stops repeated entries from counting the coin twice.
            coinCollider.enabled = false;

            GameManager.instance.AddTotalCoins(coinValue);
            AudioManager.instance.PlaySingle(clip, false);

            anim.SetBool("collected", true);
        }
    }

    /// <summary>
    /// Destroys the parent object, so the coin must sit under a parent.
    /// </summary>
    public void DestroyThis()
    {
        Destroy(transform.parent.gameObject);
    }
}
