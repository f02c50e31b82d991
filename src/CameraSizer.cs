using UnityEngine;

public class CameraSizer : MonoBehaviour {

	/**
	*	Sets the cameras size based on Screen.height so the background filling works
	*	correctly and the game logic only has to deal with one
	*	dimension.
	* */
	void Start () {
		GetComponent<Camera>().orthographicSize = Screen.height / (2f * GameConfig.PIXELS_PER_UNIT);
		// Screen.height cancels out, leaving TARGET_HEIGHT / (2 * PIXELS_PER_UNIT) when the
		// division is done in floating point. For example, 960 / 200 gives 4.8 units on every
		// device.
		GetComponent<Camera>().orthographicSize *= GameConfig.TARGET_HEIGHT / Screen.height;
	}
}
