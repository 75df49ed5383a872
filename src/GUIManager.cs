/*
 * Runs the menu side of the game: it shows, hides and cross-fades the NGUI panels for home,
 * options, help, ball selection, in-game menu and game over, and starts and stops rounds. Clicks
 * reach it through handlers that Awake attaches with UIEventListener. The GameManager object is
 * driven by activating it and by SendMessage calls such as StartGame, Pause and Resume.
 * selectedBall links the selection screen, PlayerPrefs and the round. The ball lock state comes
 * from keys that GameManager writes at game over. Ads, store and leaderboard services are started
 * in Awake and shut down on quit.
 */
using UnityEngine;
using System;

using Holoville.HOTween;
using Holoville.HOTween.Core;


public class GUIManager : MonoBehaviour {

	/// <summary>
	/// Each panel is switched in two ways: SetActive decides whether it runs, and its UIPanel alpha
	/// decides whether it is visible, so hard switches set both.
	/// </summary>
	public GameObject PanelHome;
	public GameObject PanelOption;
	public GameObject PanelGame;
	public GameObject PanelHelp;
	public GameObject PanelMenu;
	public GameObject PanelSelect;
	public GameObject PanelGameOver;
	
	/// <summary>
	/// Holds the GameManager component. Methods are called on it by name through SendMessage, and
	/// deactivating it stops its Update, which ends a round.
	/// </summary>
	public GameObject GameManager;
	
	public GameObject ButtonPlay;
	public GameObject ButtonMore;
	public GameObject ButtonSetting;
	public GameObject ButtonAchievement;
	public GameObject ButtonHelp;
	public GameObject ButtonFollowUs;
	public GameObject ButtonRateUs;
	public GameObject ButtonOptionClose;
	public GameObject ButtonWebsite;
	public GameObject ChkSound;
	public GameObject ButtonGameMenu;
	public GameObject ButtonGameHome;
	public GameObject ButtonGameRestart;
	public GameObject ButtonGameClose;
	
	public GameObject ButtonHelpClose;
	
	/// <summary>
	/// One panel per ball, indexed by selectedBall. Its length sets the range that Next and Prev
	/// wrap around.
	/// </summary>
	public GameObject[] SelectPanels;
	public GameObject ButtonSelectNext;
	public GameObject ButtonSelectPrev;
	public GameObject ButtonSelectPlay;
	public GameObject ButtonSelectClose;
	public UILabel LblCurrentScore;
	
	public UISprite ImgSelectPlay;
	/// <summary>
	/// Indexed by selectedBall like SelectPanels, so it needs at least as many entries.
	/// </summary>
	public UISprite[] ImgBalls;
	public GameObject LblLock;
	public GameObject ButtonSelectPurchase;
	
	public GameObject ButtonOverPlayAgain;
	public GameObject ButtonOverHome;

	/// <summary>
	/// Ball index shown on the selection screen and passed to StartGame. It is saved under
	/// "selectedBall" when play is pressed and restored in Awake.
	/// </summary>
	private int selectedBall = 0;
	/// <summary>
	/// Length in seconds of every cross-fade; the tweens start together, so one fade takes exactly
	/// this long.
	/// </summary>
	private float fadeInterval = 0.25f;



	// Unity functions ---------------------------------
	private void Awake(){
		Debug.Log("fuck awake");
		HOTween.Init(false, false, true);
		
		// Handlers are attached once here; none are removed, so Awake must not run twice on the
		// same object.
		UIEventListener.Get(ButtonPlay).onClick += ButtonPlayClicked;
		UIEventListener.Get(ButtonMore).onClick += ButtonMoreClicked;
		UIEventListener.Get(ButtonSetting).onClick += ButtonSettingClicked;
		UIEventListener.Get(ButtonAchievement).onClick += ButtonAchievementClicked;
		UIEventListener.Get(ButtonHelp).onClick += ButtonHelpClicked;
		
		UIEventListener.Get(ButtonFollowUs).onClick += ButtonFollowUsClicked;
		UIEventListener.Get(ButtonRateUs).onClick += ButtonRateUsClicked;
		
		UIEventListener.Get(ButtonOptionClose).onClick += ButtonOptionCloseClicked;
		UIEventListener.Get(ButtonWebsite).onClick += ButtonWebsiteClicked;
		UIEventListener.Get(ChkSound).onClick += ChkSoundClicked;
		
		UIEventListener.Get(ButtonHelpClose).onClick += ButtonHelpCloseClicked;
		
		UIEventListener.Get(ButtonSelectClose).onClick += ButtonSelectCloseClicked;
		UIEventListener.Get(ButtonSelectNext).onClick += ButtonSelectNextClicked;
		UIEventListener.Get(ButtonSelectPrev).onClick += ButtonSelectPrevClicked;
		
		UIEventListener.Get(ButtonSelectPlay).onClick += ButtonSelectPlayClicked;
		UIEventListener.Get(ButtonSelectPurchase).onClick += ButtonSelectPurchaseClicked;
		
		UIEventListener.Get(ButtonGameMenu).onClick += ButtonGameMenuClicked;
		UIEventListener.Get(ButtonGameHome).onClick += ButtonGameHomeClicked;
		UIEventListener.Get(ButtonGameRestart).onClick += ButtonGameRestartClicked;
		UIEventListener.Get(ButtonGameClose).onClick += ButtonGameCloseClicked;
		
		// The game-over buttons reuse the restart and home handlers, so both screens share one
		// path.
		UIEventListener.Get(ButtonOverPlayAgain).onClick += ButtonGameRestartClicked;
		UIEventListener.Get(ButtonOverHome).onClick += ButtonGameHomeClicked;
		
		// Keeps the last played ball selected across launches.
		if(PlayerPrefs.HasKey("selectedBall")){
			selectedBall = PlayerPrefs.GetInt("selectedBall");
		}
		
		// A stored preference is applied to audio and to the checkbox. On first launch the default
		// of sound on is written, so the key exists from then on.
		if(PlayerPrefs.HasKey("hasMusic")){
			bool music = PlayerPrefs.GetBool("hasMusic");
			SwitchMusic(music);
			ChkSound.GetComponent<UICheckbox>().isChecked = music;
		}else{
			PlayerPrefs.SetBool("hasMusic", true);
			PlayerPrefs.Save();
		}
		
		
		// apps
		AppManager.ShowRateMe();
		StoreManager.Init();
		AdsManager.Init();
		AdsManager.RequestInterstitial();
		
		ScoreManager.Init();
		
		// Only the state of isPaid at this moment counts; the purchase button is not hidden later
		// by this class.
		if(GameState.isPaid){
			ButtonSelectPurchase.SetActive(false);
		}
	}

	// -----------------------------------
	
	// In game buttons
	private void ButtonGameCloseClicked(GameObject obj){
		// Closes the in-game menu and resumes play. Resume puts the ball back into motion with a
		// fixed push, not its old velocity.
		PanelMenu.SetActive(false);
		GameManager.SendMessage("Resume");
		
		AdsManager.DestroyBanner();
	}
	
	private void ButtonGameHomeClicked(GameObject obj){
		// Stops the round by deactivating GameManager, then swaps panels at once with no fade.
		// Alphas are set so later cross-fades start from the right values.
		GameManager.SetActive(false);
		PanelMenu.SetActive(false);
		PanelGameOver.SetActive(false);
		PanelGame.SetActive(false);
		PanelGame.GetComponent<UIPanel>().alpha = 0f;
		PanelHome.SetActive(true);
		PanelHome.GetComponent<UIPanel>().alpha = 1f;
		
		AdsManager.DestroyBanner();
		// Shows the loaded interstitial and requests the next one, so one is ready for the next
		// return home.
		AdsManager.ShowInterstitial();
		AdsManager.RequestInterstitial();
	}
	
	private void ButtonGameRestartClicked(GameObject obj){
		AdsManager.DestroyBanner();
		PanelMenu.SetActive(false);
		PanelGameOver.SetActive(false);
		// StartGame rebuilds the whole round, lives and score included, for the ball held in
		// selectedBall.
		GameManager.SendMessage("StartGame", selectedBall);
	}
	
	private void ButtonGameMenuClicked(GameObject obj){
		AdsManager.ShowBanner();
		
		// The field GameManager shadows the class name, so the class constant below is reached
		// through global::.
		GameManager gm = GameManager.GetComponent<GameManager>();
		// The menu only opens while a round is in play, never during Ready/Go or after game over.
		if(gm.gameState == global::GameManager.START){
			PanelMenu.SetActive(true);	
			GameManager.SendMessage("Pause");
		}
	}

	// select panel


	// swap panel in selection
	private void SwapPanel(){
		// Shows only the panel whose index equals selectedBall. Then it loads that ball's total
		// score and the lock state.
		int cur = 0;
		foreach(GameObject obj in SelectPanels){
			if(selectedBall == cur){
				obj.SetActive(true);
			}else{
				obj.SetActive(false);
			}
			cur++;
		}
		
		long curScore = 0;
		// The total is stored as a string because it is a long summed across rounds; a missing key
		// shows 0.
		if(PlayerPrefs.HasKey("Ball"+ selectedBall)){
			curScore = System.Convert.ToInt64(PlayerPrefs.GetString("Ball"+ selectedBall));
		}
		LblCurrentScore.text = "Current Score : "+ curScore.ToString();
		
		// Ball 0 is never locked, and isPaid unlocks every ball. Otherwise a ball stays dimmed,
		// and its play button ignores clicks, until its UnlockBall key exists.
		if(!PlayerPrefs.HasKey("UnlockBall"+selectedBall) && selectedBall != 0 && !GameState.isPaid){
			ImgBalls[selectedBall].color = new Color32(255, 161, 161, 161);
			ImgSelectPlay.color = new Color32(255, 161, 161, 161);
			ButtonSelectPlay.collider.enabled = false;
			LblLock.SetActive(true);
		}else{
			ImgBalls[selectedBall].color = new Color32(255, 255, 255, 255);
			ImgSelectPlay.color = new Color32(255, 255, 255, 255);
			ButtonSelectPlay.collider.enabled = true;
			LblLock.SetActive(false);
		}
	}
	private void ButtonSelectNextClicked(GameObject obj){
		selectedBall += 1;
		// Wraps forward: with 4 panels, index 3 becomes 0.
		if(selectedBall >= SelectPanels.Length){
			selectedBall = 0;
		}
		
		SwapPanel();
	}
	
	private void ButtonSelectPrevClicked(GameObject obj){
		selectedBall -= 1;
		// Wraps backward: with 4 panels, index 0 becomes 3.
		if(selectedBall < 0){
			selectedBall = SelectPanels.Length - 1;
		}
		
		SwapPanel();
	}

	private void ButtonSelectPlayClicked(GameObject obj){
		// The selection is saved only when play is pressed, not while browsing.
		PlayerPrefs.SetInt("selectedBall", selectedBall);
		PlayerPrefs.Save();
		
		PanelHome.SetActive(false);
		PanelHome.GetComponent<UIPanel>().alpha = 0f;
		
		PanelSelect.SetActive(false);
		PanelSelect.GetComponent<UIPanel>().alpha = 0f;
		
		PanelGame.SetActive(true);
		PanelGame.GetComponent<UIPanel>().alpha = 1f;
		
		// The object is activated before SendMessage because Unity does not send messages to
		// inactive objects.
		GameManager.SetActive(true);
		GameManager.SendMessage("StartGame", selectedBall);
	}
	
	private void ButtonSelectPurchaseClicked(GameObject obj){
		Debug.Log("googleiab purchase");
		StoreManager.Purchase();
	}

	private void ButtonSelectCloseClicked(GameObject obj){
		UIPanel uiHome = PanelHome.GetComponent<UIPanel>();
		UIPanel uiPanel = PanelSelect.GetComponent<UIPanel>();
		
		// Home is activated first so that it renders while its alpha rises.
		NGUITools.SetActive(PanelHome, true);
		
		// Both tweens are inserted at time 0, so one panel fades out while the other fades in.
		Sequence sequence = new Sequence(new SequenceParms());
		sequence.Insert(0f, HOTween.To(uiPanel, fadeInterval, new TweenParms().Prop("alpha", 0f)));
		sequence.Insert(0f, HOTween.To(uiHome, fadeInterval, new TweenParms().Prop("alpha", 1f)));	
		sequence.Play();
	}

	// option panel
	private void ChkSoundClicked(GameObject obj){
		// The checkbox has already toggled when the click arrives, so its state is the new
		// preference.
		bool isChecked = ChkSound.GetComponent<UICheckbox>().isChecked;
		SwitchMusic(isChecked);
		PlayerPrefs.SetBool("hasMusic", isChecked);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Muting AudioListener covers game sounds, and NGUITools.soundVolume covers NGUI's UI sounds;
	/// both are needed for full silence.
	/// </summary>
	private void SwitchMusic(bool hasMusic){
		if(hasMusic){
			AudioListener.volume = 1f;
			NGUITools.soundVolume = 1f;
		}else{
			AudioListener.volume = 0f;
			NGUITools.soundVolume = 0f;
		}
	}
	
	
	// help panel
	private void ButtonHelpCloseClicked(GameObject obj){
		UIPanel uiHome = PanelHome.GetComponent<UIPanel>();
		UIPanel uiPanel = PanelHelp.GetComponent<UIPanel>();
		
		NGUITools.SetActive(PanelHome, true);
		
		Sequence sequence = new Sequence(new SequenceParms());
		sequence.Insert(0f, HOTween.To(uiPanel, fadeInterval, new TweenParms().Prop("alpha", 0f)));
		sequence.Insert(0f, HOTween.To(uiHome, fadeInterval, new TweenParms().Prop("alpha", 1f)));	
		sequence.Play();
	}
		
	private void ButtonHelpClicked(GameObject obj){
		UIPanel uiHome = PanelHome.GetComponent<UIPanel>();
		UIPanel uiPanel = PanelHelp.GetComponent<UIPanel>();
		
		// Help is activated before its fade-in. Home stays active at alpha 0.
		NGUITools.SetActive(PanelHelp, true);
		
		Sequence sequence = new Sequence(new SequenceParms());
		sequence.Insert(0f, HOTween.To(uiHome, fadeInterval, new TweenParms().Prop("alpha", 0f)));
		sequence.Insert(0f, HOTween.To(uiPanel, fadeInterval, new TweenParms().Prop("alpha", 1f)));	
		sequence.Play();
	}
	
	private void ButtonPlayClicked(GameObject obj){
		// SwapPanel runs first so that the selection screen shows the right ball, score and lock
		// before it fades in.
		SwapPanel();
		
		UIPanel uiHome = PanelHome.GetComponent<UIPanel>();
		UIPanel uiPanel = PanelSelect.GetComponent<UIPanel>();
		
		NGUITools.SetActive(PanelSelect, true);
		
		Sequence sequence = new Sequence(new SequenceParms());
		sequence.Insert(0f, HOTween.To(uiHome, fadeInterval, new TweenParms().Prop("alpha", 0f)));
		sequence.Insert(0f, HOTween.To(uiPanel, fadeInterval, new TweenParms().Prop("alpha", 1f)));	
		sequence.Play();

	}
	
	private void ButtonMoreClicked(GameObject obj){
	}
	
	/// <summary>
	/// Runs on tween completion. parms[0] is the bool passed to OnComplete: true leaves only home
	/// active, and false leaves only options active.
	/// </summary>
	private void ShowHomePanel(TweenEvent data){
		if(data.parms != null){
			bool show = (bool)data.parms[0];
			NGUITools.SetActive(PanelHome, show);
			NGUITools.SetActive(PanelOption, !show);
		}
	}
	
	private void ButtonSettingClicked(GameObject obj){
		UIPanel uiHome = PanelHome.GetComponent<UIPanel>();
		UIPanel uiOption = PanelOption.GetComponent<UIPanel>();
		
		// When the fade-in of options completes, ShowHomePanel(false) deactivates home.
		Sequence sequence = new Sequence(new SequenceParms());
		sequence.Insert(0f, HOTween.To(uiHome, fadeInterval, new TweenParms().Prop("alpha", 0f)));
		sequence.Insert(0f, HOTween.To(uiOption, fadeInterval, new TweenParms()
			.Prop("alpha", 1f)
			.OnComplete(ShowHomePanel, false)
		));
		
		// Options must be active before the sequence plays, or its fade-in would not render.
		NGUITools.SetActive(PanelOption, true);
		sequence.Play();
	}
	
	private void ButtonOptionCloseClicked(GameObject obj){
		UIPanel uiHome = PanelHome.GetComponent<UIPanel>();
		UIPanel uiOption = PanelOption.GetComponent<UIPanel>();

		Sequence sequence = new Sequence(new SequenceParms());
		sequence.Insert(0f, HOTween.To(uiOption, fadeInterval, new TweenParms().Prop("alpha", 0f)));
		sequence.Insert(0f, HOTween.To(uiHome, fadeInterval, new TweenParms()
			.Prop("alpha", 1f)
			.OnComplete(ShowHomePanel, true)
		));
		
		// Home is activated before the fade, and ShowHomePanel(true) deactivates options at the
		// end.
		NGUITools.SetActive(PanelHome, true);
		sequence.Play();
	}
	
	private void ButtonAchievementClicked(GameObject obj) {
		Debug.Log("googleplay achievement");
		ScoreManager.ShowLeaderBoard();
	}
	
	
	private void ButtonFollowUsClicked(GameObject obj){
		// Each link button opens its address from GameState in the platform's browser or store.
		Application.OpenURL(GameState.fbURL);
	}
	
	private void ButtonRateUsClicked(GameObject obj){
		Application.OpenURL(GameState.gameURL);
	}
	
	private void ButtonWebsiteClicked(GameObject obj){
		Application.OpenURL(GameState.companyURL);
	}
	
	
	private void OnApplicationQuit(){
		// Shuts down the ad and store services when the app exits.
		AdsManager.EndFlurry();
		StoreManager.End();
	}
	
}
