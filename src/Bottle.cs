/*
 * Plays a randomly pitched sound on each collision faster than 0.1 relative speed.
 */
using UnityEngine;

public class Bottle : MonoBehaviour {
	AudioSource audio;

	void Awake() {
		audio = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision collision) {
		if(collision.relativeVelocity.magnitude > 0.1f) {
			audio.pitch = Random.Range(0.5f, 1.5f);
			audio.Play();
		}
	}
}
