using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Trigger box spanning the screen width from the top of the shoot button to the top of the screen.
/// A bullet leaving it plays the lose sound.
/// </summary>
public class LevelBoundaries : MonoBehaviour
{
	public RectTransform shootButtonRect;
	public CanvasScaler canvasScaler;
	public bool canPlayBulletCollisionSound;

	private Camera mainCam;
	private AudioSource audioSource;
	private AudioClip collideSound;
	
	void Awake()
	{
		mainCam = Camera.main;
	}

	void OnDestroy(){
		SettingsController.SettingsShootButtonRemovedClicked -= AutoSizeBoundaryCollider;
	}
	
	void Start()
	{
		// The box is resized when settings remove the shoot button. The handler is removed in
		// OnDestroy so the event never calls into a destroyed boundary.
		SettingsController.SettingsShootButtonRemovedClicked += AutoSizeBoundaryCollider;
		SetupBulletCollisionSound();
		AutoSizeBoundaryCollider();
	}

	private void SetupBulletCollisionSound(){
		collideSound = Resources.Load("lose") as AudioClip;
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = collideSound;
	}
	
	private void AutoSizeBoundaryCollider()
	{
		BoxCollider2D coll = GetComponent<BoxCollider2D>();
		
		//Calculate the actual Y point of the top of the shoot button, ignore the scaling completely!
		float calculatedRectYAdjust = Screen.height / canvasScaler.referenceResolution.y;
		float canvasShootButtonY = Screen.height - (shootButtonRect.rect.height * calculatedRectYAdjust);
		
		//Boundary X range is the full width of the screen
		int maxX = Screen.width;
		// World size is the difference between screen (0,0) and (width, button top).
		Vector2 auto2D = mainCam.ScreenToWorldPoint(new Vector2(maxX, canvasShootButtonY)) - mainCam.ScreenToWorldPoint(new Vector2(0, 0));
		coll.size = auto2D;
		// the Y bounds of the world are infinite, so we want to position the collider towards the center of the screen
		// before it makes contact with our objects, not 50% of the way into their transition
		coll.transform.position = mainCam.ScreenToWorldPoint(new Vector2(maxX * 0.5f, Screen.height)) - 
			new Vector3(0, coll.bounds.size.y * 0.5f, 0);

	}
	
	/// <summary>
	/// Fires on exit, not on entry, so a bullet counts only once it leaves the play area.
	/// </summary>
	void OnTriggerExit2D(Collider2D coll)
	{
		if(coll.CompareTag("Bullet") && canPlayBulletCollisionSound){
			PlayBulletCollisionSound();
		}
	}

	public void PlayBulletCollisionSound(){
		audioSource.Play();
	}
}
