// The host's part: builds what the game's Unity scene would hold and wires the inspector fields, as
// loading that scene does. Panels and buttons carry a Text so that the screen shows them.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public static void Load()
	{
		Host.Load(Build);
	}

	/// <summary>
	/// y and z become the world position after parenting. x is always 0.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.position = new Vector3(0, y, z);
		return g;
	}

	static Text Label(string name, GameObject parent, string text = "")
	{
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static void Box(GameObject g, float x, float y, float z)
	{
		g.AddComponent<BoxCollider>().size = new Vector3(x, y, z);
	}

	static void Build()
	{
		Make("DataManager").AddComponent<DataManager>();

		GameConsole console = Make("Console").AddComponent<GameConsole>();
		console.keycode = KeyCode.BackQuote;
		// Five fingers held together toggle the console.
		console.touchRequiered = 5;
		console.panelConsole = Make("ConsolePanel", console.gameObject);
		console.text = Label("ConsoleText", console.panelConsole);
		// Required: GameConsole calls GetComponent<ContentSizeFitter>() on this text after every
		// log, clear and toggle.
		console.text.gameObject.AddComponent<ContentSizeFitter>();
		console.textAutoScroll = Label("AutoScrollButton", console.panelConsole);
		console.textAutoPause = Label("AutoPauseButton", console.panelConsole);
		console.scrollbar = Make("ConsoleScrollbar", console.panelConsole).AddComponent<Scrollbar>();
		Make("CrashButton").AddComponent<ThrowMeAnException>();

		GameObject ui = Make("UI");
		UserInterface userInterface = ui.AddComponent<UserInterface>();
		ui.AddComponent<GameController>();
		GameObject title = Make("Titlescreen", ui), garage = Make("Garage", ui), game = Make("Game", ui);
		userInterface.screens = new GameObject[] { title, garage, game };
		Label("TitlescreenTitle", title);
		Label("GarageTitle", garage);
		userInterface.levelSelect = Label("LevelSelectPanel", title).gameObject;
		userInterface.storePanel = Label("StorePanel", ui).gameObject;
		// The store starts hidden. clickContinueFor1 opens it when coins run short.
		userInterface.storePanel.SetActive(false);

		GameHud hud = game.AddComponent<GameHud>();
		hud.hudPanel = Make("HudPanel", game);
		hud.timeLabel = Label("TimeLabel", hud.hudPanel);
		// Three stars match the highest value of finalStars. Star i shows while i < finalStars.
		hud.starsObjects = new GameObject[3];
		for (int i = 0; i < 3; i++)
			hud.starsObjects[i] = Label("Star" + (i + 1), hud.hudPanel, "*").gameObject;
		// Turned on by startGame.
		hud.alertColiders = Make("AlertColliders", game);
		hud.tutorialPanel = Label("TutorialPanel", game).gameObject;
		hud.failPanel = Make("FailPanel", game);
		FailPanel fail = hud.failPanel.AddComponent<FailPanel>();
		fail.titleLabel = Label("FailTitle", hud.failPanel);
		fail.timeTargetLabel = Label("FailTargetTime", hud.failPanel);
		fail.continueButton = Label("ContinueButton", hud.failPanel).gameObject;
		fail.continueButton2 = Label("ContinueButton2", hud.failPanel).gameObject;
		hud.completePanel = Make("CompletePanel", game);
		CompletePanel complete = hud.completePanel.AddComponent<CompletePanel>();
		complete.levelLabel = Label("MissionLabel", hud.completePanel);
		complete.timeTargetLabel = Label("TargetTimeLabel", hud.completePanel);
		complete.timeMissionLabel = Label("MissionTimeLabel", hud.completePanel);
		complete.rewardReceived = Label("RewardLabel", hud.completePanel);
		complete.continueButton = Label("CompleteContinueButton", hud.completePanel).gameObject;
		// All screens start inactive. GameHud.OnEnable runs only when the game screen is
		// activated.
		foreach (GameObject screen in userInterface.screens)
			screen.SetActive(false);

		// The craft flies along +z at height 50, through spots at 100, 200 and 300; the target lies
		// below and past the last spot, and the obstacle stands past the target.
		GameObject world = Make("World");
		// GameHud activates this in OnEnable and deactivates it in OnDisable.
		hud.gameContainer = world;
		LevelContainer container = world.AddComponent<LevelContainer>();
		GameObject craft = Make("Aircraft", world, 50);
		PlayerCar car = craft.AddComponent<PlayerCar>();
		craft.AddComponent<Rigidbody>();
		craft.AddComponent<AudioSource>();
		Box(craft, 2, 2, 2);
		// The spawn point sits at world height 49, one unit below the craft. DropDaBomb casts its
		// ray down from here.
		car.missileSpawn = Make("MissileSpawn", craft, 49).transform;
		car.engineParticles = Make("EngineParticles", craft, 50);
		// Target centre z 340 with a 60-deep box, so it spans z 310 to 370. The obstacle at z 420
		// is past it.
		GameObject map = Make("Map", world), target = Make("Target", map, 0, 340), obstacle = Make("Obstacle", map, 50, 420);
		Box(target, 40, 10, 60);
		// Layer 8 matches layerMask 1 << 8 and the layer test in DropDaBomb. On any other layer
		// the target gets no bomb.
		target.layer = 8;
		Box(obstacle, 40, 100, 10);
		// startGame looks up this tag for the collider parent handed to every bomb.
		obstacle.tag = "ColliderContainer";
		// One LevelClass per flat index 0..17, all sharing the same map.
		container.levels = new LevelClass[DataManager.globalTotalLevels];
		for (int i = 0; i < container.levels.Length; i++)
		{
			LevelClass level = container.levels[i] = Make("Level" + (i + 1), world).AddComponent<LevelClass>();
			// Three-star limit 30 s, two-star limit 45 s, and the run fails at 60 s.
			level.timeLevel = new int[] { 30, 45, 60 };
			level.mapObject = map;
			level.spots = new Transform[3];
			for (int s = 0; s < 3; s++)
				level.spots[s] = Make("Spot" + (s + 1), level.gameObject, 50, 100 * (s + 1)).transform;
		}
		world.SetActive(false);

		hud.mainCamera = Make("MainCamera").AddComponent<Camera>();
		GameObject slow = Make("SlowCamera");
		// DelayExplosion finds the slow camera by this tag. The shockwave starts disabled, and
		// DelayExplosion enables it.
		slow.tag = "SlowCamera";
		hud.cameraSlow = slow.AddComponent<Camera>();
		slow.AddComponent<CameraFilterPack_Distortion_ShockWave>().enabled = false;
		hud.AircraftCamera = Make("AircraftCamera");
		hud.AircraftCamera.AddComponent<AutoCam>().target = craft.transform;
		hud.bomb = Make("Bomb");
		hud.bomb.AddComponent<MissileBomb>();
		hud.bomb.SetActive(false);
		hud.bombSpeed = 50;
		// 1 << 8 = 256 selects layer 8 alone.
		hud.layerMask = new LayerMask { value = 1 << 8 };
	}
}
