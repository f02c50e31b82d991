/*
 * Stores the world positions of the clock a bullet was fired from and the clock it hit. It reports
 * a long shot when the distance between them exceeds GameConfig.LONG_SHOT_THRESHOLD.
 */
using UnityEngine;

public class LongShotTracker {
	private Vector2 firedFromClockPos;
	private Vector2 hitClockPos;

	public void SetFiredFromClock(ClockController clock){
		firedFromClockPos = clock.transform.position;
	}

	public void SetHitClock(ClockController clock){
		hitClockPos = clock.transform.position;
	}

	public bool WasLongShot(){
		float distanceBetweenClocks = Vector3.Distance(firedFromClockPos, hitClockPos);
		return (distanceBetweenClocks > GameConfig.LONG_SHOT_THRESHOLD);
	}
}
