/*
 * Runs one clock on the board, which holds at most one bullet at a time. TakeBulletHit and
 * TakeBullet take over a bullet, hide it, start the hand rotating and light the clock. FireBullet
 * then launches that same bullet along the hand's up direction and clears the flag. The static
 * ClockHit and ClockFired events report these moments to any listener. Start dims a clock that has
 * not received a bullet before its first frame, and Stop dims a clock and halts its hand.
 */
using UnityEngine;
using System;

public class ClockController : MonoBehaviour {
	public GameObject clockNotches;

	private BulletController bulletController;
	private HandController handController;
	private AudioSource audioSource;
	private SpriteRenderer clockNotchesSprite;
	private SpriteRenderer clockBg;

	/// <summary>
	/// Set by TakeBullet and cleared by FireBullet. Start reads it, so a clock given a bullet
	/// before its first frame stays lit.
	/// </summary>
	private bool hasBullet;

	public static event ClockEventHandler ClockHit;
	public static event ClockEventHandler ClockFired;

	public int Location {
		get;
		set;
	}
	
	private void Awake(){
		handController = GetComponentInChildren<HandController>();
		audioSource = GetComponent<AudioSource>();
		clockNotchesSprite = clockNotches.GetComponent<SpriteRenderer>();
		clockBg = GetComponent<SpriteRenderer>();
	}
	
	private void Start(){
		if(!hasBullet){
			MakeVisuallyInactive();
		}
	}

	public void Destroy(){
		Destroy(gameObject);
	}
	
	public void TakeBulletHit(GameObject bullet){
		TakeBullet (bullet);
		// Skips the punch while any iTween is already running on this object, so repeated hits
		// don't start competing scale tweens; sound and event still happen.
		if (iTween.Count(gameObject) == 0) {
			AnimateHit();
		}
		audioSource.Play();
		if(ClockHit != null){
			ClockHit(this);
		}
	}

	public void AnimateHit(){
		Vector3 punchAmt = new Vector3(-0.1f,-0.1f,0f);
		iTween.PunchScale(gameObject, punchAmt, 0.275f);
	}
	
	public void TakeBullet(GameObject bullet){
		// Kept in a field because FireBullet relaunches this same bullet later; the bullet records
		// this clock as its owner.
		bulletController = bullet.GetComponent<BulletController>();
		bulletController.currentOwner = this;
		bulletController.Hide();
		
		handController.StartRotate();
		hasBullet = true;
		MakeVisuallyActive();
	}
	
	public void FireBullet(){
		// Firing an empty clock is a no-op, so the stale bulletController left from an earlier
		// bullet is never fired twice.
		if(!hasBullet){
			return;
		}
		
		hasBullet = false;
		
		Vector3 bulletSpawnPoint = handController.BulletSpawnPosition;
		// The hand's local up axis converted to world space, so the bullet leaves along wherever
		// the hand currently points.
		Vector3 direction = handController.transform.TransformDirection(Vector3.up);
		bulletController.Fire(bulletSpawnPoint, direction);
		if(ClockFired != null){
			ClockFired(this);
		}
	}
	
	public void Stop(){
		handController.StopRotate();
		MakeVisuallyInactive();
	}
	
	public void StopRotate(){
		handController.StopRotate();
	}
	
	public void SetAngle(int angle){
		handController.SetAngle(angle);
	}
	
	public void AnimateAngle(int angle, float time = 0.4f){
		handController.AnimateAngle(angle, time);
	}
	
	public void MakeVisuallyActive(){
		if(GameManager.Instance.IsDarkMode()) {
			clockBg.color = GameConfig.ACTIVE_DARK_COLOR;
		} else {
			clockBg.color = GameConfig.ACTIVE_DARK_COLOR; // Colored background instead of transparency
		}
		clockNotches.SetActive(true);
		clockNotchesSprite.color = new Color(1f, 1f, 1f, 1f);

		handController.MakeVisuallyActive();
	}
	
	public void MakeVisuallyInactive(){
		if(GameManager.Instance.IsDarkMode()) {
			// Whatever the mode, the alpha is overwritten below with INACTIVE_CLOCK_ALPHA, e.g.
			// white becomes white at 0.9 alpha.
			clockBg.color = GameConfig.ACTIVE_DARK_COLOR;
		} else {
			clockBg.color = Color.white;
		}
		clockNotches.SetActive(false);
		clockNotchesSprite.color = GameManager.Instance.BackgroundColor;
		ChangeClockAlpha(GameConfig.INACTIVE_CLOCK_ALPHA);
		handController.MakeVisuallyInactive();
	}

	private void ChangeClockAlpha(float alpha){
		// Color is a struct, so it is copied, edited and assigned back; changing clockBg.color.a
		// directly would not compile.
		var newColor = clockBg.color;
		newColor.a = alpha;
		clockBg.color = newColor;
	}
	
	public bool HasBullet(){
		return hasBullet;
	}
		
	public delegate void ClockEventHandler(ClockController clock);
}
