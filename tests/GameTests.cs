using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each test starts from a fresh scene and empty PlayerPrefs, and drives the game as the player does.
public class GameTests {
	private StringWriter output = new StringWriter();

	public GameTests(){
		File.Delete("PlayerPrefs.txt");
		Console.SetOut(output);
		Player.Load();
	}

	private static GameObject Obj(string name){
		return Player.Find(name);
	}

	private static void Run(params string[] lines){
		foreach(string line in lines){
			Player.Run(line);
		}
	}

	private static float Alpha(string panel){
		return Obj(panel).GetComponent<UIPanel>().alpha;
	}

	private static string Text(string label){
		return Obj(label).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// The 0.3 s wait lets the select fade finish; the 2.6 s wait outlasts the intro, which still
	/// holds the ball kinematic at 2.4 s.
	/// </summary>
	private static void StartRound(){
		Run("click ButtonPlay", "wait 0.3", "click ButtonSelectPlay", "wait 2.6");
	}

	// A tap dx pixels right of where the ball is drawn.
	private static void Tap(string ball, float dx){
		Vector3 p = Obj("viewCamera").GetComponent<Camera>().WorldToScreenPoint(Obj(ball).transform.position);
		// A tap lasts one frame, so only one Update sees the touch.
		Run("tap " + (p.x + dx) + " " + p.y);
	}

	// Three taps, each followed by the ground hit that costs a life.
	private static void LoseLives(string ball){
		for(int i = 0; i < 3; i++){
			Tap(ball, 0f);
			// Two seconds lets the pushed ball fall back to Ground; each tap scores 100, so three
			// rounds end at 300 with no lives.
			Run("wait 2");
		}
	}

	private static void Relaunch(){
		// Writes prefs the test just set to the file first, because Load clears them and rereads
		// only the file.
		PlayerPrefs.Save();
		Player.Load();
	}

	[Fact]
	public void LaunchShowsHomeRestoresBallAndStartsServices(){
		Assert.True(Obj("PanelHome").activeSelf);
		Assert.False(Obj("PanelSelect").activeSelf);
		foreach(string line in new[]{ "rate prompt", "store: connected", "ads: started", "interstitial requested", "leaderboard: signed in" }){
			Assert.Contains(line, output.ToString());
		}
		Player.Load();
		Assert.True(PlayerPrefs.HasKey("hasMusic"));

		PlayerPrefs.SetInt("selectedBall", 2);
		Relaunch();
		Run("click ButtonPlay");
		Assert.True(Obj("SelectPanels2").activeSelf);
	}

	[Fact]
	public void SelectShowsBallTotalAndLockWrapsAndCloses(){
		// Set in memory only; the same launch shows it in the select label.
		PlayerPrefs.SetString("Ball0", "1234");
		Run("click ButtonPlay", "wait 0.3");
		Assert.Equal(1f, Alpha("PanelSelect"));
		Assert.Equal(0f, Alpha("PanelHome"));
		Assert.Equal("Current Score : 1234", Text("LblCurrentScore"));
		Assert.False(Obj("LblLock").activeSelf);

		// Prev from ball 0 wraps to ball 3, the last of four, which is locked on a fresh install.
		Run("click ButtonSelectPrev");
		Assert.True(Obj("SelectPanels3").activeSelf);
		Assert.False(Obj("SelectPanels0").activeSelf);
		Assert.True(Obj("LblLock").activeSelf);
		// A locked ball changes the play image's colour, checked by its green channel, and its
		// Play click opens no game.
		Assert.Equal(161, Obj("ImgSelectPlay").GetComponent<UISprite>().color.g);
		Run("click ButtonSelectPlay");
		Assert.False(Obj("PanelGame").activeSelf);

		Run("click ButtonSelectNext");
		Assert.True(Obj("SelectPanels0").activeSelf);
		Run("click ButtonSelectClose", "wait 0.3");
		Assert.Equal(1f, Alpha("PanelHome"));
		Assert.Equal(0f, Alpha("PanelSelect"));
	}

	[Fact]
	public void SelectPlaySavesBallShowsGameAndReleasesBallAfterReadyGo(){
		Run("click ButtonPlay", "wait 0.3", "click ButtonSelectPlay");
		Assert.True(Obj("PanelGame").activeSelf);
		Assert.False(Obj("PanelSelect").activeSelf);
		// The two checks straddle the release: still kinematic 2.4 s after Play, free by 2.6 s,
		// with LblGo moved to x = -408.
		Run("wait 2.4");
		Assert.True(Obj("Balls0").rigidbody.isKinematic);
		Run("wait 0.2");
		Assert.False(Obj("Balls0").rigidbody.isKinematic);
		Assert.Equal(-408f, Obj("LblGo").transform.localPosition.x);
		Player.Load();
		Assert.True(PlayerPrefs.HasKey("selectedBall"));
	}

	[Fact]
	public void TapScoresAndPushesBallAndOnlyAGroundHitAfterATapCostsALife(){
		StartRound();
		// The first fall, before any tap, hits Ground without costing a life.
		Run("wait 2");
		Assert.True(Obj("SprLifes0").activeSelf);

		// A tap 10 pixels left of centre sends the ball up at 3.5 and right at 1, x checked to
		// three decimals.
		Tap("Balls0", -10f);
		Assert.Equal(1f, Obj("Balls0").rigidbody.velocity.x, 3);
		Assert.Equal(3.5f, Obj("Balls0").rigidbody.velocity.y);
		Run("wait 2");
		Assert.Equal("100", Text("LblScore"));
		Assert.False(Obj("SprLifes0").activeSelf);
		Assert.True(Obj("SprLifes1").activeSelf);
	}

	[Fact]
	public void LastLifeShowsGameOverSavesTotalsAndPostsBest(){
		StartRound();
		LoseLives("Balls0");
		Assert.True(Obj("PanelGameOver").activeSelf);
		Assert.Equal("300", Text("LblFinalScore"));
		Assert.Equal("HighScore: 300", Text("LblHighScore"));
		Assert.True(Obj("ImgNewHighScore").activeSelf);
		Assert.Contains("leaderboard: posted 300", output.ToString());
		Assert.Contains("banner created", output.ToString());
		Player.Load();
		Assert.Equal("300", PlayerPrefs.GetString("Ball0"));
		Assert.Equal("300", PlayerPrefs.GetString("BestScore"));
	}

	[Fact]
	public void BestScoreIsKeptWhenNotBeaten(){
		// A best equal to this round's 300 is not beaten: the label keeps it, no badge shows and
		// nothing is posted.
		PlayerPrefs.SetString("BestScore", "300");
		StartRound();
		LoseLives("Balls0");
		Assert.Equal("HighScore: 300", Text("LblHighScore"));
		Assert.False(Obj("ImgNewHighScore").activeSelf);
		Assert.DoesNotContain("posted", output.ToString());
	}

	/// <summary>
	/// Each pair sits one point below and exactly at the saved total that unlocks the next ball
	/// after a round.
	/// </summary>
	[Theory]
	[InlineData(0, "9699", false)]
	[InlineData(0, "9700", true)]
	[InlineData(1, "49549", false)]
	[InlineData(1, "49550", true)]
	[InlineData(2, "99399", false)]
	[InlineData(2, "99400", true)]
	public void BallTotalUnlocksTheNextBallAtItsThreshold(int ball, string total, bool unlocked){
		PlayerPrefs.SetInt("selectedBall", ball);
		PlayerPrefs.SetBool("UnlockBall" + ball, true);
		PlayerPrefs.SetString("Ball" + ball, total);
		// Saving first lets the new launch start with these three keys.
		Relaunch();
		StartRound();
		LoseLives("Balls" + ball);
		Assert.Equal(unlocked, PlayerPrefs.HasKey("UnlockBall" + (ball + 1)));
	}

	[Fact]
	public void MenuOpensOnlyInPlayPausesResumesRestartsAndGoesHome(){
		GameManager game = Obj("GameManager").GetComponent<GameManager>();
		StartRound();
		// Opening the menu in play freezes the ball; Close hides it, returns to START and lets the
		// ball fall.
		Run("click ButtonGameMenu");
		Assert.True(Obj("PanelMenu").activeSelf);
		Assert.True(Obj("Balls0").rigidbody.isKinematic);
		Run("click ButtonGameClose");
		Assert.False(Obj("PanelMenu").activeSelf);
		Assert.Equal(GameManager.START, game.gameState);
		Assert.False(Obj("Balls0").rigidbody.isKinematic);

		Tap("Balls0", 0f);
		// Restart clears the score; 0.5 s into the new round the menu button does nothing, as the
		// menu opens only in play.
		Run("wait 1", "click ButtonGameMenu", "click ButtonGameRestart", "wait 0.5");
		Assert.Equal("0", Text("LblScore"));
		Run("click ButtonGameMenu");
		Assert.False(Obj("PanelMenu").activeSelf);

		// 0.5 + 2.1 s matches StartRound's 2.6 s, so play has begun and the menu opens; Home then
		// turns off the game panel and GameManager.
		Run("wait 2.1", "click ButtonGameMenu", "click ButtonGameHome");
		Assert.True(Obj("PanelHome").activeSelf);
		Assert.False(Obj("PanelGame").activeSelf);
		Assert.False(Obj("GameManager").activeSelf);
		// Going home shows the interstitial and asks for the next, the last two lines printed.
		Assert.EndsWith("interstitial shown\nads: interstitial requested\n", output.ToString());
	}

	[Fact]
	public void GameOverPlayAgainRestartsAndHomeGoesHome(){
		StartRound();
		LoseLives("Balls0");
		Run("click ButtonGameMenu");
		Assert.False(Obj("PanelMenu").activeSelf);
		// Play Again restores lives and score, and after the same 2.6 s as StartRound the ball is
		// free.
		Run("click ButtonOverPlayAgain", "wait 2.6");
		Assert.False(Obj("PanelGameOver").activeSelf);
		Assert.True(Obj("SprLifes0").activeSelf);
		Assert.Equal("0", Text("LblScore"));
		Assert.False(Obj("Balls0").rigidbody.isKinematic);
		// The ball's first fall after the restart is one hit, handled once.
		output.GetStringBuilder().Clear();
		Run("wait 1");
		Assert.Equal("sound SoundBounce\n", output.ToString());

		LoseLives("Balls0");
		Run("click ButtonOverHome");
		Assert.True(Obj("PanelHome").activeSelf);
		Assert.False(Obj("PanelGameOver").activeSelf);
	}

	[Fact]
	public void SettingsCrossFadesToOptionsAndBack(){
		Run("click ButtonSetting", "wait 0.3");
		Assert.Equal(1f, Alpha("PanelOption"));
		Assert.False(Obj("PanelHome").activeSelf);
		Run("click ButtonOptionClose", "wait 0.3");
		Assert.Equal(1f, Alpha("PanelHome"));
		Assert.False(Obj("PanelOption").activeSelf);
	}

	[Fact]
	public void SoundCheckboxSwitchesVolumeAndNextLaunchRestoresIt(){
		// The settings click activates the options panel, so ChkSound takes a click while that
		// panel's alpha is still 0; one click unchecks sound.
		Run("click ButtonSetting", "click ChkSound");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, NGUITools.soundVolume);
		// Load puts both volumes back to 1, so the 0 here comes from the saved setting.
		Player.Load();
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Obj("ChkSound").GetComponent<UICheckbox>().isChecked);
	}

	[Fact]
	public void HelpFadesInAndOut(){
		Run("click ButtonHelp", "wait 0.3");
		Assert.Equal(1f, Alpha("PanelHelp"));
		Assert.Equal(0f, Alpha("PanelHome"));
		Run("click ButtonHelpClose", "wait 0.3");
		Assert.Equal(0f, Alpha("PanelHelp"));
		Assert.Equal(1f, Alpha("PanelHome"));
	}

	[Fact]
	public void LinksOpenTheirAddresses(){
		Run("click ButtonFollowUs", "click ButtonRateUs", "click ButtonSetting", "click ButtonWebsite");
		Assert.Contains("open " + GameState.fbURL + "\nopen " + GameState.gameURL + "\nopen " + GameState.companyURL, output.ToString());
	}

	[Fact]
	public void AchievementShowsTheLeaderboard(){
		Run("click ButtonAchievement");
		Assert.Contains("leaderboard: best score", output.ToString());
	}

	[Fact]
	public void PurchaseIsAnsweredUnpaidAndBallsStayLocked(){
		// ButtonPlay activates the select panel at once, so its buttons take clicks before the
		// fade; Next moves to ball 1, still locked.
		Run("click ButtonPlay", "click ButtonSelectPurchase", "click ButtonSelectNext");
		Assert.Contains("unpaid", output.ToString());
		Assert.False(GameState.isPaid);
		Assert.True(Obj("LblLock").activeSelf);
	}

	[Fact]
	public void PaidGameHidesPurchaseAndUnlocksEveryBall(){
		// isPaid is static and read when the scene loads, so it is set before Load and reset in
		// finally for later tests.
		GameState.isPaid = true;
		try{
			Player.Load();
			Assert.False(Obj("ButtonSelectPurchase").activeSelf);
			Run("click ButtonPlay", "click ButtonSelectNext");
			Assert.False(Obj("LblLock").activeSelf);
			Assert.True(Obj("ButtonSelectPlay").collider.enabled);
		}finally{
			GameState.isPaid = false;
		}
	}

	[Fact]
	public void QuitClosesAnalyticsAndStore(){
		Run("quit");
		Assert.Contains("analytics session closed", output.ToString());
		Assert.Contains("store: connection closed", output.ToString());
	}
}
