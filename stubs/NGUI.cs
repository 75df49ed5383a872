// Stand-in for the NGUI widgets that the scripts use: click listener, checkbox, label, sprite,
// panel and NGUITools.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go){
		return go.GetComponent<UIEventListener>() ?? (UIEventListener)go.AddComponent(typeof(UIEventListener));
	}

	private void OnClick(){
		if(onClick != null){
			onClick(gameObject);
		}
	}
}

public class UICheckbox : MonoBehaviour {
	public bool isChecked = true;

	/// <summary>
	/// Only the flag flips here; NGUI's checkbox also notifies its listeners on each change.
	/// </summary>
	private void OnClick(){
		isChecked = !isChecked;
	}
}

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISprite : MonoBehaviour {
	public Color32 color;
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}

public class NGUITools {
	public static float soundVolume = 1f;

	public static void SetActive(GameObject go, bool state){
		go.SetActive(state);
	}
}
