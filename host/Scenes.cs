// The engine player's part: each scene is built in code with only what its scripts look up, fields
// wired as the inspector would. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Each builder creates its scene's objects from nothing. Buttons are named after the handler
	/// they call or the field they fill, so the Player can tap them by name.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// This list is separate from the names Register adds, and the Player prints it when a
		/// scene name is unknown, so both must change together.
		/// </summary>
		public static readonly string[] Names = { "GameMenu", "Tutorial", "QuestMenu", "GamePlay", "SettingsMenu", "EasyAlertDemo" };

		public static void Register()
		{
			// Passes the builder itself, not its result, so the objects are made whenever Engine
			// invokes it.
			Engine.AddScene("GameMenu", GameMenu);
			Engine.AddScene("Tutorial", Tutorial);
			Engine.AddScene("QuestMenu", QuestMenu);
			Engine.AddScene("GamePlay", GamePlay);
			// The settings screen as a scene of its own: the canvas the other scenes build hidden
			// is active here and has isSettingsScreen set.
			Engine.AddScene("SettingsMenu", () => { Camera(); Wellelin(); Settings(true).GetComponent<SettingsController>().isSettingsScreen = true; });
			Engine.AddScene("EasyAlertDemo", () => { Camera(); Make("JSSceneManager").AddComponent<JSSceneManager>(); });
		}

		// ---- building blocks ----

		static GameObject Make(string name, Transform parent = null, bool active = true)
		{
			// worldPositionStays false leaves local position, rotation and scale at their defaults
			// under the parent. A child of an inactive parent stays inactive in the hierarchy
			// whatever it is set to.
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		static RectTransform Panel(string name, Transform parent, float width, float height, bool active = true)
		{
			// Adding a RectTransform replaces the plain Transform in Unity; with the default
			// centred anchors, sizeDelta is the width and height.
			var rt = Make(name, parent, active).AddComponent<RectTransform>();
			rt.sizeDelta = new Vector2(width, height);
			return rt;
		}

		static Text Label(string name, Transform parent, string text)
		{
			var label = Make(name, parent).AddComponent<Text>();
			label.text = text;
			return label;
		}

		static Button Button(string name, Transform parent, string label, UnityAction onClick, float width = 200, float height = 80, string labelName = "Text")
		{
			// Every button gets the Button, its Image as graphic, a press-scale behaviour, and
			// then the label as child 0. LabelOf relies on that, so later children such as a star
			// or an icon come after it.
			var rt = Panel(name, parent, width, height);
			var button = rt.gameObject.AddComponent<Button>();
			button.image = rt.gameObject.AddComponent<Image>();
			rt.gameObject.AddComponent<ButtonPressScaleBehavior>();
			Label(labelName, rt, label);
			// Callers whose handler lives on a component added to the button afterwards pass null
			// and add the listener once that component exists.
			if (onClick != null) button.onClick.AddListener(onClick);
			return button;
		}

		static Text LabelOf(Button button) { return button.transform.GetChild(0).GetComponent<Text>(); }

		static ParticleSystem Particles(string name, Transform parent) { return Make(name, parent, false).AddComponent<ParticleSystem>(); }

		/// <summary>
		/// Resources.Load gives null when nothing is found under the name, and the cast passes null
		/// through.
		/// </summary>
		static AudioClip Clip(string name) { return (AudioClip)Resources.Load(name); }

		static void Camera()
		{
			var go = Make("Main Camera");
			// The MainCamera tag is what Camera.main looks up, and the Player's Show reads the
			// background colour from it. Every scene builder calls this first.
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0, 0, -10);
			go.AddComponent<Camera>();
			go.AddComponent<CameraSizer>();
			go.AddComponent<ToggleDarkMode>();
		}

		static void Wellelin() { Make("WellelinHandler").AddComponent<WellelinHandler>(); }

		/// <summary>The settings canvas shared by the menus and the level.</summary>
		static GameObject Settings(bool active)
		{
			// The menus and the level build this canvas inactive and keep it in a settingsCanvas
			// field.
			var canvas = Panel("settingsCanvas", null, 640, 1136, active);
			canvas.gameObject.AddComponent<Canvas>();
			var s = canvas.gameObject.AddComponent<SettingsController>();
			Button("HandleMenuButtonClick", canvas, "Close", s.HandleMenuButtonClick);
			// Buttons whose label the controller writes get a distinct labelName and have their
			// Text stored in a field. Those with an empty label can be tapped only by name until
			// that text is filled in.
			s.muteButtonText = LabelOf(Button("HandleMuteButtonClick", canvas, "Mute", s.HandleMuteButtonClick, labelName: "muteButtonText"));
			s.removeAdsButton = Button("removeAdsButton", canvas, "Remove Ads", s.HandleRemoveAdsButtonClick);
			Button("HandleRestorePurchasesButtonClick", canvas, "Restore Purchases", s.HandleRestorePurchasesButtonClick);
			s.debugIapsButton = LabelOf(Button("DebugIAPSPressed", canvas, "", s.DebugIAPSPressed, labelName: "debugIapsButton"));
			Button("DeletePlayerPrefs", canvas, "Delete Progress", s.DeletePlayerPrefs);
			s.shootButtonRemovedText = LabelOf(Button("OnShootButtonClicked", canvas, "", s.OnShootButtonClicked, labelName: "shootButtonRemovedText"));
			Button("RateUsOnAppStore", canvas, "Rate Us", s.RateUsOnAppStore);
			s.signInButtonText = LabelOf(Button("SignInClicked", canvas, "", s.SignInClicked, labelName: "signInButtonText"));
			return canvas.gameObject;
		}

		static ClockController Clock(string name, Transform parent)
		{
			var clock = Make(name, parent);
			clock.tag = "Clock";
			clock.AddComponent<SpriteRenderer>();
			clock.AddComponent<AudioSource>().clip = Clip("hit");
			clock.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
			var notches = Make("notches", clock.transform);
			notches.AddComponent<SpriteRenderer>();
			var controller = clock.AddComponent<ClockController>();
			controller.clockNotches = notches;
			var hand = Make("Hand", clock.transform);
			hand.AddComponent<SpriteRenderer>();
			var handController = hand.AddComponent<HandController>();
			Make("Tip", hand.transform).AddComponent<SpriteRenderer>();
			handController.bulletSpawnPoint = Make("bulletSpawnPoint", hand.transform);
			// The spawn point sits 0.45 units along the hand's local up axis, so it turns with the
			// hand. The Hand is the clock's second child, after notches.
			handController.bulletSpawnPoint.transform.localPosition = new Vector3(0, 0.45f, 0);
			return controller;
		}

		static GameObject Bullet()
		{
			// Built once, tagged Bullet, with a 0.2-unit collider and speed 12; spawners receive
			// whatever Engine.MakeAsset returns.
			var bullet = Make("bullet");
			bullet.tag = "Bullet";
			bullet.AddComponent<Rigidbody2D>();
			bullet.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
			bullet.AddComponent<AudioSource>().clip = Clip("shoot");
			bullet.AddComponent<BulletController>().bulletSpeed = 12;
			return Engine.MakeAsset(bullet);
		}

		static LevelBoundaries Boundaries(RectTransform shootButton, CanvasScaler scaler)
		{
			var go = Make("LevelBoundaries");
			go.tag = "LevelBoundary";
			go.AddComponent<BoxCollider2D>();
			var boundaries = go.AddComponent<LevelBoundaries>();
			boundaries.shootButtonRect = shootButton;
			boundaries.canvasScaler = scaler;
			return boundaries;
		}

		static CanvasScaler GameCanvas(string name, out RectTransform canvas)
		{
			canvas = Panel(name, null, 640, 1136);
			canvas.gameObject.AddComponent<Canvas>();
			var scaler = canvas.gameObject.AddComponent<CanvasScaler>();
			// Reference resolution equals the canvas size, 640×1136, the frame the Player's Swipe
			// uses for its pointer positions.
			scaler.referenceResolution = new Vector2(640, 1136);
			return scaler;
		}

		// ---- scenes ----

		static void GameMenu()
		{
			Camera();
			Wellelin();
			var startUp = Make("StartUp").AddComponent<StartUp>();
			// Both alerts are inactive children of StartUp, so they stay hidden until activated;
			// each has its Canvas and texts wired into its fields.
			var alert = Panel("NiceAlert", startUp.transform, 640, 1136, false);
			startUp.niceAlertCanvas = alert.gameObject.AddComponent<NiceAlert>();
			startUp.niceAlertCanvas.myCanvas = alert.gameObject.AddComponent<Canvas>();
			startUp.niceAlertCanvas.textTitle = Label("textTitle", alert, "");
			startUp.niceAlertCanvas.subText = Label("subText", alert, "");
			Button("Hide", alert, "OK", startUp.niceAlertCanvas.Hide);
			var two = Panel("NiceAlertTwoOptions", startUp.transform, 640, 1136, false);
			var twoOptions = startUp.niceAlertTwoOptionsCanvas = two.gameObject.AddComponent<NiceAlertTwoOptions>();
			twoOptions.myCanvas = two.gameObject.AddComponent<Canvas>();
			twoOptions.textTitle = Label("textTitle", two, "");
			twoOptions.subText = Label("subText", two, "");
			twoOptions.buttonOneText = LabelOf(Button("ButtonOnePressed", two, "", twoOptions.ButtonOnePressed, labelName: "buttonOneText"));
			twoOptions.buttonTwoText = LabelOf(Button("ButtonTwoPressed", two, "", twoOptions.ButtonTwoPressed, labelName: "buttonTwoText"));

			var menu = Make("GameMenuController").AddComponent<GameMenuController>();
			var main = Panel("mainCanvas", null, 640, 1136);
			main.gameObject.AddComponent<Canvas>();
			menu.mainCanvas = main.gameObject;
			var quest = Button("QuestButtonClickHandler", main, "Quest", menu.QuestButtonClickHandler);
			// The colour matcher sits on the Quest button's label, child 0.
			LabelOf(quest).gameObject.AddComponent<BGColorMatcher>();
			var survival = Button("survivalButton", main, "Survival", menu.SurvivalButtonClickHandler);
			// Survival starts hidden while the locked version shows; GameMenuController holds both
			// GameObjects.
			survival.gameObject.SetActive(false);
			menu.survivalButton = survival.gameObject;
			var locked = Button("lockedSurvivalButton", main, "Survival (locked)", menu.LockedSurvivalButtonClickHandler);
			menu.lockedSurvivalButton = locked.gameObject;
			menu.leaderboardButton = Button("leaderboardButton", main, "Leaderboard", menu.LeaderboardButtonClickHandler);
			var achievements = Button("AchievementsClicked", main, "Achievements", menu.AchievementsClicked);
			var signIn = Button("Authenticate", main, "Sign In", menu.Authenticate);
			var removeAds = Button("removeAdsButton", main, "Remove Ads", menu.RemoveAdsButtonClickHandler);
			menu.removeAdsButton = removeAds.gameObject;
			var settings = Button("SettingsButtonClickHandler", main, "Settings", menu.SettingsButtonClickHandler);
			// Lists the eight main-menu buttons in creation order, including the hidden survival
			// button.
			menu.allButtons = new[] { quest, survival, locked, menu.leaderboardButton, achievements, signIn, removeAds, settings };
			menu.settingsCanvas = Settings(false);
		}

		static void QuestMenu()
		{
			Camera();
			Wellelin();
			var controller = Make("QuestMenuController").AddComponent<QuestMenuController>();
			var canvas = Panel("questMenuCanvas", null, 640, 1136);
			var canvasComponent = canvas.gameObject.AddComponent<Canvas>();
			controller.questMenuCanvas = canvas.gameObject;
			controller.settingsCanvas = Settings(false);

			// The page template is built with no parent, passed to Engine.MakeAsset, and given to
			// the grid as questLevelPageContainerPrefab.
			var page = Panel("QuestLevelPageContainer", null, 640, 1136);
			var container = page.gameObject.AddComponent<QuestLevelPageContainer>();
			page.gameObject.AddComponent<SetPreferredWidthToCanvasSize>().layoutElement = page.gameObject.AddComponent<LayoutElement>();
			container.pageIndexText = Label("pageIndexText", page, "");
			var levels = Panel("levels", page, 640, 900);
			levels.gameObject.AddComponent<VerticalLayoutGroup>();
			levels.gameObject.AddComponent<DisableLayoutGroupAfterInitialization>();
			container.levels = levels.gameObject;
			var lockedPanel = Panel("lockedPanel", page, 640, 1136);
			lockedPanel.gameObject.AddComponent<CanvasGroup>();
			container.lockedPanel = lockedPanel.gameObject;
			container.theLock = Make("theLock", lockedPanel).AddComponent<Image>();
			// Chained assignment: the lock image starts with the locked sprite, which is also
			// stored as theLockedLockSprite.
			container.theLockedLockSprite = container.theLock.sprite = new Sprite { name = "locked" };
			container.theUnlockedLockSprite = new Sprite { name = "unlocked" };
			container.numStarsRequiredText = Label("numStarsRequiredText", lockedPanel, "");
			Button("PurchaseUnlock", lockedPanel, "Unlock", container.PurchaseUnlock);
			Engine.MakeAsset(page);

			// The level button template has no parent, is 120×120, has a label named levelNumber,
			// and has no listener until QuestLevelSelectButton exists.
			var levelButton = Button("QuestLevelSelectButton", null, "", null, 120, 120, "levelNumber");
			var select = levelButton.gameObject.AddComponent<QuestLevelSelectButton>();
			select.b = levelButton;
			select.myImage = levelButton.image;
			select.levelNumber = LabelOf(levelButton);
			// The star is the second child, so LabelOf still returns levelNumber.
			select.star = Label("star", levelButton.transform, "*").gameObject;
			// Show prints a button's sprite name, so these names tell which image a level button
			// carries once one is assigned.
			select.QuestLevelSelectButtonStrokeImage = new Sprite { name = "stroke" };
			select.QuestLevelSelectButtonNormalImage = new Sprite { name = "normal" };
			levelButton.onClick.AddListener(select.SelectLevel);
			Engine.MakeAsset(levelButton);

			var scroller = Panel("scroller", canvas, 640, 1136);
			var scrollRect = scroller.gameObject.AddComponent<ScrollRect>();
			scroller.gameObject.AddComponent<ScrollController>()._scrollRect = scrollRect;
			var pagination = scroller.gameObject.AddComponent<ScrollPagination>();
			// Integer division counts whole packs only. If LEVEL_DATA held 45 levels at 10 per
			// pack, packs is 4 and the content is 2560 wide, giving Swipe a range of 2560 − 640 =
			// 1920.
			int packs = QuestLevelLayout.LEVEL_DATA.Count / QuestLevelManager.LevelsPerPack;
			var content = scrollRect.content = Panel("QuestLevelSelectGrid", scroller, packs * 640, 1136);
			var grid = content.gameObject.AddComponent<QuestLevelSelectGrid>();
			grid.canvasGroup = content.gameObject.AddComponent<CanvasGroup>();
			grid.levelSelectButton = levelButton;
			grid.questLevelPageContainerPrefab = page.gameObject;
			grid.canvasRectTransform = canvas;
			grid.scrollPaginator = pagination;
			grid.numStarsText = Label("numStarsText", canvas, "");
			grid.unlockParticleSystem = Particles("unlockParticleSystem", canvas);
			Button("GoToMainMenu", canvas, "Menu", grid.GoToMainMenu);
			Button("ShowSettings", canvas, "Settings", controller.ShowSettings);

			var sliderPanel = Panel("QuestDifficultySlider", canvas, 400, 40);
			var slider = sliderPanel.gameObject.AddComponent<Slider>();
			// minValue keeps its default of 0, so difficulty runs 0 to 2. The listener below is
			// the link from slider changes to QuestDifficultySlider.
			slider.maxValue = 2;
			var difficulty = sliderPanel.gameObject.AddComponent<QuestDifficultySlider>();
			difficulty.slider = slider;
			difficulty.text = Label("text", sliderPanel, "");
			slider.onValueChanged.AddListener(difficulty.OnValueChanged);

			var eventSystem = Make("EventSystem").AddComponent<EventSystem>();
			// Only this scene builds an EventSystem.
			var threshold = eventSystem.gameObject.AddComponent<DynamicDragThreshold>();
			threshold.eventSystem = eventSystem;
			threshold.canvas = canvasComponent;
			threshold.dragThresholdScale = 10;
		}

		static void GamePlay()
		{
			Camera();
			Wellelin();
			RectTransform c;
			var scaler = GameCanvas("gameplayCanvas", out c);
			// The Level object carries the factory, an AudioSource and the UI controller. Every
			// factory field is set before GamePlayController, made last, receives this object.
			var level = Make("Level");
			var f = level.AddComponent<LevelComponentFactory>();
			level.AddComponent<AudioSource>();
			var ui = level.AddComponent<LevelUIController>();
			f.gameplayCanvas = c.gameObject;

			// A full-canvas button with no label. Its listener is added once NoShootButtonShooter
			// exists, since its OnClick cannot be named earlier.
			var shooter = Button("NoShootButtonShooter", c, "", null, 640, 1136);
			var noShoot = shooter.gameObject.AddComponent<NoShootButtonShooter>();
			noShoot.levelUIController = ui;
			shooter.onClick.AddListener(noShoot.OnClick);
			// The label is named shootButtonText, and the button's RectTransform also goes to
			// LevelBoundaries below.
			var shoot = Button("shootButton", c, "SHOOT", ui.Shoot, 640, 208, "shootButtonText");
			f.shootButton = shoot.gameObject;
			f.shootButtonText = LabelOf(shoot);
			f.replayButton = Button("replayButton", c, "Replay", ui.Replay).gameObject;
			f.continueButton = Button("continueButton", c, "Next", ui.Continue).gameObject;
			f.menuButton = Button("menuButton", c, "Menu", ui.GoToMenu).gameObject;
			f.settingsButton = Button("settingsButton", c, "Settings", ui.ShowSettings).gameObject;
			var video = Button("videoButton", c, "Continue", ui.VideoButtonPressed);
			f.videoButton = video.gameObject;
			// The video button is wired and then hidden; its icon becomes the second child, after
			// the label.
			video.gameObject.SetActive(false);
			f.showVideoButtonVideoIcon = Make("showVideoButtonVideoIcon", video.transform).AddComponent<Image>();
			// Retry calls the same Replay handler as replayButton.
			f.questLevelRetryButton = Button("questLevelRetryButton", c, "Retry", ui.Replay).gameObject;
			f.levelEndText = Label("levelEndText", c, "");
			f.metaLabel = Label("metaLabel", c, "");
			f.levelTypeLabel = Label("levelTypeLabel", c, "");
			f.questLevelNumCompleteText = Label("questLevelNumCompleteText", c, "");
			f.congratsText = Label("congratsText", c, "Congratulations!").gameObject;
			f.congratsSubText = Label("congratsSubText", c, "You beat every level!").gameObject;
			var timeParent = Panel("questLevelTimeParent", c, 200, 60);
			f.questLevelTimeParent = timeParent.gameObject;
			f.questLevelTimeText = Label("questLevelTimeText", timeParent, "");
			f.questLevelContinueCountdownDarkness = Make("questLevelContinueCountdownDarkness", c).AddComponent<Image>();
			f.questLevelContinueCountdownText = Label("questLevelContinueCountdownText", c, "");
			f.plusOneStar = Label("plusOneStar", c, "+1 Star").gameObject;
			f.containsSprings = Panel("containsSprings", c, 640, 1136).gameObject;
			// This field takes the VerticalLayoutGroup component, not the GameObject.
			f.levelCompleteUI = Panel("levelCompleteUI", c, 640, 400).gameObject.AddComponent<VerticalLayoutGroup>();
			var survivalScore = Panel("survivalScore", c, 300, 100);
			f.survivalScore = survivalScore.gameObject;
			f.survivalScoreLabel = Label("survivalScoreLabel", survivalScore, "Score");
			f.survivalScoreText = Label("survivalScoreText", survivalScore, "");
			var highScore = Panel("survivalHighScoreLayoutGroup", c, 300, 60);
			f.survivalHighScoreLayoutGroup = highScore.gameObject;
			Label("bestLabel", highScore, "Best");
			f.survivalHighScoreText = Label("survivalHighScoreText", highScore, "");
			f.starParticles = Particles("starParticles", c);
			f.springParticles = Particles("springParticles", c);
			f.dotParticles = Particles("dotParticles", c);
			var rate = Panel("rateMePopup", c, 500, 300);
			f.rateMePopup = rate.gameObject.AddComponent<RateMePopup>();
			Label("rateMeText", rate, "Enjoying the game? Rate it!");
			Button("YesClicked", rate, "Yes", f.rateMePopup.YesClicked);
			Button("NoClicked", rate, "No", f.rateMePopup.NoClicked);
			f.winSound = Clip("win");
			f.loseSound = Clip("lose");
			f.bonusSound = Clip("bonus");
			f.quickShotSound = Clip("quickshot");
			f.longShotSound = Clip("longshot");
			f.settingsCanvas = Settings(false);
			f.levelBoundaries = Boundaries(shoot.transform as RectTransform, scaler);

			// The clock, screw and HUD are built like scene objects; the GameObjects returned by
			// MakeAsset become the factory's prefabs.
			f.clockPrefab = Engine.MakeAsset(Clock("clock", null).gameObject);
			f.bulletPrefab = Bullet();
			var screw = Panel("screw", null, 20, 20);
			// SpringMovement is handed its own RectTransform and GameObject.
			var spring = screw.gameObject.AddComponent<SpringMovement>();
			screw.gameObject.AddComponent<Image>();
			spring.myRectTransform = screw;
			spring.myGameObject = screw.gameObject;
			f.screwImagePrefab = Engine.MakeAsset(screw.gameObject);
			// Made with a plain Transform, unlike the RectTransform panels.
			var hud = Make("bonusHUD").AddComponent<BonusHud>();
			hud.bonusTypeText = Label("bonusTypeText", hud.transform, "");
			hud.pointsText = Label("pointsText", hud.transform, "");
			f.bonusHUD = Engine.MakeAsset(hud.gameObject);

			Make("GamePlayController").AddComponent<GamePlayController>().level = level;
		}

		static void Tutorial()
		{
			Camera();
			Wellelin();
			RectTransform canvas;
			var scaler = GameCanvas("tutorialCanvas", out canvas);
			// One bullet template serves both tutorial steps.
			var bullet = Bullet();

			var step1Object = Make("TutorialStep1");
			var clock = Clock("clock", step1Object.transform);
			var step1 = step1Object.AddComponent<TutorialStep1>();
			step1.clock = clock;
			step1.bullet = bullet;
			var shoot = Button("shootButton", step1Object.transform, "SHOOT", step1.Shoot, 640, 208);
			step1.shootButton = shoot.gameObject;
			step1.continueButton = Button("continueButton", step1Object.transform, "Continue", step1.GoToStep2).gameObject;
			step1.shootNumTimesText = Label("shootNumTimesText", step1Object.transform, "");

			// Step 2 starts inactive with all its children. Both steps have buttons named
			// shootButton and continueButton, and the Player's tap reaches the first one
			// Engine.Live yields.
			var step2Object = Make("TutorialStep2", null, false);
			var step2 = step2Object.AddComponent<TutorialStep2>();
			step1.step2 = step2Object;
			step2.bullet = bullet;
			step2.startClock = Clock("startClock", step2Object.transform);
			// The start clock sits 2.5 units below the centre and the target 2.5 above. The target
			// is kept in no field; like every clock, it carries the Clock tag.
			step2.startClock.transform.position = new Vector3(0, -2.5f, 0);
			Clock("targetClock", step2Object.transform).transform.position = new Vector3(0, 2.5f, 0);
			step2.shootButton = Button("shootButton", step2Object.transform, "SHOOT", step2.Shoot, 640, 208).gameObject;
			step2.continueButton = Button("continueButton", step2Object.transform, "Done", step2.EndTutorial).gameObject;
			step2.instructionText = Label("instructionText", step2Object.transform, "Hit the other clock");
			step2.tryAgainText = Label("tryAgainText", step2Object.transform, "Try again!");
			step2.goodJobText = Label("goodJobText", step2Object.transform, "Good job!");
			step2.starParticles = Particles("starParticles", step2Object.transform);
			// The win sound has its own child AudioSource, whereas in GamePlay the factory takes
			// the bare clip.
			var win = Make("winSound", step2Object.transform).AddComponent<AudioSource>();
			win.clip = Clip("win");
			step2.winSound = win;

			// Only step 1's shoot button is given to LevelBoundaries, and the result is not kept.
			Boundaries(shoot.transform as RectTransform, scaler);
		}
	}
}
