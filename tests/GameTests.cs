/*
 * Drives the whole game through the console host's Tap and Flick and the stubs' frame loop,
 * building a fresh scene in each test. The tests check the score, the target, sounds, the saved
 * record, ads, purchases and sharing. Each test instance gets its own temporary directory as
 * persistentDataPath, so saved records do not leak between tests. Parallel runs are turned off
 * because the engine's lists, the managers' static instances and Console output are shared.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	string dir = Directory.CreateTempSubdirectory().FullName;
	static GameManager game => GameManager.manager;
	static UIManager ui => UIManager.ui;
	static Rigidbody bottle => game.activeBottle;
	string file => Path.Combine(dir, "playerInfo.dat");

	void Load(string saved = null) {
		Application.persistentDataPath = dir;
		if(saved != null)
			File.WriteAllText(file, saved);
		GameScene.Load();
		// One frame wakes the freshly built scene.
		Frames(1);
	}

	static void Frames(int n) {
		while(n-- > 0)
			Engine.Frame();
	}

	/// <summary>
	/// The sideways share d grows with the distance to the target; Fall uses d = 1, a purely
	/// sideways flick with no upward part.
	/// </summary>
	static void Land() => Flick((game.target.position.x - bottle.transform.position.x) / 49.7f);
	static void Fall() => Flick(1);

	static void Flick(float d) {
		// The flick always has length 100, since (100d)² + (100√(1−d²))² = 100², and d above 1
		// would give NaN; y 0.3 is the height the touch test uses to hit the bottle.
		Program.Flick(bottle.transform.position.x, 0.3f, 100 * d, 100 * (float)Math.Sqrt(1 - d * d));
		// 600 frames give the throw ten seconds to land or fall.
		Frames(600);
	}

	static int Plays(Component c) => c.GetComponent<AudioSource>().plays;
	static string Trigger => ui.GetComponent<Animator>().trigger;

	static string Output(Action act) {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		act();
		return output.ToString();
	}

	/// <summary>
	/// Calls ProcessPurchase directly, because the stub store declines every InitiatePurchase.
	/// </summary>
	static void Buy(string id) => PurchaseManager.purchaseManager.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = new Product(id) });

	[Fact]
	public void TouchOnTheBottleStartsARound() {
		Load();
		// At y -0.7 the touch falls inside the target box (y -1 to 0), not on the bottle, so no
		// round starts.
		Program.Tap(0, -0.7f);
		Assert.False(game.active);
		Program.Tap(0, 0.3f);
		Assert.True(game.active);
		Assert.Equal("0", ui.scoreText.text);
		Assert.Equal("start game", Trigger);
	}

	[Fact]
	public void FlickThrowsTheBottleOnceWithASound() {
		Load();
		Program.Flick(0, 0.3f, 100, 0);
		Assert.Equal(7.5f, bottle.velocity.x, 3);
		Assert.Equal(1, Plays(game));
		Frames(60);
		Vector3 p = bottle.transform.position;
		Program.Flick(p.x, p.y + 0.3f, 0, 100);
		Assert.Equal(1, Plays(game));
	}

	[Fact]
	public void LandingScoresMovesAndNarrowsTheTarget() {
		Load();
		Rigidbody first = bottle;
		Land();
		Assert.Equal("1", ui.scoreText.text);
		Assert.Equal("add point", Trigger);
		Assert.True(ui.newBestText.gameObject.activeSelf);
		Assert.True(Math.Abs(game.target.position.x) >= 2);
		for(int score = 2; score <= 5; score++)
			Land();
		Assert.False(first);
		Assert.Equal("5", ui.scoreText.text);
		// Five landings narrow the target from 3 to 2.4.
		Assert.Equal(2.4f, game.target.localScale.x, 3);
	}

	[Fact]
	public void LandingClinks() {
		Load();
		Rigidbody first = bottle;
		Land();
		Assert.Equal(1, Plays(first));
		Assert.InRange(first.GetComponent<AudioSource>().pitch, 0.5f, 1.5f);
	}

	[Fact]
	public void FallEndsTheRoundAndSavesTheBest() {
		Load();
		Land();
		Fall();
		Assert.Equal("end game", Trigger);
		Assert.Equal("1", ui.highScoreText.text);
		Assert.Contains("\"highScore\":1", File.ReadAllText(file));
		Assert.False(ui.newBestText.gameObject.activeSelf);
		// The end of the round puts the target and the bottle back at x 0.
		Assert.Equal(0, game.target.position.x);
		Assert.Equal(0, bottle.transform.position.x);
	}

	[Fact]
	public void SoundButtonTogglesTheMixer() {
		Load();
		ui.ToggleVolume();
		game.masterMixer.GetFloat("volume", out float volume);
		Assert.Equal(-80, volume);
		Assert.Same(ui.soundsOff, ui.sounds.sprite);
		ui.ToggleVolume();
		game.masterMixer.GetFloat("volume", out volume);
		Assert.Equal(0, volume);
		Assert.Same(ui.soundsOn, ui.sounds.sprite);
		Assert.Equal(1, Plays(ui));
	}

	[Fact]
	public void PlayerRecordIsLoadedAndADamagedOneIgnored() {
		Load("{\"highScore\":7,\"ads\":false}");
		Assert.Equal("7", ui.highScoreText.text);
		Assert.Equal(ui.adsRemovedColor, ui.noAds.color);
		// A truncated record must leave the high score at 0.
		Load("{\"highScore\":");
		Assert.Equal("0", ui.highScoreText.text);
	}

	[Fact]
	public void EveryFifthEndShowsAnAdUntilAdsAreRemoved() {
		Load();
		// Four round ends show no ad; the fifth one does.
		Assert.DoesNotContain("Ad shown", Output(() => { for(int i = 0; i < 4; i++) Fall(); }));
		Assert.Contains("Ad shown", Output(Fall));
		Buy("remove_ads");
		Assert.DoesNotContain("Ad shown", Output(() => { for(int i = 0; i < 5; i++) Fall(); }));
	}

	[Fact]
	public void OnlyACompletedPurchaseRemovesAds() {
		Load();
		Assert.Contains("OnPurchaseFailed", Output(ui.RemoveAds));
		Buy("coins");
		Assert.True(PlayerInfo.info.ads);
		Buy("remove_ads");
		Assert.False(PlayerInfo.info.ads);
		Assert.Contains("\"ads\":false", File.ReadAllText(file));
		Assert.Equal(ui.adsRemovedColor, ui.noAds.color);
	}

	[Fact]
	public void PriceComesFromTheStore() {
		Load();
		// The price is set after the store has initialized, so GetPrice must read it at call time.
		UnityPurchasing.prices["remove_ads"] = "0,99 €";
		Assert.Equal("0,99 €", PurchaseManager.purchaseManager.GetPrice("remove_ads"));
	}

	[Fact]
	public void ShareSendsTheHighScoreThroughAChooser() {
		Load("{\"highScore\":2}");
		string shared = Output(() => { ui.Share(); Frames(1); });
		Assert.Contains("EXTRA_TEXT, Beat my highscore of 2 ", shared);
		// The stub prints each Android call, so the chooser appears as a printed call chain.
		Assert.Contains("currentActivity.startActivity(android.content.Intent.createChooser)", shared);
		Assert.Equal(1, Plays(ui));
	}

	[Fact]
	public void RateOpensTheStorePage() {
		Load();
		Assert.StartsWith("OpenURL market://details?id=", Output(ui.Rate));
		Assert.Equal(1, Plays(ui));
	}
}
