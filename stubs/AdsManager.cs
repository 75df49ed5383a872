// Stand-in for the phone's ad network and its analytics session: each call prints what it would do.
using UnityEngine;

public class AdsManager {

	public static void Init(){
		Debug.Log("ads: started, analytics session opened");
	}

	public static void RequestInterstitial(){
		Debug.Log("ads: interstitial requested");
	}

	public static void ShowInterstitial(){
		Debug.Log("ads: interstitial shown");
	}

	public static void CreateBanner(){
		Debug.Log("ads: banner created");
	}

	public static void ShowBanner(){
		Debug.Log("ads: banner shown");
	}

	public static void DestroyBanner(){
		Debug.Log("ads: banner removed");
	}

	public static void EndFlurry(){
		Debug.Log("ads: analytics session closed");
	}
}
