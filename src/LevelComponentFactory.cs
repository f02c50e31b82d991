/*
 * Gathers the scene references a level needs. These include bullet, clock and screw-image prefabs,
 * the gameplay and settings canvases, HUD texts and buttons for the quest and survival modes, and
 * particle systems. They also include the level boundary, the rate-me popup, and audio clips for
 * shots, wins, losses and bonuses. The class has no behaviour of its own. Every field is public
 * and serialised by Unity, so its values come from the inspector rather than from code here.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelComponentFactory : MonoBehaviour
{
	public GameObject bulletPrefab;
	public GameObject clockPrefab;
	public GameObject shootButton;
	public GameObject replayButton;
	public GameObject continueButton;
	public Text shootButtonText;
	public Text levelEndText;
	public GameObject menuButton;
	public Text metaLabel;
	public Text levelTypeLabel;
	public ParticleSystem starParticles;
	public ParticleSystem springParticles;
	public ParticleSystem dotParticles;
	public LevelBoundaries levelBoundaries;
	public GameObject settingsButton;
	public GameObject settingsCanvas;
	public GameObject gameplayCanvas;
	public GameObject videoButton;
	public GameObject plusOneStar;
	public GameObject containsSprings;
	public GameObject screwImagePrefab;
	public VerticalLayoutGroup levelCompleteUI;
	public AudioClip winSound;
	public AudioClip loseSound;
	public AudioClip bonusSound;
	public AudioClip quickShotSound;
	public AudioClip longShotSound;
	public Text questLevelNumCompleteText;
	public GameObject congratsText;
	public GameObject congratsSubText;
	public Text questLevelTimeText;
	public GameObject questLevelTimeParent;
	public GameObject questLevelRetryButton;
	public Text questLevelContinueCountdownText;
	public Image questLevelContinueCountdownDarkness;
	public Image showVideoButtonVideoIcon;
	public GameObject survivalScore;
	public GameObject bonusHUD;
	public Text survivalScoreText;
	public Text survivalHighScoreText;
	public Text survivalScoreLabel;
	public GameObject survivalHighScoreLayoutGroup;
	
	public RateMePopup rateMePopup;
}
