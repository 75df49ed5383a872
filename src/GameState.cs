/*
 * Holds shared static settings: the paid flag and the addresses opened by the link buttons.
 */
using UnityEngine;

public class GameState {
	
	public static bool isPaid = false;
	public static string companyURL = "http://www.studio.example";
	public static string fbURL = "http://www.facebook.com/pages/ExampleStudio/000000000000000?ref=hl";
	public static string gameURL = "https://play.google.com/store/apps/details?id=com.example.kingofjuggler";
}
