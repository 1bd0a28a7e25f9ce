/*
 * Shows game and purchase state on screen: animator triggers for start, point and end, the score
 * and best texts, the sound icon and the remove-ads button. Button handlers forward to
 * GameManager, PurchaseManager and Social.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
	public static UIManager ui;
	Animator anim;

	public Text scoreText;
	public Text highScoreText;
	public Text newBestText;

	public Image sounds;
	public Sprite soundsOn;
	public Sprite soundsOff;

	public Image noAds;
	public Color adsRemovedColor;

	AudioSource audio;

	void Awake() {
		ui = this;
		anim = GetComponent<Animator>();
		audio = GetComponent<AudioSource>();
	}

	void Start() {
		highScoreText.text = string.Empty + PlayerInfo.info.highScore;

		if(!PlayerInfo.info.ads) {
			IndicateAdsRemoved();
		}
	}

	public void StartGame() {
		anim.SetTrigger("start game");

		scoreText.text = string.Empty + GameManager.manager.score;
	}

	public void ConfigureScore() {
		anim.SetTrigger("add point");

		scoreText.text = string.Empty + GameManager.manager.score;

		// The stored best changes only in EndGame, so during a run this compares against the
		// previous best.
		if(GameManager.manager.score > PlayerInfo.info.highScore) {
			newBestText.gameObject.SetActive(true);
		}
	}

	public void EndGame() {
		anim.SetTrigger("end game");

		highScoreText.text = string.Empty + PlayerInfo.info.highScore;
		newBestText.gameObject.SetActive(false);
	}

	public void ToggleVolume() {
		// Reads the flag before GameManager flips it, so the icon shows the new state.
		if(GameManager.manager.soundsOff) {
			sounds.sprite = soundsOn;
			audio.Play();
		} else {
			sounds.sprite = soundsOff;
		}
			
		GameManager.manager.ToggleSounds();
	}

	public void RemoveAds() {
		PurchaseManager.purchaseManager.RemoveAds();
	}

	public void IndicateAdsRemoved() {
		noAds.color = adsRemovedColor;
		// Turning off raycastTarget stops the button from receiving further clicks.
		noAds.raycastTarget = false;
	}

	public void Share() {
		audio.Play();
		Social.social.Share();
	}

	public void Rate() {
		audio.Play();
		Social.social.Rate();
	}
}
