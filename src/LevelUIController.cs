/*
 * Forwards UI button presses, one method per button, to the BaseLevelController on the same
 * GameObject, which Start fetches. It adds no logic of its own.
 */
using UnityEngine;

public class LevelUIController : MonoBehaviour
{
	private BaseLevelController levelController;

	void Start()
	{
		levelController = GetComponent<BaseLevelController>();
	}
	
	public void Shoot()
	{
		levelController.FireBullet();
	}
	
	public void Replay()
	{
		levelController.ReplayLevel();
	}
	
	public void Continue()
	{
		levelController.NextLevel();
	}
	
	public void GoToMenu()
	{
		levelController.GoToMenu();
	}

	public void ShowSettings()
	{
		levelController.ShowSettingsMenu();
	}
	
	public void CloseSettings()
	{
		levelController.HideSettingsMenu();
	}

	public void VideoButtonPressed(){
		levelController.ShowAdAndContinue();
	}
}
