/*
 * Sets up the gameplay scene. Awake applies the background color and subscribes to
 * BaseLevelController clock events, whose handlers here are empty. It then attaches a quest or
 * survival level controller by selected game type, links it back, positions and initializes it.
 * ReplayLevel and NextLevel reload or navigate, and OnDestroy unsubscribes and pops a back action.
 */
using UnityEngine;

public class GamePlayController : MonoBehaviour {
	public GameObject level;

	private void Awake(){
		Camera.main.backgroundColor = GameManager.Instance.BackgroundColor;
		BaseLevelController.onClockHit += TrackClockHit;
		BaseLevelController.onClockFire += TrackClockFire;
		SetupLevel();
	}

	public void ReplayLevel() {
		// The reload takes effect later, so a color chosen after this call is what the reloaded
		// scene's Awake applies.
		Application.LoadLevel(Application.loadedLevel);
		if(GameManager.Instance.SelectedGameType == GameManager.GameType.Survival) {
			GameManager.Instance.SelectRandomBgColor();
		}
	}

	public void NextLevel() {
		QuestLevelManager.Instance.AdvanceLevel();
		int packNumber = QuestLevelManager.Instance.GetPackForLevel(QuestLevelManager.Instance.CurrentLevelIndex);
		
		// The pack animation check wins over availability; an unavailable level falls back to the
		// main menu.
		if(QuestLevelPageContainer.NeedsToSeeLevelPackAnimation(packNumber)) {
			QuestLevelManager.Instance.SetScrollToLevelOnLevelSelectLoad(QuestLevelManager.Instance.CurrentLevelIndex);
			GameManager.Instance.NavigateToQuest();
		} 
		else if(QuestLevelManager.Instance.LevelIsAvailable()) {
			Application.LoadLevel(Application.loadedLevel);
			GameManager.Instance.SelectRandomBgColor();
		} else {
			GameManager.Instance.NavigateToMainMenu();
		}
	}

	private void SetupLevel() {
		if(GameManager.Instance.SelectedGameType == GameManager.GameType.Quest){
			level.AddComponent<QuestLevelController>();
		} else {
			level.AddComponent<SurvivalLevelController>();
		}

		// Found by base type, so this retrieves whichever controller was just added.
		BaseLevelController controller = level.GetComponent<BaseLevelController>();
		controller.GamePlayController = this;

		Vector3 levelPosition = level.transform.position;
		levelPosition.y = 0.75f;
		level.transform.position = levelPosition;

		controller.Initialize();
	}
	
	private void TrackClockHit(ClockController clock){

	}

	private void TrackClockFire(ClockController clock) {

	}

	private void OnDestroy() {
		WellelinHandler.Instance.PopBackAction();
		BaseLevelController.onClockHit -= TrackClockHit;
		BaseLevelController.onClockFire -= TrackClockFire;
	}
}
