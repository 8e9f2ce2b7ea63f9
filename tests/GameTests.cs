using System;
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The jobs of the game, each driven through the player's scenes and commands.</summary>
public class GameTests
{
	/// <summary>
	/// Pixel positions, as x then y, for the touch and press commands on the stub's 1080 by 1920
	/// screen. Head and Belly land on the pet's regions, and Outside lands near a corner away from
	/// the pet.
	/// </summary>
	private const string Head = "540 1500", Belly = "540 700", Outside = "100 100";

	/// <summary>
	/// The stub store declines every InitiatePurchase, so a paid purchase is simulated by calling
	/// the purchasing manager's ProcessPurchase directly, always with a consumable product of the
	/// given id.
	/// </summary>
	private static void Pay(string productId) =>
		GameStorePurchasingManager.SharedGameStorePurchasingManager.ProcessPurchase(
			new PurchaseEventArgs(new Product(new ProductDefinition(productId, ProductType.Consumable))));

	#region Launch

	[Fact]
	public void Launch_MakesManagersOnce_GivesFreeCoinsOnFirstLaunchOnly_ThenLoadsMainScene()
	{
		using GameSession game = new GameSession();
		// At 1.5 s the launch scene is still up, so there is no pet yet and no banner has been
		// printed.
		string launching = game.Run("wait 1.5");
		Assert.Empty(Engine.FindAll<PetAnimationController>());
		Assert.DoesNotContain("banner", launching);

		// One more second reaches the main scene, whose first load is expected to show the banner,
		// initialize ads and grant the 10 free coins.
		string loaded = game.Run("wait 1");
		Assert.Single(Engine.FindAll<PetAnimationController>());
		Assert.Contains("banner: loaded", loaded);
		Assert.Contains("ads: initialized", loaded);
		Assert.Equal(10, game.Coins);

		// Feeding spends one coin, taking the balance from 10 to 9, so the later checks can tell a
		// repeated free grant apart from none.
		game.Run("wait 1", "tap feed");
		// Loading the launch scene again must neither duplicate the managers kept across loads nor
		// grant the free coins a second time.
		SceneManager.LoadScene("Launch");
		game.Run("wait 3");
		Assert.Single(Engine.FindAll<GameManager>());
		Assert.Single(Engine.FindAll<GameEconomyManager>());
		Assert.Single(Engine.FindAll<GameStorePurchasingManager>());
		Assert.Single(Engine.FindAll<SoundManager>());
		Assert.Equal(9, game.Coins);

		// A fresh program start on the same prefs file still reads 9, so the free coins come only
		// on the very first launch.
		game.Launch();
		game.Run("wait 3");
		Assert.Equal(9, game.Coins);
	}

	#endregion

	#region Pet

	[Fact]
	public void Pet_PlaysIntroWithHudAndBannerHidden_ThenShowsThem_StartsListening_AndCyclesIdle()
	{
		using GameSession game = new GameSession();
		// At 2.3 s the intro is playing with the coins label, the info and other buttons, and the
		// banner all hidden, and voice capture not yet started.
		string intro = game.Run("wait 2.3");
		Assert.StartsWith("Animations/intro/intro_", game.Frame);
		Assert.Contains("speaker: 'intro' 1.00 s", intro);
		Assert.False(Scenes.CoinsText.gameObject.activeInHierarchy);
		Assert.False(game.Shows("info") || game.Shows("other"));
		Assert.Equal("hidden", GoogleMobileAds.Api.BannerView.status);
		Assert.Equal(VoiceRepeater.ServiceStatus.NotStarted, game.Voice.currentServiceStatus);
		Assert.Equal(0.8789f, Scenes.Pet.transform.localScale.x, 3);

		// One second later the intro is over, and the HUD, the banner and listening are all on.
		game.Run("wait 1");
		Assert.True(Scenes.CoinsText.gameObject.activeInHierarchy && game.Shows("info") && game.Shows("other") && game.Shows("record"));
		Assert.Equal("shown", GoogleMobileAds.Api.BannerView.status);
		Assert.Equal(VoiceRepeater.ServiceStatus.Started, game.Voice.currentServiceStatus);

		HashSet<string> animations = new HashSet<string>();
		// Collects animation folder names (the second path segment, such as idle_one) until a
		// second distinct one is added or 5 s pass.
		game.Until(() => animations.Add(game.Frame.Split('/')[1]) && animations.Count == 2, 5);
		Assert.Contains("idle_one", animations);
		Assert.True(animations.Contains("idle_two") || animations.Contains("idle_three"));

		// Assert.False goes through the stub's bool conversion, so it checks that the sprite shown
		// earlier has been destroyed within 0.2 s.
		Sprite shown = Scenes.Pet.sprite;
		game.Run("wait 0.2");
		Assert.False(shown);
	}

	#endregion

	#region Touch

	[Fact]
	public void Touch_OnARegionPlaysItsAnimation_OutsideNothing()
	{
		using GameSession game = new GameSession();
		// A touch away from the pet leaves it idling.
		game.Run("wait 3.2", "touch " + Outside, "wait 0.2");
		Assert.StartsWith("Animations/idle_", game.Frame);

		// A head touch is heard as 'ouch', and while its animation plays the feed button is
		// hidden.
		Assert.Contains("speaker: 'ouch'", game.Run("touch " + Head, "wait 0.2"));
		Assert.StartsWith("Animations/head/", game.Frame);
		Assert.False(game.Shows("feed"));

		// The frame is still expected in the head folder after two belly touches and two head
		// touches, so the belly touches did not start a punch.
		game.Run("wait 1", "touch " + Belly, "touch " + Belly, "touch " + Head, "touch " + Head, "wait 0.2");
		Assert.StartsWith("Animations/head/", game.Frame);
	}

	[Fact]
	public void Touch_PunchesPastTheThresholdMakeThePetFallDown()
	{
		using GameSession game = new GameSession();
		// Two belly touches stay below the fall threshold and give a punch.
		game.Run("wait 3.2", "touch " + Belly, "touch " + Belly, "wait 0.2");
		Assert.StartsWith("Animations/punch/", game.Frame);

		// At the threshold the pet falls or punches at random; past it, it always falls.
		game.Run("touch " + Belly, "wait 0.2");
		// Each round waits out the fall and then punches three more times. The loop stops once a
		// round ends in a punch, at most 30 rounds, so the single touch after it is surely past
		// the threshold.
		for (int round = 0; round < 30 && game.Frame.Contains("falling"); round++)
			game.Run("wait 1.5", "touch " + Belly, "touch " + Belly, "touch " + Belly, "wait 0.2");
		game.Run("touch " + Belly, "wait 0.2");
		Assert.StartsWith("Animations/falling/", game.Frame);

		// Once the fall is over, the count is expected to start again, so a single touch punches.
		game.Run("wait 1.5", "touch " + Belly, "wait 0.2");
		Assert.StartsWith("Animations/punch/", game.Frame);
	}

	[Fact]
	public void Touch_SwipeOrLongPressPetsThePet_LeavingOrReleasingReturnsToIdle()
	{
		using GameSession game = new GameSession();
		game.Run("wait 3.2");
		// A swipe on the belly is faked by setting the gesture directly: On_SwipeStart for one
		// frame, then On_Swipe for the frames that follow.
		EasyTouch.current = new Gesture { type = EasyTouch.EvtType.On_SwipeStart, position = new Vector2(540, 700) };
		Engine.Frame();
		EasyTouch.current.type = EasyTouch.EvtType.On_Swipe;
		game.Run("wait 1");
		Assert.StartsWith("Animations/petting/", game.Frame);
		Assert.True(game.Sound.isPlaying && game.Sound.loop && game.Sound.clip.name == "purr");

		// Moving the swipe off the pet ends petting and stops the purr.
		EasyTouch.current.position = new Vector2(100, 100);
		game.Run("wait 0.2");
		Assert.StartsWith("Animations/idle_one/", game.Frame);
		Assert.False(game.Sound.isPlaying);

		// With no gesture, a 1.5 s press on the head must purr in a loop, and after the release
		// the pet is back to idle_one.
		EasyTouch.current = new Gesture();
		Assert.Contains("speaker: 'purr' 1.00 s, looping", game.Run("press " + Head + " 1.5", "wait 0.2"));
		Assert.StartsWith("Animations/idle_one/", game.Frame);
	}

	#endregion

	#region Voice

	/// <summary>
	/// A 440 Hz cosine at 44100 samples a second; for example, 0.4 s gives (int)(0.4 × 44100) =
	/// 17640 samples. It starts at cos 0, so its first sample equals the amplitude, not zero.
	/// </summary>
	private static float[] Tone(float seconds, float amplitude) =>
		Enumerable.Range(0, (int)(seconds * 44100)).Select(i => amplitude * MathF.Cos(2 * MathF.PI * 440 * i / 44100)).ToArray();

	/// <summary>
	/// Wraps the samples in a mono 44100 Hz clip and hands it to the stub microphone as what it
	/// hears.
	/// </summary>
	private static void Say(float[] samples)
	{
		AudioClip sound = AudioClip.Create("voice", samples.Length, 1, 44100, false);
		sound.SetData(samples, 0);
		Microphone.Hear(sound);
	}

	[Fact]
	public void Voice_ListensToLoudInput_ThenTalksBackExactlyTheCapturedSamples_MouthFollowingLoudness()
	{
		using GameSession game = new GameSession();
		game.Run("wait 3.2");
		// Half a second's worth is not needed: 0.4 s at amplitude 0.5 then 0.4 s at 0.08 gives a
		// loud half and a quiet half for the mouth to follow.
		float[] voice = Tone(0.4f, 0.5f).Concat(Tone(0.4f, 0.08f)).ToArray();
		Say(voice);
		game.Run("wait 0.2");
		Assert.StartsWith("Animations/listening/", game.Frame);

		AudioSource speaker = Scenes.Pet.GetComponent<AudioSource>();
		Assert.True(game.Until(() => speaker.isPlaying, 4));
		float[] played = new float[speaker.clip.samples];
		speaker.clip.GetData(played, 0);
		// Playback may begin with silence. From the first non-zero sample, which is the tone's
		// first sample of 0.5, the captured voice must follow exactly, and after it only zeros.
		int start = Array.FindIndex(played, s => s != 0);
		Assert.Equal(voice, played.Skip(start).Take(voice.Length));
		Assert.All(played.Skip(start + voice.Length), s => Assert.Equal(0f, s));

		HashSet<string> mouth = new HashSet<string>();
		// Records talking frames until a frame repeats while the speaker has stopped, or 4 s pass.
		game.Until(() => !mouth.Add(game.Frame) && !speaker.isPlaying, 4);
		// The loud half must reach frame 007, and the quiet half a talking frame ordering below
		// 003. The ordinal comparison works because both names carry three-digit numbers.
		Assert.Contains("Animations/talking/talking_007", mouth);
		Assert.Contains(mouth, frame => string.CompareOrdinal(frame, "Animations/talking/talking_003") < 0 && frame.Contains("talking"));

		// After playback the pet idles; two seconds later it listens again to the same voice.
		game.Run("wait 0.2");
		Assert.StartsWith("Animations/idle_one/", game.Frame);
		game.Run("wait 2");
		Say(voice);
		game.Run("wait 0.2");
		Assert.StartsWith("Animations/listening/", game.Frame);

		// Talking on past the maximum time still ends the capture and plays it back.
		Say(Tone(35, 0.5f));
		// Allows only 33 s for a 35 s tone to be played back, so the capture has to be cut by its
		// maximum length, not by silence.
		Assert.True(game.Until(() => speaker.isPlaying, 33));
	}

	#endregion

	#region Buttons

	[Fact]
	public void FightAndFetchButtons_PlayTheirAnimations()
	{
		using GameSession game = new GameSession();
		// While the fight animation plays, the fetch button is hidden.
		game.Run("wait 3.2", "tap fight", "wait 0.2");
		Assert.StartsWith("Animations/fight/", game.Frame);
		Assert.False(game.Shows("fetch"));

		game.Run("wait 1", "tap fetch", "wait 0.2");
		Assert.StartsWith("Animations/fetching/", game.Frame);
	}

	[Fact]
	public void Fetch_AfterTheAllowedFetchesWithoutFeeding_ShowsHungry_UntilFed()
	{
		using GameSession game = new GameSession();
		game.Run("wait 3.2");
		// Three fetches, each given a second to finish, use up the allowed fetches, so the fourth
		// shows the hungry pet.
		for (int i = 0; i < 3; i++) game.Run("tap fetch", "wait 1");
		game.Run("tap fetch", "wait 0.2");
		Assert.StartsWith("Animations/hungry/", game.Frame);

		// Feeding resets the count, so the next fetch plays again.
		game.Run("wait 1", "tap feed", "wait 1", "tap fetch", "wait 0.2");
		Assert.StartsWith("Animations/fetching/", game.Frame);
	}

	/// <summary>
	/// Removes the 10 free coins and taps feed, which opens the out-of-coins alert. Offline leaves
	/// no ad ready.
	/// </summary>
	private static GameSession WithAlert(bool offline = false)
	{
		GameSession game = new GameSession(offline);
		game.Run("wait 3.2");
		GameEconomyManager.SharedGameEconomyManager.RemoveCoins(10);
		game.Run("tap feed");
		return game;
	}

	[Fact]
	public void Feed_WithCoins_SpendsOneAndFeeds()
	{
		using GameSession game = new GameSession();
		// One coin is spent, taking the balance from 10 to 9.
		game.Run("wait 3.2", "tap feed", "wait 0.2");
		Assert.Equal(9, game.Coins);
		Assert.StartsWith("Animations/feeding/", game.Frame);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Feed_WithoutCoins_StopsThePet_AndOffersTheAdOnlyWhenOneIsReady(bool offline)
	{
		using GameSession game = WithAlert(offline);
		Assert.Equal(0, game.Coins);
		Assert.True(game.Canvas("alert").activeInHierarchy);
		// A volume of 0 means the pet is muted behind the alert. Option two and close appear only
		// with a ready ad, and cancel only without one.
		Assert.Equal(0f, game.Sound.volume);
		Assert.Equal(!offline, game.Shows("two", "alert"));
		Assert.Equal(!offline, game.Shows("close", "alert"));
		Assert.Equal(offline, game.Shows("cancel", "alert"));
		// Feed is unavailable while the alert is up, and the command reports it as missing.
		Assert.Contains("no button feed", game.Run("tap feed"));
	}

	#endregion

	#region Alert

	[Fact]
	public void AlertOptionOne_OpensTheCoinStore_WhoseCloseGivesThePetBack()
	{
		using GameSession game = WithAlert();
		// Option one swaps the alert for the coin store, with the banner hidden and the sound
		// muted until that store is closed.
		game.Run("tap one");
		Assert.False(game.Canvas("alert").activeInHierarchy);
		Assert.True(game.Canvas("coin store").activeInHierarchy);
		Assert.Equal("hidden", GoogleMobileAds.Api.BannerView.status);
		Assert.Equal(0f, game.Sound.volume);

		game.Run("tap close");
		Assert.False(game.Canvas("coin store").activeInHierarchy);
		Assert.Equal("shown", GoogleMobileAds.Api.BannerView.status);
		Assert.Equal(1f, game.Sound.volume);
	}

	[Theory]
	[InlineData(ShowResult.Finished, 5)]
	[InlineData(ShowResult.Failed, 0)]
	public void AlertOptionTwo_ShowsARewardedAd_AndAddsCoinsOnlyWhenItFinished(ShowResult result, int coins)
	{
		using GameSession game = WithAlert();
		// The stub ad's outcome is set first. A finished ad adds 5 coins, a failed one none, and
		// either way the alert closes.
		Advertisement.result = result;
		Assert.Contains("ads: showing rewardedVideo", game.Run("tap two"));
		Assert.Equal(coins, game.Coins);
		Assert.Equal(coins.ToString(), game.CoinsLabel);
		Assert.False(game.Canvas("alert").activeInHierarchy);
	}

	[Theory]
	[InlineData("close", false)]
	[InlineData("cancel", true)]
	public void AlertCancelAndClose_GiveThePetBack(string button, bool offline)
	{
		using GameSession game = WithAlert(offline);
		// Each dismiss button is tried in the mode where it appears: close with an ad ready,
		// cancel offline.
		game.Run("tap " + button);
		Assert.False(game.Canvas("alert").activeInHierarchy);
		Assert.Equal(1f, game.Sound.volume);
		Assert.Equal(VoiceRepeater.ServiceStatus.Started, game.Voice.currentServiceStatus);
	}

	#endregion

	#region Coin store and settings

	[Fact]
	public void CoinStore_BuyAsksTheStore_APaidPurchaseAddsItsCoins()
	{
		using GameSession game = new GameSession();
		game.Run("wait 3.2", "tap info", "tap coins");
		// The stub store declines the purchase, so the balance stays 10. The simulated payment
		// then adds 500, and the label follows.
		Assert.Contains("store: purchase of coins500 declined", game.Run("buy coins500"));
		Assert.Equal(10, game.Coins);

		Pay("coins500");
		Assert.Equal(510, game.Coins);
		Assert.Equal("510", game.CoinsLabel);

		// Closing a coin store opened from settings returns to settings, not to the game.
		game.Run("tap close");
		Assert.False(game.Canvas("coin store").activeInHierarchy);
		Assert.True(game.Canvas("settings").activeInHierarchy);
	}

	[Fact]
	public void Settings_OpensOverTheStoppedPet_AndItsButtonsDoTheirJobs()
	{
		using GameSession game = new GameSession();
		// Settings hides the banner and pauses listening, and game buttons such as fight are
		// reported missing.
		game.Run("wait 3.2", "tap info");
		Assert.True(game.Canvas("settings").activeInHierarchy);
		Assert.Equal("hidden", GoogleMobileAds.Api.BannerView.status);
		Assert.Equal(VoiceRepeater.ServiceStatus.Paused, game.Voice.currentServiceStatus);
		Assert.Contains("no button fight", game.Run("tap fight"));

		// Remove ads and restore both reach the stub store, and more games opens the developer
		// page.
		Assert.Contains("store: purchase of noads declined", game.Run("tap removeads"));
		Assert.Contains("store: restore asked", game.Run("tap restore"));
		Assert.Contains("url: https://play.google.com/store/apps/developer", game.Run("tap moregames"));
		game.Run("tap coins");
		Assert.True(game.Canvas("coin store").activeInHierarchy);
		// The first close leaves the coin store and the second leaves settings, after which the
		// banner and listening resume.
		game.Run("tap close", "tap close");
		Assert.False(game.Canvas("settings").activeInHierarchy);
		Assert.Equal("shown", GoogleMobileAds.Api.BannerView.status);
		Assert.Equal(VoiceRepeater.ServiceStatus.Started, game.Voice.currentServiceStatus);
	}

	[Fact]
	public void Settings_NotificationsOnOff_IsKeptAcrossLaunches()
	{
		using GameSession game = new GameSession();
		game.Run("wait 3.2", "tap info", "tap notifications");
		// The first button found on the settings canvas is taken as the notifications toggle and
		// read through its label.
		Assert.Equal("OFF", Scenes.Label(Engine.FindAll<UnityEngine.UI.Button>(game.Canvas("settings")).First()).text);

		// After a fresh launch on the same prefs, the OFF state is back both in GameManager and on
		// the button.
		game.Launch();
		game.Run("wait 3.2", "tap info");
		Assert.True(GameManager.SharedGameManager.isNotificationOff);
		Assert.Contains("notifications \"OFF\"", game.Run("look"));
	}

	[Fact]
	public void Settings_PaidNoAds_GreysTheButton_RemovesTheBanner_AndIsKeptAcrossLaunches()
	{
		using GameSession game = new GameSession();
		game.Run("wait 3.2", "tap info");
		// Paying for no-ads with settings open greys its button and destroys the banner. The
		// banner stays destroyed after closing and is never printed on the next launch.
		Pay(Scenes.NoAdsProductId);
		Assert.Contains("removeads \"Ads Removed\" (not tappable)", game.Run("look"));
		Assert.Equal("destroyed", GoogleMobileAds.Api.BannerView.status);
		game.Run("tap close");
		Assert.Equal("destroyed", GoogleMobileAds.Api.BannerView.status);

		game.Launch();
		Assert.DoesNotContain("banner", game.Run("wait 3.2", "tap info"));
		Assert.Contains("removeads \"Ads Removed\" (not tappable)", game.Run("look"));
	}

	#endregion

	#region Video

	[Fact]
	public void Video_CountsDown_TapStops_ThenAnAdThenTheRecording_AndEverythingComesBack()
	{
		using GameSession game = new GameSession();
		// After 2 s of recording, the button shows the countdown at 8, and the info and other
		// buttons are hidden.
		Assert.Contains("recording: started", game.Run("wait 3.2", "tap record", "wait 2"));
		Assert.Contains("record \"8\"", game.Run("look"));
		Assert.False(game.Shows("info") || game.Shows("other"));

		// A second tap stops early. The processing canvas shows with its last RectTransform turned
		// to a negative angle, and the sound is muted.
		Assert.Contains("recording: stopped", game.Run("tap record", "wait 0.5"));
		Assert.True(game.Canvas("video processing").activeInHierarchy);
		Assert.True(Engine.FindAll<RectTransform>(game.Canvas("video processing")).Last().angle < 0);
		Assert.Equal(0f, game.Sound.volume);

		// Within 3 s the ad must come before the recording plays, and then the HUD and the sound
		// return.
		string after = game.Run("wait 3");
		Assert.True(after.IndexOf("ads: showing video") < after.IndexOf("recording: playing the last recording"));
		Assert.False(game.Canvas("video processing").activeInHierarchy);
		Assert.True(game.Shows("info") && game.Shows("other") && game.Shows("record"));
		Assert.Equal(1f, game.Sound.volume);
	}

	/// <summary>
	/// There are two ways to skip the ad: offline has no ad ready, and noAds has paid for removal.
	/// In both cases, 13 s is enough for the recording to stop on its own.
	/// </summary>
	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void Video_StopsWhenTimeIsUp_AndPlaysWithoutAnAd_WhenNoAdsIsBoughtOrNoAdIsReady(bool offline, bool noAds)
	{
		using GameSession game = new GameSession(offline);
		game.Run("wait 3.2");
		if (noAds) Pay(Scenes.NoAdsProductId);
		string recorded = game.Run("tap record", "wait 13");
		Assert.Contains("recording: stopped", recorded);
		Assert.Contains("recording: playing the last recording", recorded);
		Assert.DoesNotContain("ads: showing", recorded);
		Assert.True(game.Shows("info"));
	}

	#endregion

	#region Other pet, coins label, back key, sounds

	[Fact]
	public void OtherTalkingPet_OpensItsStorePage()
	{
		using GameSession game = new GameSession();
		// Only the start of the store details link is checked, not the app id after it.
		Assert.Contains("url: http://play.google.com/store/apps/details?id=", game.Run("wait 3.2", "tap other"));
	}

	[Fact]
	public void CoinLabel_FollowsEveryChangeOfTheBalance()
	{
		using GameSession game = new GameSession();
		// The label is expected to update on each change, with a thousands separator: 7 plus 1000
		// shows as 1,007.
		game.Run("wait 3.2");
		Assert.Equal("10", game.CoinsLabel);
		GameEconomyManager.SharedGameEconomyManager.RemoveCoins(3);
		Assert.Equal("7", game.CoinsLabel);
		GameEconomyManager.SharedGameEconomyManager.AddCoins(1000);
		Assert.Equal("1,007", game.CoinsLabel);
	}

	[Fact]
	public void BackKey_QuitsTheGame()
	{
		using GameSession game = new GameSession();
		// The back command is expected to quit, and the stub Application prints the quit and
		// records it in isQuitting.
		Assert.Contains("application: quit", game.Run("wait 3.2", "back"));
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void SoundManager_PlaysRandomClipsAtPitchesInRange_StopsAndMutesWithoutStopping()
	{
		using GameSession game = new GameSession();
		game.Run("wait 3.2");
		SoundManager sounds = SoundManager.SharedSoundManager;
		// Two one-second clips over 40 random plays. If picks were even, both appearing fails with
		// a chance of only 2 in 2^40.
		AudioClip[] clips = { AudioClip.Create("a", 44100, 1, 44100, false), AudioClip.Create("b", 44100, 1, 44100, false) };
		HashSet<string> played = new HashSet<string>();
		for (int i = 0; i < 40; i++)
		{
			sounds.PlayRandomSound(true, true, clips);
			played.Add(game.Sound.clip.name);
			// Every play must keep the pitch between 0.9 and 1.1.
			Assert.InRange(game.Sound.pitch, 0.9f, 1.1f);
		}
		Assert.Equal(2, played.Count);
		Assert.True(game.Sound.isPlaying && game.Sound.loop);

		// Mute only zeroes the volume and leaves the clip playing; only stop ends playback.
		sounds.MuteSound();
		Assert.True(game.Sound.isPlaying);
		Assert.Equal(0f, game.Sound.volume);
		sounds.UnMuteSound();
		Assert.Equal(1f, game.Sound.volume);

		sounds.StopSound();
		Assert.False(game.Sound.isPlaying);
	}

	#endregion
}
