/*
 * When the player enters this trigger, it ends the run: it disables player input, shows the
 * game-over panel, spawns a death effect at the player, hides the player and its shadow, and
 * replaces the music with a one-shot sound. Start looks up these references by tag, so objects
 * tagged Player and PlayerShadow must exist when the scene starts.
 */
using UnityEngine;

public class TriggerKillPlayer : MonoBehaviour
{
    public AudioClip sound;
    public GameObject prefabDeathParticle;

    PlayerController playerController;
    GameObject playerCharacter;
    GameObject playerShadow;

    void Start() {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        playerCharacter = GameObject.FindGameObjectWithTag("Player");
        playerShadow = GameObject.FindGameObjectWithTag("PlayerShadow");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Turning the controller off first stops the player from acting during the game-over
            // sequence.
            playerController.enabled = false;

            GameManager.instance.GameOverPanel("OH NO!");

            Instantiate(prefabDeathParticle, playerCharacter.transform.position, Quaternion.identity);

            playerCharacter.SetActive(false);
            playerShadow.SetActive(false);

            AudioManager.instance.PlaySingle(sound, true);
            AudioManager.instance.StopAllMusic();
            AudioManager.instance.StopRunning();
        }
    }

    private void SetAllCollidersStatus(bool active)
    {       
        BoxCollider[] colliders = GetComponents<BoxCollider>();
        foreach (BoxCollider col in colliders)
        {
            col.enabled = active;
        }
    }
}
