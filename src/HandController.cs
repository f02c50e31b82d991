/*
 * Spins a clock hand sprite about its Z axis each frame and reports where bullets leave it. Start
 * picks a random turning direction, a random whole-degree start angle and a speed drawn from the
 * current game mode, then turns rotation on. Update turns the hand only while rotation is on,
 * which StartRotate and StopRotate switch. SetAngle snaps the hand to an angle, and AnimateAngle
 * tweens it there with iTween. The visual-state methods show or hide the Tip child and recolour
 * the hand using GameManager's dark mode and background colour.
 */
using UnityEngine;

public class HandController : MonoBehaviour 
{
	public GameObject bulletSpawnPoint;

	private Vector3 rotateDir;
	private bool canRotate;
	private float rotateStartAngle;
	private float rotationAmount;
	private float rotateSpeed;
	private SpriteRenderer handSprite;
	private SpriteRenderer tipSprite;

	void Awake()
	{
		handSprite = GetComponent<SpriteRenderer>();
		// Needs a child named Tip that has a SpriteRenderer. If there is none, Find returns null
		// and this line throws.
		tipSprite = transform.Find("Tip").GetComponent<SpriteRenderer>();
	}

	void Start () 
	{
		// Randomize directional rotation
		rotateDir = Random.value > .5 ? Vector3.back : Vector3.forward;

		// Randomize start angle
		int randomStartAngle = Random.Range(0, 360);
		transform.eulerAngles = new Vector3(0, 0, randomStartAngle);

		rotateSpeed = CalculateRotateSpeed();

		StartRotate();
	}

	void Update () 
	{
		Rotate();
	}

	public void StartRotate()
	{
		canRotate = true;
	}

	public void StopRotate()
	{
		canRotate = false;
	}
	
	public void SetAngle(int angle){
		transform.eulerAngles = new Vector3(0, 0, angle);
	}

	public void AnimateAngle(int angle, float time = .4f){
		if (gameObject != null) {
			iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, angle), "time", time));
		}
	}

	public Vector3 BulletSpawnPosition 
	{
		get {
			return bulletSpawnPoint.transform.position;
		}
	}

	public void MakeVisuallyActive(){
		Color activeColor = new Color(1, 1, 1, 1);
		tipSprite.color = activeColor;
		handSprite.color = activeColor;
		tipSprite.gameObject.SetActive(true);
	}

	public void MakeVisuallyInactive(){
		tipSprite.gameObject.SetActive(false);
		if(GameManager.Instance.IsDarkMode()){
			handSprite.color = Color.white;
		}else{
			handSprite.color = GameManager.Instance.BackgroundColor;	
		}
	}

	private void Rotate()
	{
		if (canRotate) {
			// Degrees per second times frame time keeps the speed independent of frame rate. For
			// example, 90 at a 0.02 s frame turns the hand 1.8 degrees.
			transform.Rotate (rotateDir * (Time.deltaTime * rotateSpeed));
		}
	}

	private float CalculateRotateSpeed()
	{
		float minRotateSpeed = 0f;
		float maxRotateSpeed = 0f;

		if (GameManager.Instance.SelectedGameType == GameManager.GameType.Quest){
			minRotateSpeed = QuestLevelManager.Instance.GetLevelMinRotateSpeed();
			maxRotateSpeed = QuestLevelManager.Instance.GetLevelMaxRotateSpeed();
		}
		
		if(GameManager.Instance.SelectedGameType == GameManager.GameType.Survival){
			minRotateSpeed = GameConfig.SURVIVAL_MIN_HAND_SPEED;
			maxRotateSpeed = GameConfig.SURVIVAL_MAX_HAND_SPEED;
		}
		
		// Picks a speed evenly between the bounds. With min 30, max 90 and Random.value 0.5, the
		// speed is 60. Game types other than Quest and Survival leave both bounds at 0, so the
		// hand stays still.
		return Random.value * (maxRotateSpeed - minRotateSpeed) + minRotateSpeed;
	}
}
