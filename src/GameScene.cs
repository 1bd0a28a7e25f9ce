/*
 * Rebuilds the game's scene after clearing the engine. It makes a camera at z -10 and a 3-wide
 * target box whose top sits at y 0. It also makes an inactive kinematic bottle, an object holding
 * the managers and input, and a UI object with its texts and images, and it wires up the
 * references the managers read. No script runs here; a following Engine.Frame sends Awake and
 * Start.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// The start: builds what the editor's scene holds; the next frame wakes it.
public static class GameScene {
	public static void Load() {
		Engine.Clear();
		Add<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);

		Transform target = Add<BoxCollider>("Target").transform;
		target.position = new Vector3(0, -0.5f, 0);
		target.localScale = new Vector3(3, 1, 1);

		GameObject bottle = new GameObject("Bottle");
		// Left inactive, the bottle gets no Awake or Update, and physics and raycasts skip it
		// until it is activated.
		bottle.SetActive(false);
		Rigidbody body = bottle.AddComponent<Rigidbody>();
		body.isKinematic = true;
		bottle.AddComponent<BoxCollider>();
		bottle.AddComponent<Animator>();
		bottle.AddComponent<AudioSource>();
		bottle.AddComponent<Bottle>();

		GameObject game = new GameObject("Game");
		game.AddComponent<PlayerInfo>().ads = true;
		GameManager manager = game.AddComponent<GameManager>();
		manager.bottle = body;
		manager.target = target;
		manager.masterMixer = new AudioMixer();
		game.AddComponent<AdManager>();
		game.AddComponent<PurchaseManager>();
		game.AddComponent<Social>();
		game.AddComponent<AudioSource>();
		game.AddComponent<InputManager>();

		GameObject canvas = new GameObject("UI");
		canvas.AddComponent<Animator>();
		canvas.AddComponent<AudioSource>();
		UIManager ui = canvas.AddComponent<UIManager>();
		ui.scoreText = Add<Text>("Score");
		ui.highScoreText = Add<Text>("High Score");
		ui.newBestText = Add<Text>("New Best");
		ui.newBestText.gameObject.SetActive(false);
		ui.soundsOn = new Sprite { name = "on" };
		ui.soundsOff = new Sprite { name = "off" };
		ui.sounds = Add<Image>("Sounds");
		ui.sounds.sprite = ui.soundsOn;
		ui.noAds = Add<Image>("No Ads");
		ui.adsRemovedColor = new Color(0.5f, 0.5f, 0.5f, 1);
	}

	static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();
}
