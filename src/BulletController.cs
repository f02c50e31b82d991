/*
 * Moves a fired bullet by giving its Rigidbody2D the direction times bulletSpeed. Entering a clock
 * other than its owner passes the hit to that clock, and leaving the level boundary raises
 * OnBoundaryCollision and then destroys the bullet.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {
	public int bulletSpeed;
	public delegate void BulletEventHandler(BulletController bulletController);
	public static event BulletEventHandler OnBoundaryCollision;

	[HideInInspector]
	public ClockController currentOwner;
	private Rigidbody2D rigidbody;
	private AudioSource audioSource;

	void Awake() {
		rigidbody = GetComponent<Rigidbody2D>();
		audioSource = this.GetComponent<AudioSource>();
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Fire(Vector3 position, Vector3 velocity) {
		Show();
		transform.position = position;
		rigidbody.velocity = velocity * bulletSpeed;
		audioSource.Play();
	}

	void OnTriggerEnter2D (Collider2D coll) {
		if(coll.CompareTag("Clock")) {
			ClockController clock = coll.gameObject.GetComponent<ClockController>();
			// Contact with the owning clock is ignored, so only a different clock can take the
			// hit.
			if(clock == currentOwner) {
				return;
			}
			clock.TakeBulletHit(gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		if(coll.CompareTag("LevelBoundary")) {
			if(OnBoundaryCollision != null) {
				OnBoundaryCollision(this);
			}
			Destroy(gameObject);
		}
	}
}
