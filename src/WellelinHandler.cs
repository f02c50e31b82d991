/*
 * Handles the Escape key, which is also the Android back button, with a stack of back actions.
 * Alerts push an action when shown and pop it when closed. Escape runs the top action without
 * popping it, so that action must close its own screen. An empty stack or a null top entry shows
 * the exit confirmation instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WellelinHandler : MonoBehaviour {

	private Stack<System.Action> delegateStack;
	public static WellelinHandler Instance;

	void Start () {
		// Instance and the stack are only set here, so no back action can be pushed before this
		// Start runs.
		Instance = this;
		delegateStack = new Stack<System.Action>();
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
			GoBack();
	}

	private void GoBack()
	{
		Debug.Log("[WelleLinHandler] delegate count: " + delegateStack.Count);
		if(delegateStack.Count > 0){
			System.Action peekedAction = delegateStack.Peek();
			if(peekedAction != null){
				peekedAction();
			}else{
				ShowExitPopup();
			}
		}else{
			//handle exit
			ShowExitPopup();
		}
	}

	public void SetBackAction(System.Action action){
		delegateStack.Push(action);
	}

	public void PopBackAction(){
		if(delegateStack.Count > 0){
			delegateStack.Pop();
		}
	}

	private void ShowExitPopup(){
		NiceAlertTwoOptions.NiceAlertTwoOptionsInstance.Show("Exit", "Exit Clocks?", "Yes", "No", ()=>{
			Application.Quit();
		}, null);	
	}
}
