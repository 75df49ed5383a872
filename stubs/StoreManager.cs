// Stand-in for the store's billing: no payment can be made here, so a purchase answers unpaid.
using UnityEngine;

public class StoreManager {

	public static void Init(){
		Debug.Log("store: connected");
	}

	public static void Purchase(){
		Debug.Log("store: purchase not made, the game stays unpaid");
	}

	public static void End(){
		Debug.Log("store: connection closed");
	}
}
