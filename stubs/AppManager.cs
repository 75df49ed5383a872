// Stand-in for the store's rate prompt.
using UnityEngine;

public class AppManager {

	public static void ShowRateMe(){
		Debug.Log("rate prompt: shown");
	}
}
