/*
 * Runs one round of ball juggling. StartGame, sent by GUIManager, resets lives and score, parks
 * the balls frozen and hidden, enables only the chosen one and hooks its collision event. ReadyGo
 * then slides labels in, and when they finish, physics is released and gameState becomes START.
 * While in START, Update turns taps on the ball into an upward push plus points. Touching the
 * ground after a tap costs a life. At zero lives, ShowGameOver saves totals, unlocks and the best
 * score.
 */
using System;
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Points per tap for each ball, indexed by the same number as Balls.
/// </summary>
internal struct BallData{
	public BallData(string _name, int _score){
		name = _name;
		score = _score;
	}
	public string name;
	public int score;
}

public class GameManager : MonoBehaviour {
	
	private BallData[] ballData = new BallData[]{
		new BallData("football", 100),
		new BallData("basketball", 150),
		new BallData("tennisball", 200),
		new BallData("rugby", 300)
	};
	
	/// <summary>
	/// Public because GUIManager only opens its menu in START. MENU covers Ready/Go and pause, and
	/// OVER covers game over.
	/// </summary>
	public const int START = 0;
	private const int MENU = 1;
	private const int OVER = 2;
	
	public Camera viewCamera;
	public UILabel LblScore;
	public GameObject[] Balls;
	
	public GameObject[] SprLifes;

	public GameObject LblReady;
	public GameObject LblGo;
	public GameObject PanelGameOver;
	public UILabel LblHighScore;
	public UILabel LblFinalScore;
	public GameObject ImgNewHighScore;
	
	public AudioSource SoundBounce;
	public AudioSource SoundGameOver;
	public AudioSource SoundHit;
	
	private Vector3 mousePos;
	private Vector3 ballPos;
	private float accelX;
	private float accelY;
	private long score = 0;
	private long displayScore;
	private float scoreMultiplier;
	private float scoreAdd;
	private int curBall;
	private int combo = 0;
	private int maxLife = 3;
	private int lifeCount = 0;
	private bool startTap;
	private float scoreSpeed = 0.3f;
	
	private Sequence seq;
	
	/// <summary>
	/// Starts in MENU so that Update does nothing until a round's Ready/Go finishes.
	/// </summary>
	public int gameState = MENU;
	/// <summary>
	/// Horizontal push is capped at ±defAccelX, and the upward push is always defAccelY.
	/// </summary>
	private float defAccelX;
	private float defAccelY;
	
	
	private void Awake(){
		defAccelX = 2f;
		defAccelY = 3.5f;
	}
	
	private void Start(){
	}
	
	private void StartGame(int selectedBall){
		gameState = MENU;
		
		// The last round's handler comes off its ball first, so each hit is handled once.
		Reset();
		curBall = selectedBall;
		lifeCount = maxLife;
		score = 0;
		combo = 0;
		displayScore = 0;
		LblScore.text = score.ToString();
		
		
		foreach(GameObject obj in SprLifes){
			obj.SetActive(true);
		}
		
		// Every ball is parked at one start point, frozen and hidden, so the chosen one cannot
		// fall during Ready/Go.
		foreach(GameObject obj in Balls){
			obj.transform.localPosition = new Vector3(-1.037889f, 0.547856f, 0f);
			obj.rigidbody.isKinematic = true;
			obj.SetActive(false);
		}
		
		Balls[curBall].SetActive(true);
		Balls[curBall].GetComponent<CollisionEvents>().CollisionEnter += BallCollisionEnter;

		ReadyGo();
	}
	
	private void ReadyGo(){
		Vector3 posCenter = new Vector3(1.684885f, -137.148f, 0f);
		Vector3 posLeft = new Vector3(-408f, -137.148f, 0f);
		Vector3 posRight = new Vector3(408f, -137.148f, 0f);
		
		LblReady.transform.localPosition = posRight;
		LblGo.transform.localPosition = posRight;
		
		seq = new Sequence(new SequenceParms());
		// Prop(..., false) gives absolute targets. Ready enters from the right by 0.5s, leaves at
		// 1s as Go enters, and Go leaves at 2s.
		seq.Append(HOTween.To(LblReady.transform, 0.5f, 
			new TweenParms().Prop("localPosition", posCenter, false).Ease(EaseType.EaseOutExpo)
		));
		
		seq.Insert(1f, HOTween.To(LblReady.transform, 0.5f, 
			new TweenParms().Prop("localPosition", posLeft, false).Ease(EaseType.EaseOutExpo)
		));
		
		seq.Insert(1f, HOTween.To(LblGo.transform, 0.5f, 
			new TweenParms().Prop("localPosition", posCenter, false).Ease(EaseType.EaseOutExpo)
		));
		
		// Play starts when this last tween ends at 2.5s.
		seq.Insert(2f, HOTween.To(LblGo.transform, 0.5f, 
			new TweenParms().Prop("localPosition", posLeft, false)
							.Ease(EaseType.EaseOutExpo)
							.OnComplete(SetGameState)
		));
		
		seq.Play();
	}
	
	private void SetGameState(){
		gameState = START;
		// The ball becomes dynamic and gets a small upward start.
		Balls[curBall].rigidbody.isKinematic = false;
		Balls[curBall].rigidbody.velocity = new Vector3(0f, 0.2f, 0f);
	}
	
	/// <summary>
	/// Same as SetGameState; the velocity from before the pause is not restored.
	/// </summary>
	private void Resume(){
		gameState = START;
		Balls[curBall].rigidbody.isKinematic = false;
		Balls[curBall].rigidbody.velocity = new Vector3(0f, 0.2f, 0f);
	}
	
	private void Pause(){
		Debug.Log("pause");
		gameState = MENU;
		// Making the ball kinematic freezes it in place while the menu is open.
		Balls[curBall].rigidbody.isKinematic = true;
	}
	
	private void Reset(){
		Balls[curBall].GetComponent<CollisionEvents>().CollisionEnter -= BallCollisionEnter;
	}

	
	// When ball collides
	private void BallCollisionEnter(Collision obj){
		// startTap means a life is lost only when the ball lands after a tap, so the first fall
		// before any tap costs nothing. With maxLife 3, the lives are hidden at index 0, then 1,
		// then 2.
		if(obj.gameObject.name == "Ground" && startTap && lifeCount > 0){
				startTap = false;
				combo = 0;
				SprLifes[maxLife - lifeCount].active = false;
				
				lifeCount -= 1;
		}
		SoundBounce.Play();
	}
			


	private void UpdateScoreCount(){
		if(score != displayScore){
			// Moves the shown score a share of the gap each frame. With a gap of 100 and a frame
			// of 0.016s, the share is about 0.053, giving ceil(5.33) = 6. Ceil adds at least 1, so
			// the shown score reaches the real one.
			scoreMultiplier = Time.deltaTime / scoreSpeed;
			scoreAdd = Mathf.Ceil((score - displayScore) * scoreMultiplier);
			displayScore += System.Convert.ToInt64(scoreAdd);
			LblScore.text = displayScore.ToString();
		}
	}
	
	private void ShowGameOver(){
		AdsManager.CreateBanner();
		
		long highScore = 0;
		PanelGameOver.SetActive(true);

		long curScore = 0;
		if(PlayerPrefs.HasKey("Ball"+ curBall)){
			curScore = System.Convert.ToInt64(PlayerPrefs.GetString("Ball"+ curBall));
		}
		// The total adds up across rounds for each ball and drives the unlocks below.
		curScore += score;
		Debug.Log("save ball"+ curBall +" - "+ curScore);
		PlayerPrefs.SetString("Ball"+curBall, curScore.ToString());

		
		// Unlocks the next ball: ball 0 at 10000, ball 1 at 50000, ball 2 at 100000.
		if(curBall == 0 && curScore >= 10000){
			PlayerPrefs.SetBool("UnlockBall"+ (curBall+1), true);
		}
		
		if(curBall == 1 && curScore >= 50000){
			PlayerPrefs.SetBool("UnlockBall"+ (curBall+1), true);
		}
		
		if(curBall == 2 && curScore >= 100000){
			PlayerPrefs.SetBool("UnlockBall"+ (curBall+1), true);
		}
		
		
		if(PlayerPrefs.HasKey("BestScore")){
			highScore = System.Convert.ToInt64(PlayerPrefs.GetString("BestScore"));
		}
		
		// Best score compares this round's score, not the total, and is posted only when beaten.
		if(score > highScore){
			PlayerPrefs.SetString("BestScore", score.ToString());
			highScore = score;
			ScoreManager.PostScore(highScore);
			ImgNewHighScore.SetActive(true);
		}else{
			ImgNewHighScore.SetActive(false);
		}
		
		LblFinalScore.text = score.ToString();
		LblHighScore.text = "HighScore: "+ highScore.ToString();
		PlayerPrefs.Save();
		
		SoundGameOver.Play();
	}
	
	// Update is called once per frame
	private void Update(){
		
		if(gameState == MENU || gameState == OVER){
			return;
		}
		
		// ShowGameOver runs once, because OVER is set right after and the early return above then
		// stops Update.
		if(lifeCount <= 0){
			ShowGameOver();
			gameState = OVER;
		}
		
		UpdateScoreCount();
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit)){
				if(hit.collider.gameObject.tag == "Ball"){
					startTap = true;
					mousePos = Input.mousePosition;
					ballPos = viewCamera.WorldToScreenPoint(hit.collider.gameObject.transform.position);
					// Measured in screen pixels, so tapping left of center pushes right. With a 30
					// px offset, 30/10 = 3 is capped to 2, and a tap 10 px to the right gives -1.
					accelX = (ballPos.x - mousePos.x)/10f;
					
					if(accelX > 0){
						accelX = (accelX > defAccelX ? defAccelX : accelX);
					}else{
						accelX = (accelX < -defAccelX ? -defAccelX : accelX);
					}
					
					accelY = defAccelY;
					
					score += ballData[curBall].score;
					// Velocity is replaced, not added to, so each tap gives the same upward speed.
					hit.collider.gameObject.rigidbody.velocity = new Vector3(accelX, accelY, 0f);
				
					SoundHit.Play();
				}
			}
		}
		
	}
	
	
	void OnDestroy () {
		// The check skips unhooking when the ball has already been destroyed.
		if(Balls[curBall]){
			Balls[curBall].GetComponent<CollisionEvents>().CollisionEnter -= BallCollisionEnter;
		}
	}
	
}
