/*
 * Runs the first tutorial step: the player fires the clock's bullet three times. Each shot
 * disables the button until the bullet hits the boundary, which turns the hand and re-enables the
 * button. After the third shot, a continue button leads to step 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialStep1 : MonoBehaviour {
	public GameObject bullet;
	public GameObject shootButton;
	public Button shootButtonButton;
	public GameObject continueButton;
	public Text shootNumTimesText;
	public GameObject step2;
	public ClockController clock;

	bool beenDestroyed = false;
	int shootNumTimes = 3;

	void Awake () {

	}

	// Use this for initialization
	void Start () {
		Camera.main.backgroundColor = GameManager.Instance.BackgroundColor;
			
		continueButton.SetActive(false);
		shootNumTimesText.text = shootNumTimes.ToString() + " TIMES";
		shootButtonButton = shootButton.GetComponent<Button>();

		clock.TakeBullet(CreateBullet());
		clock.StopRotate();
		clock.SetAngle(0);

		BulletController.OnBoundaryCollision += HandleOnBoundaryCollision;
	}

	public void Shoot(){
		if(shootButtonButton.IsInteractable()) {
			clock.TakeBullet(CreateBullet());
			clock.StopRotate();
			clock.FireBullet();
			shootButtonButton.interactable = false;
			shootNumTimes--;
			if(shootNumTimes < 1) {
				shootNumTimesText.text = "GOOD JOB!";
				shootButton.SetActive(false);
				continueButton.SetActive(true);
			} else {
				// After one shot the text reads "2 TIMES", after two "1 TIME", and after the third
				// "GOOD JOB!" is set above.
				shootNumTimesText.text = shootNumTimes.ToString() + (shootNumTimes > 1 ? " TIMES" : " TIME");
			}
		}
	}

	public void OnDestroy() {
		BulletController.OnBoundaryCollision -= HandleOnBoundaryCollision;
	}

	public void GoToStep2() {
		// Unity's Destroy takes effect at the end of the frame, so the next line still runs and
		// activates step 2.
		Destroy(gameObject);
		step2.SetActive(true);
	}

	void RotateClockHand() {
		int angleOffset = 72;
		// The hand steps 72 degrees per shot: with 2 shots left the angle is -216, then -288, then
		// -360.
		clock.AnimateAngle(-(5-shootNumTimes) * angleOffset, 0.4f);
	}

	GameObject CreateBullet() { 
		return Instantiate(bullet);
	}

	void HandleOnBoundaryCollision (BulletController bulletController) {
		if(gameObject != null) {
			RotateClockHand();
			shootButtonButton.interactable = true;
		}
	}
}
