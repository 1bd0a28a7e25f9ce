/*
 * Runs the flip loop: Flick launches the current bottle, and the Airborne coroutine watches it. If
 * the bottle comes to rest, a point is scored and the target moves; if it drops below y 0, the
 * game ends. InputManager and UIManager read the score and the active and airborne flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour {
	public static GameManager manager;

	public int score;

	int gameCount;

	public bool active;
	public bool airborne;

	[Space(10)]
	public Rigidbody bottle;
	public Transform target;

	public Rigidbody activeBottle;
	Rigidbody lastBottle;

	float lastX;

	[Space(10)]
	public bool soundsOff;
	public AudioMixer masterMixer;


	void Awake() {
		manager = this;
	}
	
	void Start() {
		NewBottle(0);
	}

	void NewBottle(float range) {
		// Vector3.left negates the random value for x, so range 0 spawns the bottle at the origin.
		activeBottle = Instantiate(bottle, Vector3.left * Random.Range(-range / 2, range / 2), Quaternion.identity);
		activeBottle.centerOfMass = -Vector3.up * 0.75f;
	}

	public void StartGame() {
		gameCount++;

		active = true;
		score = 0;

		UIManager.ui.StartGame();
	}

	public void Flick(Vector2 direction) {
		activeBottle.isKinematic = false;
		// Only the sideways part depends on the flick, and direction.x lies in -1..1 once
		// normalized.
		activeBottle.velocity = new Vector3(7.5f * direction.x, 32.5f, 5.50f);
		activeBottle.AddTorque(146.5f, 0, 32.5f * direction.x);

		StartCoroutine(Airborne());
	}

	IEnumerator Airborne() {
		airborne = true;

		// The previous bottle's destroy animation is triggered, and the bottle is removed 0.167 s
		// later.
		if(lastBottle) {
			lastBottle.GetComponent<Animator>().SetTrigger("destroy");
			Destroy(lastBottle.gameObject, 0.167f);
		}

		lastBottle = activeBottle;

		// Speed at or below 0.01 counts as a landing.
		while(activeBottle.velocity.magnitude > 0.01f) {
			if(activeBottle.transform.position.y < 0) {
				EndGame();
				yield break;
			}

			yield return null;
		}

		Success();
	}

	IEnumerator ConfigureTarget(float x, float targetWidth) {
		float lerpTime = 0.5f;

		float startX = target.transform.position.x;
		float startWidth = target.transform.localScale.x;

		float startTime = Time.time;

		while(Time.time < startTime + lerpTime) {
			target.position = new Vector3(Mathf.Lerp(startX, x, (Time.time - startTime) / lerpTime), target.position.y, target.position.z);
			target.localScale = new Vector3(Mathf.Lerp(startWidth, targetWidth, (Time.time - startTime) / lerpTime), target.localScale.y, target.localScale.z);

			yield return null;
		}

		// Snaps to the end values, because the loop stops short of t = 1.
		target.position = new Vector3(x, target.position.y, target.position.z);
		target.localScale = new Vector3(targetWidth, target.localScale.y, target.localScale.z);
	}

	void Success() {
		score++;

		airborne = false;

		RescaleTarget();
		NewBottle(Random.Range(-2.5f, 2.5f));

		UIManager.ui.ConfigureScore();
	}

	void EndGame() {
		if(score > PlayerInfo.info.highScore) {
			PlayerInfo.info.highScore = score;
			PlayerInfo.info.Save();
		}
			

		airborne = false;

		UIManager.ui.EndGame();
		StartCoroutine(ConfigureTarget(0, 3));

		active = false;
		NewBottle(0);

		// gameCount rises in StartGame, so an ad follows every fifth game.
		if(gameCount == 5) {
			gameCount = 0;
			AdManager.ads.ShowAdPlacement();
		}
	}

	void RescaleTarget() {
		// Score is at least 1 here, so width is 12 / score, clamped to 1..3. Scores 1 to 4 give 3,
		// 6 gives 2, and 12 and up give 1.
		float width = 3 / (score / 4f);
		width = Mathf.Clamp(width, 1, 3);

		float range = 10 - width;
		float targetX = Random.Range(-range / 2, range / 2);

		// Redraws until the target lies at least 2 units from its last position.
		while(Mathf.Abs(lastX - targetX) < 2) {
			targetX = Random.Range(-range / 2, range / 2);
		}

		StartCoroutine(ConfigureTarget(targetX, width));
		lastX = targetX;
	}

	public void ToggleSounds() {
		if(soundsOff) {
			// 0 dB is normal level and -80 dB is silent.
			masterMixer.SetFloat("volume", 0);
			soundsOff = false;
		} else {
			masterMixer.SetFloat("volume", -80);
			soundsOff = true;
		}
	}
}
