/*
 * Finishes a level once the player has stood inside this trigger for two seconds in a row. It
 * stops the timer, hides the player, spawns an exit effect, unlocks a level and swaps the audio.
 * After short delays it hides the shadow and shows the escape panel. Leaving the trigger resets
 * the count.
 */
using UnityEngine;

public class TriggerLevelExit : MonoBehaviour
{
    PlayerController playerController;
    float elapsedTime;
    bool gameOver;
    GameObject playerCharacter;
    GameObject playerShadow;

    public AudioClip sound;
    public Collider exitCollider;
    public GameObject prefabExitParticle;

    private void Awake()
    {
        playerCharacter = GameObject.FindGameObjectWithTag("Player");
        playerController = playerCharacter.GetComponent<PlayerController>();

        playerShadow = GameObject.FindGameObjectWithTag("PlayerShadow");
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Time builds up only while the player stays inside, and OnTriggerExit sets it back to
            // zero, so the two seconds must be unbroken.
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 2 && !gameOver)
            {
                GameManager.instance.gameTimer.StopTimer();
                playerController.enabled = false;
                playerCharacter.SetActive(false);

                Instantiate(prefabExitParticle, playerCharacter.transform.position, Quaternion.identity);

                if (GameManager.instance.buildIndex != 34) // LEVEL 32 done
                {
                    // The argument is one below the build index, so build index 5 unlocks level 4.
                    GameManager.instance.UnlockLevel(GameManager.instance.buildIndex - 1);
                }  

                AudioManager.instance.PlaySingle(sound,true);
                AudioManager.instance.StopAllMusic();
                AudioManager.instance.StopRunning();

                exitCollider.enabled = false;
                gameOver = true;

                // Invoke finds these methods by their string names, so renaming
                // DeactivateCharacter or ActivateGameOverPanel means changing these strings too.
                // The panel appears half a second after the character and shadow are hidden.
                Invoke("DeactivateCharacter", 1f);
                Invoke("ActivateGameOverPanel", 1.5f);
            }
            else
                gameOver = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            elapsedTime = 0;
        }
    }

    void ActivateGameOverPanel()
    {
        GameManager.instance.GameOverPanel("YOU ESCAPED!");
    }

    void DeactivateCharacter()
    {
        playerCharacter.SetActive(false);
        playerShadow.SetActive(false);
    }
}
