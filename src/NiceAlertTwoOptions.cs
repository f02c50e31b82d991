/*
 * Two-button alert whose canvas survives scene loads once Init sets the static instance. Show
 * stores one callback per button and pushes a back-key action that acts like pressing the second
 * button. Either button hides the canvas, runs its callback if one is set and pops the back
 * action.
 */
using UnityEngine;
using UnityEngine.UI;

public class NiceAlertTwoOptions : MonoBehaviour {
	
	public Canvas myCanvas;
	public Text textTitle;
	public Text subText;
	public Text buttonOneText;
	public Text buttonTwoText;
	
	public static NiceAlertTwoOptions NiceAlertTwoOptionsInstance;
	
	private event System.Action buttonOneAction;
	private event System.Action buttonTwoAction;
	
	public void Init(){
		NiceAlertTwoOptionsInstance = this;
		DontDestroyOnLoad(myCanvas.gameObject);
		Debug.Log("DONT DESTROY ON LOAD");
	}
	
	public void Show(string title, string text, string button1text, string button2Text, 
		         System.Action button1Action, System.Action button2Action){
		buttonOneAction = button1Action;
		buttonTwoAction = button2Action;
		textTitle.text = title;
		subText.text = text;
		buttonOneText.text = button1text;
		buttonTwoText.text = button2Text;
		myCanvas.gameObject.SetActive(true);
		WellelinHandler.Instance.SetBackAction(()=>{
			this.ButtonTwoPressed();
		});
	}

	public void ButtonOnePressed(){
		Debug.Log("[NiceAlertTwoOptions] ButtonOnePressed");
		myCanvas.gameObject.SetActive(false);
		// Once a callback runs, both are cleared, so the other button cannot later fire an action
		// left over from this Show.
		if(buttonOneAction != null){
			buttonOneAction();
			buttonOneAction = null;
			buttonTwoAction = null;
		}
		WellelinHandler.Instance.PopBackAction();
	}

	public void ButtonTwoPressed(){
		Debug.Log("[NiceAlertTwoOptions] ButtonTwoPressed");
		myCanvas.gameObject.SetActive(false);
		if(buttonTwoAction != null){
			buttonTwoAction();
			buttonTwoAction = null;
			buttonOneAction = null;
		}
		WellelinHandler.Instance.PopBackAction();
	}
}
