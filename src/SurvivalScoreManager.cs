/*
 * Tracks the running survival score against the best stored when the manager was built; SaveScore
 * writes a higher score and reports every score to GameCenterManger.
 */
using UnityEngine;

public class SurvivalScoreManager
{
	public int Score;
	private int oldHighScore;

	public SurvivalScoreManager() {
		// Cached so IsHighScore stays true after SaveScore overwrites the stored value.
		oldHighScore = HighScore;
	}

	public int HighScore {
		get { return PlayerPrefs.GetInt("SurvivalHighScore", 0); }
		private set {
			PlayerPrefs.SetInt("SurvivalHighScore", value);
		}
	}

	public bool IsHighScore() {
		return Score > oldHighScore;
	}

	public void SaveScore() {
		if(IsHighScore()) {
			HighScore = Score;
			PlayerPrefs.Save();
		}

		GameCenterManger.Instance.RecordSurvivalScore(Score);
	}
}
