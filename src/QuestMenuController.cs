using UnityEngine.UI;
using UnityEngine;

public class QuestMenuController : MonoBehaviour
{
	public GameObject settingsCanvas;
	public GameObject questMenuCanvas;
	private bool backActionPopped;

	public void Start()
	{
		// Removed in OnDestroy so the static event stops calling into a destroyed menu.
		SettingsController.SettingsCloseClicked += HideSettings;
		// Pops itself before navigating, so the handler no longer holds this action once the main
		// menu loads, and OnDestroy does not pop it a second time.
		WellelinHandler.Instance.SetBackAction( delegate {
			WellelinHandler.Instance.PopBackAction();
			backActionPopped = true;

			GameManager.Instance.NavigateToMainMenu();
		} );
	}

	public void OnDestroy()
	{
		if (!backActionPopped) {
			WellelinHandler.Instance.PopBackAction();
		}
		SettingsController.SettingsCloseClicked -= HideSettings;
		return;
	}

	public void ShowSettings()
	{
		settingsCanvas.SetActive( true );
		questMenuCanvas.SetActive( false );
	}

	public void HideSettings()
	{
		settingsCanvas.SetActive( false );
		questMenuCanvas.SetActive( true );
	}
}
