// Stand-in for the Unity player: builds the scene that the scripts' inspector fields name, sends
// Awake, then runs frames on typed commands: click NAME, tap X Y, wait SECONDS, show, quit.
using System;
using System.Reflection;
using Holoville.HOTween;
using UnityEngine;

public class Player {

	public static void Main(){
		Load();
		string line;
		do{
			line = Console.ReadLine() ?? "quit";
			Run(line);
		}while(line != "quit");
	}

	// Loads the scene afresh, as a new launch does.
	public static void Load(){
		GameObject.all.Clear();
		HOTween.running.Clear();
		AudioListener.volume = NGUITools.soundVolume = 1f;
		PlayerPrefs.Load();

		new GameObject("Ground").transform.localPosition = new Vector3(0f, -4f, 0f);
		GameObject game = new GameObject("GameManager");
		Component[] scripts = { new GameObject("GUIManager").AddComponent(typeof(GUIManager)), game.AddComponent(typeof(GameManager)) };
		foreach(Component script in scripts){
			foreach(FieldInfo field in script.GetType().GetFields()){
				if(field.FieldType != typeof(int)){
					field.SetValue(script, Wire(field.FieldType, field.Name));
				}
			}
		}
		foreach(GameObject obj in GameObject.all.ToArray()){
			string name = obj.name;
			if(name.StartsWith("Panel")){
				UIPanel panel = (UIPanel)obj.AddComponent(typeof(UIPanel));
				panel.alpha = name is "PanelSelect" or "PanelOption" or "PanelHelp" ? 0f : 1f;
				obj.SetActive(name == "PanelHome");
			}
			if(name == "ChkSound"){
				obj.AddComponent(typeof(UICheckbox));
			}
			if(name.StartsWith("Button") || name == "ChkSound"){
				obj.AddComponent(typeof(Collider));
			}
			if(name.StartsWith("Balls")){
				obj.tag = "Ball";
				obj.AddComponent(typeof(Rigidbody));
				((Collider)obj.AddComponent(typeof(Collider))).radius = 0.5f;
				obj.AddComponent(typeof(CollisionEvents));
				obj.SetActive(false);
			}
		}
		game.SetActive(false);
		foreach(GameObject obj in GameObject.all.ToArray()){
			if(obj.activeSelf){
				obj.SetActive(true);
			}
		}
	}

	// The object, component or array that an inspector field names: 3 lives, else 4 of each.
	private static object Wire(Type type, string name){
		if(type.IsArray){
			Array array = Array.CreateInstance(type.GetElementType(), name == "SprLifes" ? 3 : 4);
			for(int i = 0; i < array.Length; i++){
				array.SetValue(Wire(type.GetElementType(), name + i), i);
			}
			return array;
		}
		GameObject obj = Find(name) ?? new GameObject(name);
		if(type == typeof(GameObject)){
			return obj;
		}
		return obj.GetComponent(type) ?? obj.AddComponent(type);
	}

	public static GameObject Find(string name){
		return GameObject.all.Find(o => o.name == name);
	}

	public static void Run(string line){
		string[] words = line.Split(' ');
		switch(words[0]){
			case "click":
				// Like NGUI, a click reaches only an active widget on an active panel, with its collider on.
				GameObject obj = Find(words[1]);
				if(obj != null && obj.activeSelf && Find(PanelOf(obj.name)).activeSelf && obj.collider != null && obj.collider.enabled){
					obj.SendMessage("OnClick");
				}else{
					Console.WriteLine(words[1] + " can't be clicked");
				}
				break;
			case "tap":
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f);
				Input.touched = true;
				Frame();
				Input.touched = false;
				break;
			case "wait":
				for(int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 0; i--){
					Frame();
				}
				break;
			case "show":
				Show();
				break;
			case "quit":
				foreach(GameObject o in GameObject.all){
					o.SendMessage("OnApplicationQuit");
				}
				break;
			default:
				Console.WriteLine("commands: click NAME, tap X Y, wait SECONDS, show, quit");
				break;
		}
	}

	private static void Frame(){
		// Every frame here lasts exactly 1/60 s, so wait 0.3 runs 18 frames; Unity's deltaTime
		// follows the real frame time instead.
		Time.deltaTime = 1f / 60f;
		// Physics runs once per frame with that same step, while Unity steps it on its own fixed
		// timestep, apart from frames.
		Physics.Simulate(Time.deltaTime);
		foreach(GameObject obj in GameObject.all.ToArray()){
			obj.SendMessage("Update");
		}
		HOTween.Update(Time.deltaTime);
	}

	// The panel that a widget is drawn on, as the scene nests them.
	private static string PanelOf(string name){
		if(name is "ButtonGameHome" or "ButtonGameRestart" or "ButtonGameClose"){
			return "PanelMenu";
		}
		if(name.StartsWith("ButtonSelect") || name is "LblCurrentScore" or "LblLock"){
			return "PanelSelect";
		}
		if(name.StartsWith("ButtonOver") || name is "LblHighScore" or "LblFinalScore" or "ImgNewHighScore"){
			return "PanelGameOver";
		}
		if(name is "ButtonOptionClose" or "ButtonWebsite" or "ChkSound"){
			return "PanelOption";
		}
		if(name == "ButtonHelpClose"){
			return "PanelHelp";
		}
		return name.StartsWith("Button") && name != "ButtonGameMenu" ? "PanelHome" : "PanelGame";
	}

	private static void Show(){
		Camera camera = Find("viewCamera").GetComponent<Camera>();
		foreach(GameObject obj in GameObject.all){
			string name = obj.name;
			UIPanel panel = obj.GetComponent<UIPanel>();
			UILabel label = obj.GetComponent<UILabel>();
			if(!obj.activeSelf){
				continue;
			}else if(panel != null){
				Console.WriteLine(name + " alpha " + panel.alpha);
			}else if(!Find(PanelOf(name)).activeSelf){
				continue;
			}else if(label != null){
				Console.WriteLine(name + ": " + label.text);
			}else if(obj.tag == "Ball"){
				Console.WriteLine(name + " on screen at " + camera.WorldToScreenPoint(obj.transform.position));
			}else if(name.StartsWith("Lbl")){
				Console.WriteLine(name + " at " + obj.transform.localPosition);
			}else if(name.StartsWith("SprLifes") || name == "ImgNewHighScore"){
				Console.WriteLine(name + " shown");
			}
		}
		Console.WriteLine("select Play " + (Find("ButtonSelectPlay").collider.enabled ? "on" : "off") + ", volume " + AudioListener.volume + ", widget volume " + NGUITools.soundVolume);
	}
}
