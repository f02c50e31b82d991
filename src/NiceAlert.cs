/*
 * Single-button alert whose canvas survives scene loads once Init registers the static instance.
 * Show fills in the texts, stores a dismiss callback and pushes a back-key action so Escape hides
 * the alert. Hide runs the callback once, clears it and pops that back action.
 */
using UnityEngine;
using UnityEngine.UI;

public class NiceAlert : MonoBehaviour {

	public Canvas myCanvas;
	public Text textTitle;
	public Text subText;

	public static NiceAlert NiceAlertInstance;

	private event System.Action onDismissed;

	public void Init(){
		NiceAlertInstance = this;
		DontDestroyOnLoad(myCanvas.gameObject);
		Debug.Log("DONT DESTROY ON LOAD");
	}

	public void Show(string title, string text, System.Action onAlertDismissed = null){
		onDismissed = onAlertDismissed;
		textTitle.text = title;
		subText.text = text;
		myCanvas.gameObject.SetActive(true);
		WellelinHandler.Instance.SetBackAction(()=>{
			this.Hide();
		});
	}

	public void Hide(){
		Debug.Log("HIDE");
		myCanvas.gameObject.SetActive(false);
		if(onDismissed != null){
			onDismissed();
			onDismissed = null;
		}
		WellelinHandler.Instance.PopBackAction();
	}
}
