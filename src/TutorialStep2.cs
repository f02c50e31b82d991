/*
 * Runs a shooting tutorial. The start clock is loaded with a bullet, and Shoot fires it and hides
 * that clock. A hit on any other clock destroys that clock and shows the success UI. A bullet
 * reaching a boundary restores the start clock with a new bullet for another try. Static events
 * are subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialStep2 : MonoBehaviour
{
    public GameObject bullet;

    public GameObject shootButton;
    public Button shootButtonButton;
    public GameObject continueButton;

    public ClockController startClock;

    public Text instructionText;
    public Text tryAgainText;
    public Text goodJobText;

    public ParticleSystem starParticles;
    public AudioSource winSound;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        startClock.TakeBullet(CreateBullet());

        continueButton.SetActive(false);
        tryAgainText.gameObject.SetActive(false);
        goodJobText.gameObject.SetActive(false);
        // Replaces any inspector value with the Button on shootButton.
        shootButtonButton = shootButton.GetComponent<Button>();
        // These are static events, so OnDestroy must unsubscribe or they would call into this
        // destroyed object.
        ClockController.ClockHit += HandleClockHit;
        BulletController.OnBoundaryCollision += HandleBoundaryCollision;
    }

    private void OnDestroy()
    {
        BulletController.OnBoundaryCollision -= HandleBoundaryCollision;
        ClockController.ClockHit -= HandleClockHit;
    }

    private void HandleClockHit(ClockController clock)
    {
        // Hits reported for the start clock itself are ignored; only another clock counts as
        // success.
        if (clock != startClock)
        {
            clock.Destroy();

            shootButton.SetActive(false);
            continueButton.SetActive(true);
            goodJobText.gameObject.SetActive(true);
            instructionText.gameObject.SetActive(false);
            starParticles.gameObject.SetActive(true);
            winSound.Play();
        }
    }

    public void Shoot()
    {
        // The button's interactable state guards against firing again before the shot resolves.
        // Restart turns it back on.
        if (!shootButtonButton.IsInteractable()) return;

        tryAgainText.gameObject.SetActive(false);
        startClock.gameObject.SetActive(false);

        startClock.FireBullet();
        shootButtonButton.interactable = false;
    }
    private GameObject CreateBullet()
    {
        return GameObject.Instantiate(bullet);
    }

    /// <summary>
    /// Any boundary collision restarts, whichever bullet caused it.
    /// </summary>
    private void HandleBoundaryCollision(BulletController bulletController)
    {
        Restart();
    }

    private void Restart()
    {
        tryAgainText.gameObject.SetActive(true);
        startClock.gameObject.SetActive(true);

        startClock.TakeBullet(CreateBullet());
        shootButtonButton.interactable = true;
    }

    public void EndTutorial()
    {
        GameManager.Instance.MarkTutorialDisplayed();
        GameManager.Instance.NavigateToMainMenu();
    }
}
