/*
 * End-to-end xUnit tests that drive the game through Program's text commands and check the text
 * that Program.Screen renders, along with singleton state such as GameHud, DataManager and
 * Time.timeScale. The constructor resets the host, points persistent data at a fresh temporary
 * folder, records log messages and starts the program, so each test begins from a blank save. Play
 * runs command lines in order and then returns one screen snapshot. Parallel runs are disabled
 * because the tests share static singletons and the global time scale.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.CrashLog;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as the README does, in a new world with an empty save folder, and types
// its commands. The craft reaches the last spot at 14.5 s, is over the target from 15.5 s and hits the
// obstacle at 20.7 s.
public class GameTests
{
	/// <summary>
	/// Messages captured from Application.logMessageReceived; analytics checks look for entries
	/// such as "Analytics LevelFail -1" here.
	/// </summary>
	readonly List<string> log = new List<string>();

	public GameTests()
	{
		// Reset runs before Start so the new world does not reuse objects from the previous test.
		Host.Reset();
		// A new temporary subdirectory per test keeps earlier tests' saves out of Program.Start.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		// The handler is attached before Start so messages logged during startup are captured too.
		Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);
		Program.Start();
	}

	/// <summary>
	/// Waits take effect after the keys or calls listed before them; with no lines this just
	/// returns the current screen.
	/// </summary>
	static string Play(params string[] lines)
	{
		foreach (string line in lines)
			Program.Execute(line);
		return Program.Screen();
	}

	static GameHud Hud { get { return GameHud.Instance; } }
	static DataManager Data { get { return DataManager.Instance; } }
	/// <summary>
	/// Looked up on each access rather than cached, since every test builds a new world.
	/// </summary>
	static GameConsole Console { get { return Object.FindObjectOfType<GameConsole>(); } }

	[Fact]
	public void ConsoleTogglesWithItsKeyAndOncePerFiveFingerGesture()
	{
		// A short wait lets a frame run so the toggle reaches the screen; a second BackQuote
		// closes the console again.
		Assert.Contains("[ConsoleText]", Play("key BackQuote", "wait 0.02"));
		Assert.DoesNotContain("[ConsoleText]", Play("key BackQuote", "wait 0.02"));
		Assert.Contains("[ConsoleText]", Play("touch 5", "wait 0.1"));
		// All fingers must lift (touch 0) before another five-finger touch toggles it, so holding
		// the gesture toggles only once.
		Assert.DoesNotContain("[ConsoleText]", Play("touch 0", "wait 0.02", "touch 5", "wait 0.02"));
	}

	[Fact]
	public void ConsoleColoursEachLogWithItsTraceAndKeepsThoseWrittenWhileHidden()
	{
		// The logs are written while the console is hidden and only then opened, so the check
		// proves they were kept; each entry carries its stack trace, starting at Program:Press().
		string screen = Play("Debug.Log all fine", "Debug.LogWarning careful", "Debug.LogError broken", "key BackQuote", "wait 0.02");
		// White for Log, yellow for LogWarning, red for LogError.
		Assert.Contains("<color=#ffffffff>all fine\nProgram:Press()", screen);
		Assert.Contains("<color=#ffff00ff>careful\nProgram:Press()", screen);
		Assert.Contains("<color=#ff0000ff>broken\nProgram:Press()", screen);
	}

	[Fact]
	public void ConsoleAutoScrollsAutoPausesAndClears()
	{
		Play("GameConsole.FlipAutoScroll", "Debug.Log one");
		Assert.Equal("AutoScroll\nON", Console.textAutoScroll.text);
		// With auto-scroll on, a new log leaves the scrollbar at 1 until the next frame, when it
		// moves to 0.
		Console.scrollbar.value = 1;
		Play("Debug.Log two");
		Assert.Equal(1, Console.scrollbar.value);
		Play("wait 0.02");
		Assert.Equal(0, Console.scrollbar.value);

		Play("GameConsole.FlipAutoPause");
		Assert.Equal("AutoPause\nON", Console.textAutoPause.text);
		Assert.Equal(1, Time.timeScale);
		// A scale of 0.5 proves that closing restores the previous scale rather than just setting
		// 1.
		Time.timeScale = 0.5f;
		Play("key BackQuote", "wait 0.02");
		Assert.Equal(0, Time.timeScale);
		Play("key BackQuote", "wait 0.02");
		Assert.Equal(0.5f, Time.timeScale);

		Play("key BackQuote", "wait 0.02", "GameConsole.Clear");
		Assert.Equal("", Console.text.text);
	}

	[Fact]
	public void CrashButtonExceptionShowsRedAndIsReported()
	{
		Assert.Contains("<color=#ff0000ff>Exception: Button press exception", Play("key BackQuote", "wait 0.02", "ThrowMeAnException.CrashForMe"));
		// The exception is both shown in red and handed to CrashReporting; reports[^1] is the
		// latest report.
		Assert.Equal("Exception: Button press exception", CrashReporting.reports[^1]);
	}

	[Fact]
	public void MissionStartsStillThenCountsDownAndRatesByTime()
	{
		// Mission 1 starts with 3 health, its level and map active, and a 1:00 clock that stands
		// still while the tutorial is shown.
		Assert.Equal(3, Hud.health);
		Assert.True(Hud.currentLevel.gameObject.activeSelf && Hud.currentLevel.mapObject.activeSelf);
		Assert.Contains("[TutorialPanel]", Play("wait 1"));
		Assert.Contains("[TimeLabel] 1:00", Program.Screen());
		// Against a 30 s target: after 29.5 s the clock reads 0:30 with three stars; past 30 s the
		// third star goes, and by 45.5 s only one star remains.
		string screen = Play("GameHud.closeTutorial", "GameHud.startGame", "wait 29.5");
		Assert.DoesNotContain("[TutorialPanel]", screen);
		Assert.Contains("[TimeLabel] 0:30", screen);
		Assert.Contains("[Star3]", screen);
		Assert.DoesNotContain("[Star3]", Play("wait 1"));
		Assert.DoesNotContain("[Star2]", Play("wait 15"));
		Assert.Contains("[Star1]", Program.Screen());
	}

	[Fact]
	public void CraftPassesEachSpotAheadAndTheClockStopsAtTheLast()
	{
		// Full forward input; by 5.5 s the craft has passed the first spot, and by 15.5 s it is
		// parking past the last spot, where levelTime stops growing.
		Play("GameHud.startGame", "CrossPlatformInputManager.SetAxis Vertical 1", "wait 5.5");
		Assert.Equal(1, Hud.currentLevel.currentSpotIndex);
		Play("wait 10");
		Assert.True(Hud.currentLevel.isParking);
		float levelTime = Hud.levelTime;
		Play("wait 1");
		Assert.Equal(levelTime, Hud.levelTime);
	}

	[Fact]
	public void AnotherPanelPausesTheRunAndTheHudResumesIt()
	{
		// Switching to another panel sets timeScale to 0 and freezes levelTime; going back to
		// HudPanel restores 1 and the clock runs again.
		Play("GameHud.startGame", "UserInterface.goToPanel StorePanel", "wait 0.1");
		Assert.Equal(0, Time.timeScale);
		float levelTime = Hud.levelTime;
		Play("UserInterface.goToPanel HudPanel", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Hud.levelTime > levelTime);
	}

	[Fact]
	public void TimeoutFailsThenCoinsRestartTheClock()
	{
		// 60.1 s exhausts the 1:00 clock; a time-out shows no free ContinueButton, logs LevelFail
		// -1 and slows time to 0.2.
		string screen = Play("GameHud.startGame", "wait 60.1");
		Assert.Contains("[FailTitle] Time over!", screen);
		Assert.Contains("[FailTargetTime] Target Time 0:30", screen);
		Assert.DoesNotContain("[ContinueButton", screen);
		Assert.Contains("Analytics LevelFail -1", log);
		Assert.Equal(0.2f, Time.timeScale);

		// The paid continue takes 1000 of 1500 coins, closes the fail panel, restores scale 1 and
		// restarts levelTime at 0, so one 0.02 s wait reads 0.02.
		Data.persistentObject.diamonds = 1500;
		Assert.DoesNotContain("[FailTitle]", Play("GameHud.clickContinueFor1", "wait 0.02"));
		Assert.Equal(500, Data.persistentObject.diamonds);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0.02f, Hud.levelTime, 3);
	}

	[Fact]
	public void CrashFailsThenTheVideoContinuesFromThePreviousSpot()
	{
		// The obstacle is hit at 20.7 s, so at 22 s the crash panel offers only the first continue
		// button.
		string screen = Play("GameHud.startGame", "CrossPlatformInputManager.SetAxis Vertical 1", "wait 22");
		Assert.Contains("[FailTitle] You crashed!", screen);
		Assert.Contains("[ContinueButton]", screen);
		Assert.DoesNotContain("[ContinueButton2]", screen);

		// The free continue rewinds to the previous spot, at levelTime 4.5 and position (0, 50,
		// 300), with a kinematic body that becomes dynamic once 0.12 s have passed.
		Play("GameHud.clickContinueForFree");
		Rigidbody body = PlayerCar.Instance.GetComponent<Rigidbody>();
		Assert.Equal(4.5f, Hud.levelTime, 1);
		Assert.Equal(new Vector3(0, 50, 300), PlayerCar.Instance.transform.position);
		Assert.True(body.isKinematic);
		Assert.DoesNotContain("[FailTitle]", Play("wait 0.12"));
		Assert.False(body.isKinematic);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ContinueWithoutCoinsOpensTheStore()
	{
		// With no coins, the paid continue opens the store, hides the fail panel and logs NoFunds.
		Play("GameHud.startGame", "CrossPlatformInputManager.SetAxis Vertical 1", "wait 22", "GameHud.clickContinueFor1");
		Assert.True(UserInterface.Instance.isPanelActive(UserInterface.Instance.storePanel));
		Assert.Contains("Analytics LevelContinueWithCurrency_NoFunds -1", log);
		Assert.False(Hud.failPanel.activeSelf);
	}

	[Fact]
	public void AbandonShowsTheFailPanel()
	{
		Assert.Contains("[FailTitle]", Play("GameHud.startGame", "GameHud.clickAbandonLevel"));
		Assert.Contains("Analytics LevelAbandon -1", log);
	}

	[Fact]
	public void NavigationRestartsOrLeavesTheMission()
	{
		// The restart resets the clock, the position (0, 50, 0) and the forward axis after 3 s of
		// driving.
		Play("GameHud.startGame", "CrossPlatformInputManager.SetAxis Vertical 1", "wait 3", "GameHud.restartClick");
		Assert.Equal(0, Hud.levelTime);
		Assert.Equal(new Vector3(0, 50, 0), PlayerCar.Instance.transform.position);
		Assert.Equal(0, CrossPlatformInputManager.GetAxis("Vertical"));
		Assert.Contains("[TitlescreenTitle]", Play("GameHud.menuClick"));
		// levelClick from the paused store panel still leaves timeScale at 1.
		Play("UserInterface.changeScreen Game", "UserInterface.goToPanel StorePanel", "wait 0.1");
		Assert.Contains("[LevelSelectPanel]", Play("GameHud.levelClick"));
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("[GarageTitle]", Play("UserInterface.changeScreen Game", "GameHud.garageClick"));
	}

	[Fact]
	public void BombOnTheTargetWinsAndTheNextMissionFollows()
	{
		// At 16 s the craft is over the target, so Space drops the bomb: the slow camera takes
		// over at scale 0.1 and the body is frozen.
		Play("GameHud.startGame", "CrossPlatformInputManager.SetAxis Vertical 1", "wait 16", "key Space", "wait 1");
		Assert.False(Hud.mainCamera.enabled);
		Assert.True(Hud.cameraSlow.enabled);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Equal(RigidbodyConstraints.FreezeAll, PlayerCar.Instance.GetComponent<Rigidbody>().constraints);

		// Ten seconds at that scale let the shock wave run and the complete panel open: 0:14
		// against the 0:30 target earns 3 stars and 4000 coins and unlocks the next level.
		string screen = Play("wait 10");
		Assert.True(GameObject.FindGameObjectWithTag("SlowCamera").GetComponent<CameraFilterPack_Distortion_ShockWave>().enabled);
		Assert.Contains("[MissionLabel] Mission 1\n[TargetTimeLabel] Target Time 0:30\n[MissionTimeLabel] Mission Time 0:14\n[RewardLabel] You won 4000 coins!\n[CompleteContinueButton]", screen);
		Assert.Equal(4000, Data.persistentObject.diamonds);
		Assert.Equal(3, Data.persistentObject.starsLevels[0]);
		Assert.True(Data.isLevelActive(0, 1));
		Assert.Contains("Analytics LevelWin 3", log);

		// Continuing from a win opens the garage at scale 1, and the next game loads level index
		// 1.
		Assert.Contains("[GarageTitle]", Play("GameHud.clickContinueFromWin"));
		Assert.Equal(1, Time.timeScale);
		Play("UserInterface.changeScreen Game");
		Assert.Equal(1, Data.currentLevelNormal);
		Assert.Same(LevelContainer.Instance.levels[1], Hud.currentLevel);
	}

	[Fact]
	public void BombOverOpenGroundDropsNothing()
	{
		// At 0.02 s the craft is nowhere near the target, so Space spawns no MissileBomb.
		Play("GameHud.startGame", "wait 0.02", "key Space", "wait 0.02");
		Assert.Null(Object.FindObjectOfType<MissileBomb>());
	}

	[Fact]
	public void LastMissionHasNoContinueOnItsCompletePanel()
	{
		// Pack 2, level 5 is the last mission, so its complete panel has no continue button.
		Data.currentPack = 2;
		Data.currentLevel = 5;
		Assert.DoesNotContain("[CompleteContinueButton]", Play("UserInterface.changeScreen Game", "UserInterface.goToPanel CompletePanel"));
	}

	[Fact]
	public void ProgressRules()
	{
		// setLastLevel selects the highest unlocked level, here 2.
		Data.persistentObject.unlockLevels[2] = true;
		Data.setLastLevel();
		Assert.Equal(2, Data.currentLevelNormal);

		Data.persistentObject.starsLevels[0] = 3;
		Data.unlockLevel(0, 2);
		Assert.Equal(3, Data.totalStars);

		// Two levelRewarded calls pay 4000 only once; setNextLevel then moves level 5 to 6.
		Data.currentLevel = 5;
		Data.levelRewarded();
		Data.levelRewarded();
		Assert.Equal(4000, Data.persistentObject.diamonds);
		Data.setNextLevel();
		Assert.Equal(6, Data.currentLevelNormal);

		// resetProgress relocks levels but leaves the reward flag for level 5 set.
		Data.resetProgress();
		Assert.False(Data.persistentObject.unlockLevels[2]);
		Assert.True(Data.persistentObject.isRewardChecked[5]);

		// Two purchases log Spender only once.
		Data.onPurchase();
		Data.onPurchase();
		Assert.Single(log, "Analytics Spender");
	}

	[Fact]
	public void QuitSavesProgressAndTheNextStartOpensTheHighestMission()
	{
		// Quit saves; after Reset and Start, the coins and level 0's 2 stars reload and the game
		// opens level 1.
		Data.levelComplete(2);
		Data.persistentObject.diamonds = 4000;
		Host.Quit();
		Host.Reset();
		Program.Start();
		Assert.Equal(4000, Data.persistentObject.diamonds);
		Assert.Equal(2, Data.persistentObject.starsLevels[0]);
		Assert.Same(LevelContainer.Instance.levels[1], Hud.currentLevel);
	}
}
