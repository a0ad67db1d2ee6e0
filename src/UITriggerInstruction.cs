/*
 * When a Player-tagged collider enters, calls StorySequence(3) on storyEvent's GameStory, then
 * destroys this object.
 */
using UnityEngine;

public class UITriggerInstruction : MonoBehaviour {

	public GameObject storyEvent;

	void OnTriggerEnter(Collider other){

		if (other.CompareTag ("Player")) {
			storyEvent.GetComponent<GameStory> ().StorySequence (3);
			Destroy (this.gameObject);
		}
	}
}
