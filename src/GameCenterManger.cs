/*
 * Wraps the Prime31 Google Play Game Services plugin for sign-in, one survival leaderboard and
 * achievements, behind a lazily created singleton. The private constructor subscribes to
 * GPGManager events once. Every sign-in outcome goes through AuthenticationFinished, which calls
 * the one-shot callback passed to AuthenticateUser and then raises the static onAuthenticateUser
 * event. A "dontsignin" PlayerPrefs flag is set when the user cancels sign-in or signs out. It is
 * cleared on success or when the leaderboard or achievements are opened, and SignInOnStartup reads
 * it. Star achievements are incremental, reported as the difference from Google's stored step
 * count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Prime31;

public class GameCenterManger
{
	private const string SURVIVAL_LEADERBOARD_ID = "clocks.survival";
	private const string SURVIVAL_LEADERBOARD_ID_GOOGLE = "YOUR_SURVIVAL_LEADERBOARD_ID";

	/// <summary>
	/// Created on first Instance access; since the constructor adds event handlers, creating a
	/// second instance would duplicate every handler.
	/// </summary>
	private static GameCenterManger instance;

	public delegate void AuthenticateUserDelegate(bool authenticated);
	public static event AuthenticateUserDelegate onAuthenticateUser;
	private Action<bool> onAuthenticated;

	public enum Achievement {
		Survivor10Points,
		Survivor25Points,
		Survivor50Points,
		Survivor100Points
	}
	
	public enum StarAchievment {
		Stars25,
		Stars50,
		Stars100
	}

	public static GameCenterManger Instance {
		get{
			if(instance == null){
				instance = new GameCenterManger();
			}
			
			return instance;
		}
	}

	private GameCenterManger(){
		GPGManager.reloadDataForKeySucceededEvent += ( key ) => {
			Debug.Log( "[GameCenterManager] - reloadDataForKeySucceededEvent(" + key + ")" );
		};

		GPGManager.authenticationFailedEvent += ( error ) => {
			Debug.Log( "[GameCenterManager] - auth failed(" + error + ")" );
			// Only a failure whose message contains "Canceled" stops future automatic sign-in;
			// other failures leave the flag as it was.
			if(error.Contains("Canceled")) {
				RememberNotToSignIn();
			}
			AuthenticationFinished(false);
		};

		GPGManager.authenticationSucceededEvent += ( playerId ) => {
			UnityEngine.Debug.Log( "[GameCenterManager] - auth succeeded(" + playerId + ")" );
			CancelRememberNotToSignIn();
			AuthenticationFinished(true);
		};
		
		GPGManager.userSignedOutEvent += () =>
		{
			UnityEngine.Debug.Log( "[GameCenterManager] - user signed out" );
			RememberNotToSignIn();
		};

	}

	public void AuthenticateUser(Action<bool> func){
		Debug.Log("[GameCenterManager] authenticateUser");

		// Only one pending callback is kept; a second call before the first finishes replaces it.
		onAuthenticated = func;
		PlayGameServices.authenticate();
	}

	private void AuthenticationFinished(bool authenticated) {
		// Cleared before invoking, so each callback runs at most once and a new AuthenticateUser
		// made from inside it is not wiped out afterwards.
		Action<bool> func = onAuthenticated;
		onAuthenticated = null;
		if(func != null) {
			func(authenticated);
		}
		if(onAuthenticateUser != null) {
			onAuthenticateUser(authenticated);
		}
	}

	public bool IsUserAuthenticated() {
		return PlayGameServices.isSignedIn();
	}

	public void DisplayLeaderboard(){
		Instance.CancelRememberNotToSignIn();
		// Sign-in is only requested here; the leaderboard is requested in the same call whether or
		// not it has completed.
		if(!PlayGameServices.isSignedIn()) {
			PlayGameServices.authenticate();
		}

		PlayGameServices.showLeaderboard(SURVIVAL_LEADERBOARD_ID_GOOGLE);
	}

	public void DisplayAchievements(){
		Instance.CancelRememberNotToSignIn();
		// When signed out, this call only starts sign-in; the achievements screen is not opened
		// until a later call.
		if(!PlayGameServices.isSignedIn()) {
			PlayGameServices.authenticate();
		} else {
			PlayGameServices.showAchievements();
		}
	}

	public void RecordSurvivalScore(int score) {
		PlayGameServices.submitScore(SURVIVAL_LEADERBOARD_ID_GOOGLE, score, string.Empty);
	}

	public void ReportAchievementProgress(StarAchievment ach, int starTotal){
		string achId = GetIncrementableAchievementId(ach);
		GPGAchievementMetadata meta = GetGooglesMetaData(achId);

		// Without metadata the old total is assumed one below the new one, giving a delta of 1.
		// With metadata, e.g. 20 of 25 steps done and starTotal 30, the delta is 10. A fully
		// completed achievement or an old total at or above starTotal sends nothing.
		int googlesOldTotal = starTotal-1;
		
		if(meta != null) {
			googlesOldTotal = meta.completedSteps;
			if(googlesOldTotal == meta.numberOfSteps) {
				Debug.Log("[GameCenterManager] Achievement " + meta.name + " already unlocked.");
				return;
			}
		} 
		if(googlesOldTotal < starTotal) {
			int delta = starTotal - googlesOldTotal;
			Debug.Log("[GameCenterManager] googlesOldTotal: " + googlesOldTotal + " newTotal: " + starTotal + " delta: " + delta);
			PlayGameServices.incrementAchievement(GetIncrementableAchievementId(ach), delta);
		}	
	}
	public void ReportAchievementUnlocked(Achievement ach){
		PlayGameServices.unlockAchievement(GetAchievementId(ach), true);
	}
	
	public string GetIncrementableAchievementId(StarAchievment ach){
		switch(ach) {
		case StarAchievment.Stars25:
			return "YOUR_STARS25_ACHIEVEMENT_ID";
		case StarAchievment.Stars50:
			return "YOUR_STARS50_ACHIEVEMENT_ID";
		case StarAchievment.Stars100:
			return "YOUR_STARS100_ACHIEVEMENT_ID";
		default: 
			return string.Empty;
		}
	}
	
	public string GetAchievementId(Achievement ach){
		switch(ach)	{
		case Achievement.Survivor10Points:
			return "YOUR_SURVIVOR10_ACHIEVEMENT_ID";
		case Achievement.Survivor25Points:
			return "YOUR_SURVIVOR25_ACHIEVEMENT_ID";
		case Achievement.Survivor50Points:
			return "YOUR_SURVIVOR50_ACHIEVEMENT_ID";
		case Achievement.Survivor100Points:
			return "YOUR_SURVIVOR100_ACHIEVEMENT_ID";
		default:
			return string.Empty;	
		}
	}
	
	public void StarUnlocked(int currentNumberOfStars) {
		// Every star achievement gets the same running total, so each incremental achievement
		// tracks the full star count toward its own goal.
		StarAchievment[] achArray = (StarAchievment[])Enum.GetValues(typeof(StarAchievment));
		foreach(StarAchievment ach in achArray) {
			ReportAchievementProgress(ach, currentNumberOfStars);
		}
	}
	
	/// <summary>
	/// Looks up the achievement metadata with the given ID
	/// </summary>
	/// <returns>The google's meta data, or null if none matches.</returns>
	/// <param name="forThisId">The achievement ID to look for</param>
	public GPGAchievementMetadata GetGooglesMetaData(string forThisId) { 
		// Linear scan over the full metadata list on each call; the first matching ID wins.
		List<GPGAchievementMetadata> list = PlayGameServices.getAllAchievementMetadata();
		foreach(GPGAchievementMetadata d in list) {
			if(d.achievementId == forThisId) {
				return d;
			}
		} 
		return null;
	}
	
	public void RememberNotToSignIn() {
		PlayerPrefs.SetInt("dontsignin", 1);
	}
	
	public void CancelRememberNotToSignIn() {
		PlayerPrefs.SetInt("dontsignin", 0);
	}
	
	public bool SignInOnStartup() {
		// A missing key defaults to 0, so a fresh install signs in at startup.
		return 0 == PlayerPrefs.GetInt("dontsignin", 0);
	}
	
	public void SignOut() {
		PlayGameServices.signOut();
		RememberNotToSignIn();
	}
}
