// The host: the Unity player's part, on a console.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program {
	static void Main(string[] args) {
		// Invariant culture makes "0.3" parse, and positions print with a dot, on any locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if(args.Length > 0)
			Application.persistentDataPath = args[0];
		GameScene.Load();
		// One frame wakes the scene's scripts before any input is read.
		Engine.Frame();
		for(string line; (line = Console.ReadLine()) != null;) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				// The key is the command word plus the word count, so "tap 1 2" gives "tap3" and a
				// wrong argument count falls to default.
				switch(w.Length == 0 ? "" : w[0] + w.Length) {
				case "tap3": Tap(float.Parse(w[1]), float.Parse(w[2])); break;
				case "flick5": Flick(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4])); break;
				case "sound1": UIManager.ui.ToggleVolume(); break;
				case "noads1": UIManager.ui.RemoveAds(); break;
				case "share1": UIManager.ui.Share(); break;
				case "rate1": UIManager.ui.Rate(); break;
				default: throw new FormatException();
				}
			} catch(FormatException) {
				Console.WriteLine("commands: tap X Y | flick X Y DX DY | sound | noads | share | rate");
				continue;
			}
			// 600 frames at 1/60 s let ten seconds pass before the state is printed.
			for(int i = 0; i < 600; i++)
				Engine.Frame();
			UIManager ui = UIManager.ui;
			Transform target = GameManager.manager.target;
			Console.WriteLine($"score {ui.scoreText.text} | best {ui.highScoreText.text} | new best {(ui.newBestText.gameObject.activeSelf ? "shown" : "hidden")}"
				+ $" | sounds {ui.sounds.sprite.name} | no-ads {(ui.noAds.color.Equals(ui.adsRemovedColor) ? "greyed" : "on")}"
				+ $" | bottle x {GameManager.manager.activeBottle.transform.position.x + 0:0.00} | target x {target.position.x + 0:0.00} width {target.localScale.x:0.00}");
		}
	}

	static InputManager Input => GameManager.manager.GetComponent<InputManager>();

	public static void Tap(float x, float y) {
		PointerEventData touch = new PointerEventData { position = new Vector2(x, y) };
		Input.OnPointerDown(touch);
		Input.OnPointerUp(touch);
	}

	public static void Flick(float x, float y, float dx, float dy) {
		// The same event is pressed, dragged once by (dx, dy) a frame later, and released a frame
		// after that.
		PointerEventData touch = new PointerEventData { position = new Vector2(x, y) };
		Input.OnPointerDown(touch);
		Engine.Frame();
		touch.delta = new Vector2(dx, dy);
		touch.dragging = true;
		Input.OnDrag(touch);
		Engine.Frame();
		Input.OnPointerUp(touch);
	}
}
