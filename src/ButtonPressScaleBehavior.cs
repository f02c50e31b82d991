/*
 * Gives a button press feedback by shrinking it to pressedScale on pointer down and restoring
 * scale 1 on exit or click. It scales the button's image object when one is set and otherwise this
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonPressScaleBehavior : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerExitHandler {
	public float pressedScale = 0.9f;
	private Vector3 pressedScaleVect;
	private Vector3 upScaleVect;
	private Button myButton;

	void Start () {
		myButton = GetComponent<Button>();
		pressedScaleVect = new Vector3(pressedScale, pressedScale, 1f);
		upScaleVect = new Vector3(1f, 1f, 1f);
	}

	public void OnPointerDown(PointerEventData eventData) {
		// A disabled button does not shrink, while exit and click reset the scale whether or not
		// the button is interactable.
		if(!myButton.IsInteractable()) {
			return;
		}

		if(myButton.image) {
			myButton.image.gameObject.transform.localScale = pressedScaleVect;
		}
		else {
			gameObject.transform.localScale = pressedScaleVect;
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		if(myButton.image) {
			myButton.image.gameObject.transform.localScale = upScaleVect;
		}
		else {
			gameObject.transform.localScale = upScaleVect;
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		if(myButton.image) {
			myButton.image.gameObject.transform.localScale = upScaleVect;
		}
		else {
			gameObject.transform.localScale = upScaleVect;
		}
		Debug.Log("[ON CLICK]");
	}
}
