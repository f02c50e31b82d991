/*
 * Holds session state shared across scenes in a lazily created plain singleton. That state is the
 * selected game type, background color, dark mode, the shoot-button preference and quest-menu load
 * parameters. Scene changes go through its Navigate methods, which call Application.LoadLevel. The
 * constructor touches Camera.main, so the first Instance access needs a scene with a main camera.
 * The tutorial and survival unlock flags are read from PlayerPrefs.
 */
using UnityEngine;

public class GameManager {
	private static GameManager _instance;

	public bool DoneStartup;

	private bool isDarkMode;
	/// <summary>
	/// Backed by PlayerPrefs: each set writes it and the constructor reads it back.
	/// </summary>
	private bool _shootButtonRemoved;

	public bool QuestMenuLoadIsNotSwipe;
	public int QuestMenuLoadGoToThis;

	public GameType SelectedGameType {
		get; private set;
	}

	public bool ShootButtonRemoved {
		get{
			return _shootButtonRemoved;
		}
		set{
			_shootButtonRemoved = value;
			if(_shootButtonRemoved) {
				PlayerPrefs.SetInt("ShootButtonRemoved", 1);
			} else  {
				PlayerPrefs.SetInt("ShootButtonRemoved", 0);
			}
		}
	}

	public Color BackgroundColor {
		get; private set;
	}

	public enum GameType {
		Quest,
		Survival
	}
	
	private GameManager() {
		DoneStartup = false;
		Application.targetFrameRate = 60;
		SelectRandomBgColor();
		// Camera.main must exist when the singleton is first created.
		Camera.main.backgroundColor = BackgroundColor;
		_shootButtonRemoved = PlayerPrefs.GetInt("ShootButtonRemoved", 0) == 1;
	}

	/// <summary>
	/// Returns a singleton instance of the GameManager
	/// </summary>
	/// <value>The singleton instance.</value>
	public static GameManager Instance {
		get {
			if(_instance == null){
				_instance = new GameManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Selects a random background color, making sure it's not the same as the last one
	/// </summary>
	public void SelectRandomBgColor() {
		// Dark mode keeps the black background; ToggleDarkMode picks a color on leaving it.
		if(isDarkMode){
			return;
		}
		Color newColor;
		do {
			newColor = GameConfig.BG_COLORS[Random.Range(0, GameConfig.BG_COLORS.Length)];
		} while ( newColor.Equals(BackgroundColor) );
		BackgroundColor = newColor;
	}

	public void NavigateToQuestNoSwipe(int fromThisLevel){
		Debug.Log("[GameManager] Navigate to quest no swipe");
		// The other quest entry points reset this to -1 and the swipe flag to false.
		QuestMenuLoadGoToThis = fromThisLevel;
		QuestMenuLoadIsNotSwipe = true;
		SelectedGameType = GameType.Quest;
		Application.LoadLevel("QuestMenu");
	}

	public void NavigateToQuest() {
		Debug.Log("[GameManager] Navigate to quest");
		QuestMenuLoadGoToThis = -1;
		QuestMenuLoadIsNotSwipe = false;
		SelectedGameType = GameType.Quest;
		Application.LoadLevel("QuestMenu");
	}
	
	/// <summary>
	/// Sets the same state as NavigateToQuest without loading a scene, for callers that activate a
	/// preloaded QuestMenu themselves.
	/// </summary>
	public void SelectQuest() {
		QuestMenuLoadGoToThis = -1;
		QuestMenuLoadIsNotSwipe = false;
		SelectedGameType = GameType.Quest;
	}

	public void NavigateToSurvival() {
		SelectedGameType = GameType.Survival;
		NavigateToGamePlay();
	}

	public void NavigateToGamePlay() {
		Debug.Log("[GameManager] NavigateToGamePlay");
		Application.LoadLevel("GamePlay");
	}

	public void NavigateToSettings() {
		Debug.Log("[GameManager] Settings Go");
		Application.LoadLevel("SettingsMenu");
	}

	public void NavigateToMainMenu() {
		Debug.Log("[GameManager] Navigate to main menu");
		Application.LoadLevel("GameMenu");
	}

	public void NavigateToTutorial() {
		Debug.Log("[GameManager] Navigate to tutorial");
		Application.LoadLevel("Tutorial");
	}

	public bool HasDisplayedTutorial() {
		return PlayerPrefs.GetInt("HasDisplayedTutorial", 0) == 1;
	}

	public bool HasUnlockedSurvival() {
		return PlayerPrefs.GetInt("HasUnlockedSurvival", 0) == 1;
	}

	public void MarkTutorialDisplayed() {
		PlayerPrefs.SetInt("HasDisplayedTutorial", 1);
	}

	public void ToggleDarkMode() {
		isDarkMode = !isDarkMode;
		if(isDarkMode){
			BackgroundColor = Color.black; // Black is always black
		} else {
			SelectRandomBgColor();
		}
		Camera.main.backgroundColor = BackgroundColor;
	}

	public bool IsDarkMode(){
		return isDarkMode;
	}

}
