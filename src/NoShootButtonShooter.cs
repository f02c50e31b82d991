/*
 * Forwards a click to a shot only when the shoot button has been removed.
 */
using UnityEngine;

public class NoShootButtonShooter : MonoBehaviour {
	public LevelUIController levelUIController;

	public void OnClick() {
		if (GameManager.Instance.ShootButtonRemoved) {
			levelUIController.Shoot();
		}
	}
}
