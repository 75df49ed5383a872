// Stand-in for the leaderboard service: it keeps the best score posted to it and shows it.
using UnityEngine;

public class ScoreManager {
	private static long best;

	public static void Init(){
		Debug.Log("leaderboard: signed in");
	}

	public static void PostScore(long score){
		best = System.Math.Max(best, score);
		Debug.Log("leaderboard: posted " + score);
	}

	public static void ShowLeaderBoard(){
		Debug.Log("leaderboard: best score " + best);
	}
}
