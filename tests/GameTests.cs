/*
 * Plays the game end to end through Host.Do and checks the console text it prints: scene loads, ad
 * requests, screen lines and inspector lines, plus the prefs file on disk. Play returns only what
 * one batch of commands printed, and Screen keeps that batch's last screen line. Tests that need
 * stored progress write or keep the prefs file and call Host.Start again, because prefs are read
 * only at start.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Plays the game through the host's scenes and commands. The engine stand-in is static, so the
/// tests of this one class run one at a time, each from build index 0 with the stored prefs cleared.
/// </summary>
public class GameTests
{
	static readonly string prefs = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
	readonly StringWriter output = new();

	public GameTests()
	{
		// The file is deleted before Start because Start reads it. Output is redirected first so
		// the launch lines are captured.
		File.Delete(prefs);
		Console.SetOut(output);
		Host.Start();
	}

	string Play(params string[] lines)
	{
		// Marks where this batch begins, so earlier output is left out.
		var from = output.GetStringBuilder().Length;
		foreach (var line in lines) Host.Do(line);
		return output.ToString()[from..];
	}

	string Screen(params string[] lines) => LastScreen(Play(lines));

	/// <summary>
	/// Throws if the batch printed no screen, as after quit.
	/// </summary>
	static string LastScreen(string output) => output.Split('\n').Last(l => l.StartsWith("screen:"));

	static int Count(string text, string what) => Regex.Matches(text, Regex.Escape(what)).Count;

	[Fact]
	public void LaunchHandsOverToTheMainMenuWhoseLoadingScreenGoesAfterThreeSeconds()
	{
		Assert.Contains("scene 1 sc_mainMenu", output.ToString());
		Assert.Contains("ad: ShowAdsMainMenu", output.ToString());
		// 2.9 s is 145 frames, and the loading screen is still up; 0.1 s more reaches three
		// seconds and it is gone.
		Assert.Contains("loadingScreen", Screen("wait 2.9"));
		Assert.DoesNotContain("loadingScreen", Screen("wait 0.1"));
	}

	[Theory]
	[InlineData("levelSelectionScene", "scene 2 sc_carLevelSelection")]
	[InlineData("settings", "scene 4 sc_settingsMenu")]
	[InlineData("ShowMoreGamesAd", "ad: Show_More_Apps")]
	[InlineData("ShowStartupAd", "ad: ShowChartboostStartupAd")]
	public void MainMenuButtons(string button, string result) => Assert.Contains(result, Play(button));

	[Fact]
	public void QuitEndsTheHost()
	{
		// Main reads these lines; the quit command ends its loop, so the second line never runs.
		Console.SetIn(new StringReader("quit\nlevelSelectionScene\n"));
		Host.Main();
		Assert.DoesNotContain("sc_carLevelSelection", output.ToString());
	}

	[Fact]
	public void SettingsStoreTheControlsAndGoBackToTheMainMenu()
	{
		Play("settings", "SetControls 2");
		Assert.Contains("controls=2", File.ReadAllText(prefs));
		Assert.Contains("scene 1 sc_mainMenu", Play("mainMenu"));
	}

	[Fact]
	public void LevelsRunOneToTenAndWrapBothWays()
	{
		// Start runs again so the newly written prefs are read.
		File.WriteAllText(prefs, "maxUnlockLevel=10");
		Host.Start();
		Play("levelSelectionScene");
		Assert.Contains("levelText \"10\"", Screen("prevLevel"));
		Assert.Contains("levelText \"1\"", Screen("nextLevel"));
		Assert.Contains("levelText \"10\"", Screen(Enumerable.Repeat("nextLevel", 9).ToArray()));
	}

	[Fact]
	public void ALockedLevelShowsAQuestionMarkAndKeepsTheCarPanelShut()
	{
		Play("levelSelectionScene");
		// With no prefs only level 1 is open, so level 2 shows "?" and the car panel stays shut
		// until the choice is back at level 1.
		Assert.Contains("levelText \"?\"", Screen("nextLevel"));
		Assert.Contains("pnl_levelSelection", Screen("showPenal 1"));
		Assert.Contains("levelText \"1\"", Screen("prevLevel"));
		var opened = Screen("showPenal 1");
		Assert.Contains("pnl_carSelection", opened);
		Assert.DoesNotContain("pnl_levelSelection", opened);
	}

	[Fact]
	public void CarsWrapBothWaysOneShownAtATime()
	{
		Play("levelSelectionScene");
		// The shown car ends the screen line because the loading screen after it is hidden. From
		// car1, prevCar wraps to car3.
		Assert.EndsWith("car3", Screen("prevCar").TrimEnd());
		Assert.EndsWith("levelText \"1\", car1", Screen("nextCar").TrimEnd());
		Assert.EndsWith("levelText \"1\", car2", Screen("nextCar").TrimEnd());
	}

	[Fact]
	public void StartGamePlaysTheChosenLevelWithTheChosenCar()
	{
		var game = Screen("levelSelectionScene", "nextLevel", "nextLevel", "nextCar", "startGame");
		// Level 3 with car2: the timer reads 2 : 10, car2 stands on sp3 and the camera follows it.
		Assert.EndsWith("timeElapsed \"2 : 10\", car2", game.TrimEnd());
		Assert.Contains("car2: shown at (300, 103, 0)", Play("show car2"));
		Assert.Contains("playerCar=car2", Play("show camera"));
	}

	[Fact]
	public void AStoredLevelPastTheLastPlaysLevelOne()
	{
		Play("levelSelectionScene");
		// Nine steps from level 1 reach level 10, at 3 : 0. Then nextLevel inside the game wraps
		// to level 1 on sp1.
		Assert.Contains("timeElapsed \"3 : 0\"", Screen(Enumerable.Repeat("nextLevel", 9).Append("startGame").ToArray()));
		Assert.Contains("timeElapsed \"1 : 30\"", Screen("nextLevel"));
		Assert.Contains("car1: shown at (100, 101, 50)", Play("show car1"));
	}

	[Theory]
	[InlineData("move car1 0 89 0")]
	[InlineData("wait 90")]
	public void FailingShowsTheRetryPanelOnceAndPauses(string cause)
	{
		// Either cause fails level 1: car1 dropped to y 89 from its spawn height of 101, or its 90
		// s timer run out.
		Play("levelSelectionScene", "startGame");
		var failed = Play(cause, "wait 1");
		var screen = LastScreen(failed);
		Assert.Contains("retryPenal", screen);
		// Five seconds later the screen is unchanged, and the game-over ad is requested exactly
		// once across the extra frames.
		Assert.Equal(screen, Screen("wait 5"));
		Assert.Equal(1, Count(failed + Play("wait 1"), "ad: ShowAdsGameOver"));
	}

	[Fact]
	public void PauseStopsTheClockAndContinueRunsIt()
	{
		Play("levelSelectionScene", "startGame");
		// Pausing stops scaled time, so the timer stays at 1 : 29 through five seconds; after
		// continuing, five more seconds bring it to 1 : 25.
		var paused = Screen("pauseGame", "wait 5");
		Assert.Contains("pausePenal", paused);
		Assert.Contains("\"1 : 29\"", paused);
		var going = Screen("continueGame", "wait 5");
		Assert.DoesNotContain("pausePenal", going);
		Assert.Contains("\"1 : 25\"", going);
	}

	[Fact]
	public void FinishingShowsTheCompletePanelOnceAndUnlocksTheNextLevel()
	{
		Play("levelSelectionScene", "startGame");
		// The second entry changes nothing: one complete ad, the timer frozen at 1 : 29, and the
		// complete panel in place of the game panels.
		var finished = Play("enter finish", "enter finish", "wait 5");
		Assert.Equal(1, Count(finished, "ad: ShowAdsLevelComplete"));
		Assert.Equal("screen: timeElapsed \"1 : 29\", gcPenal, car1", LastScreen(finished));
		Host.Start();
		Assert.Contains("levelText \"2\"", Screen("levelSelectionScene", "nextLevel"));
	}

	[Fact]
	public void ReplayingAnEarlierLevelNeverRelocksLaterOnes()
	{
		// Finishing levels 1 and 2 unlocks level 3, and finishing level 1 again keeps it open.
		Play("levelSelectionScene", "startGame", "enter finish", "nextLevel", "enter finish", "mainMenu");
		Play("levelSelectionScene", "startGame", "enter finish", "mainMenu", "levelSelectionScene");
		Assert.Contains("levelText \"3\"", Screen("nextLevel", "nextLevel"));
	}

	[Fact]
	public void NextLevelRestartAndMainMenuFromTheGame()
	{
		Play("levelSelectionScene", "startGame", "enter finish");
		// Level 2 starts at 1 : 40 on sp2. Restart from the pause panel runs it again with time
		// flowing, so five seconds give 1 : 35.
		Assert.Contains("timeElapsed \"1 : 40\"", Screen("nextLevel"));
		Assert.Contains("car1: shown at (200, 102, 100)", Play("show car1"));
		Assert.Contains("timeElapsed \"1 : 35\"", Screen("pauseGame", "restart", "wait 5"));
		Assert.Contains("scene 1 sc_mainMenu", Play("mainMenu"));
	}

	[Fact]
	public void TheAxesDriveTheWheelsAndTheVisualWheelsFollowTheirColliders()
	{
		// One frame applies the axes: rear torque 0.5 × 400 = 200 and front steer -1 × 30 = -30.
		// The front-left mesh moves to its collider, car1's spawn (100, 101, 50) plus (-1, 0,
		// 1.5).
		Play("levelSelectionScene", "startGame", "axis Vertical 0.5", "axis Horizontal -1", "wait 0.02");
		Assert.Contains("steerAngle=0, motorTorque=200", Play("show car1_RR"));
		Assert.Contains("steerAngle=-30, motorTorque=0", Play("show car1_FL"));
		Assert.Contains("car1_FL_mesh: shown at (99, 101, 51.5)", Play("show car1_FL_mesh"));
	}
}
