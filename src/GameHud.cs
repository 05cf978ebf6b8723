/*
 * Runs one play session of a level. Enabling it resets the car, the timers and the time scale,
 * loads the level from LevelContainer and shows the HUD. Update drives a state machine of Init,
 * Game, Pause and End: it counts levelTime only in Game while the level isn't parking, fails on
 * reaching timeLevel[2], and pauses whenever the HUD panel isn't active. A fail sets End and shows
 * the fail panel, from which the continue methods resume play. ImpactBomb leads, after a
 * one-second slow-motion shot, to winGame, which stores the stars and pays the reward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameHud : CustomUnitySingleton<GameHud>
{
	/// <summary>
	/// Seconds taken off levelTime on a continue after a fail that isn't a timeout; for example, 25
	/// s becomes 15 s and 7 s becomes 0.
	/// </summary>
	private const int BONUS_TIME = 10;
	public GameObject hudPanel;
	public GameObject gameContainer;
	public GameObject hitContinuePanel;
	public GameObject tutorialPanel;
	public GameObject failPanel;
	public GameObject completePanel;
	public GameObject[] starsObjects;
	public Text timeLabel;
	public GameObject alertColiders;
	public float slowMotionSpeed = 1f;
	/// <summary>
	/// Set by setContinueFailPanel; it is read by FailPanel for the title and by
	/// continueLevelFromFail to choose how to resume.
	/// </summary>
	internal int failReasonIndex;
	public GameObject AircraftCamera;
  internal LevelClass currentLevel;
  internal float levelTime;
  internal ParkingState currentState;
  internal int health;
  private int lastCurrentSpot;
  /// <summary>
  /// Once true, finalStars can't return 3 for the rest of the level.
  /// </summary>
  private bool hasGameContinued;
	private bool tutorialShown = false;

	private GameObject _CollidersParent;

	public GameObject bomb;
	public float bombSpeed;

	private Transform _dropPoint;
	private RaycastHit _hit;

	public LayerMask layerMask;
	private Ray ray;
	public Camera mainCamera;
	public Camera cameraSlow;
	private Rigidbody body;
	/// <summary>
	/// Set by ImpactBomb and cleared by startGame; while it is set and the state is Game, Update
	/// copies its position onto the player car every frame.
	/// </summary>
	private Transform trans;
	public bool inSlow = false;

	public enum ParkingState{
		Pause,
		Init,
		Game,
		End
	}

	void OnEnable(){
		gameContainer.SetActive(true);
		CustomUnitySingleton<PlayerCar>.Instance.resetPosRot();
		cameraSlow.enabled = false;
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		// All child panels are deactivated before the HUD becomes the base panel, so nothing from
		// a previous session stays visible.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}
    UserInterface.Instance.setPanelEnabled();
    UserInterface.Instance.setBasePanel(hudPanel);
    GameController.Instance.initialize();
    hasGameContinued = false;
    health = DataManager.Instance.maxHealth;
    levelTime = 0;    
    currentState = ParkingState.Init;
    // currentLevel must be read here before setActiveMap and initialize use it.
    currentLevel = LevelContainer.Instance.currentLevel;
		
		print(currentLevel);
		print(DataManager.Instance.currentLevelNormal);
		LevelContainer.Instance.setActiveMap(currentLevel.mapObject);
		LevelContainer.Instance.setActiveLevel(DataManager.Instance.currentLevelNormal);
    currentLevel.initialize();


    foreach(GameObject s in starsObjects)
    {
      s.SetActive(false);
    }
		// The tutorial opens only on flat level 0 and only once per lifetime of this component,
		// since tutorialShown is not reset here.
		if(!tutorialShown){
			if(DataManager.Instance.currentLevelNormal < 1){
				tutorialPanel.SetActive(true);
				tutorialShown = true;
			}
		}

		if(GlobalAdManager.Instance.hasInterstitial()){
			GlobalAdManager.Instance.showInterstitial(0,"game_start",null);
		}

		CustomUnitySingleton<GameHud>.Instance.ResetCamera ();
  }

  void OnDisable()
  {
    if(gameContainer != null)
      gameContainer.SetActive(false);

		// Stops pending lookAtCheckpoint or DelayExplosion coroutines so they can't act after the
		// HUD is disabled.
		StopAllCoroutines ();

  }
		


  public void startGame()
  {
		// The collider container is looked up once here and passed to every bomb that DropDaBomb
		// spawns later.
		_CollidersParent = GameObject.FindGameObjectWithTag("ColliderContainer");
    currentState = ParkingState.Game;    
		alertColiders.SetActive(true);
		trans = null;
    
  }



  void Update()
  {
		// Shows the time left before the fail limit timeLevel[2]; with a limit of 90 and levelTime
		// at 30.5, it shows 59.5 seconds.
		timeLabel.text = Utils.FormatSeconds(currentLevel.timeLevel[2] - levelTime);

		// Star icons with index below finalStars are shown, so 2 stars shows icons 0 and 1.
		for (int i = 0; i < starsObjects.Length; i++) {
			Utils.setVisibleTween(starsObjects[i], i < finalStars);
		}

    // Leaving the HUD for another panel freezes time, and returning to it resumes play, so pausing
    // needs no explicit call.
    if(currentState == ParkingState.Game && !UserInterface.Instance.isPanelActive(hudPanel))
    {
      Time.timeScale = 0;
      currentState = ParkingState.Pause;
    }

    if(currentState == ParkingState.Pause && UserInterface.Instance.isPanelActive(hudPanel))
    {
      Time.timeScale = 1;
      Time.fixedDeltaTime = 0.02f;
      currentState = ParkingState.Game;
    }
    
    if(currentState == ParkingState.Game && !currentLevel.isParking)
    {
      levelTime += Time.deltaTime;

      // Reaching the limit fails with reason 1; setContinueFailPanel moves the state to End, so
      // this fires only once.
      if(levelTime >= currentLevel.timeLevel[2])
      {
        setContinueFailPanel(1);
      }
    }

    
    // While the state is End, slow motion is reapplied every frame, overriding any time scale set
    // elsewhere until the state changes.
    if(currentState == ParkingState.End)
    {


			Time.timeScale = 0.2f;
			Time.fixedDeltaTime = 0.002f;

    }


    
    if(currentState == ParkingState.Game)
    {
      currentLevel.mUpdate();
			if (trans != null) {
				CustomUnitySingleton<PlayerCar>.Instance.transform.position = trans.position;
			}
    }

		if (CustomUnitySingleton<PlayerCar>.Instance != null) {
			// _dropPoint must be refreshed here before the Space check below, because DropDaBomb
			// reads its position.
			_dropPoint = CustomUnitySingleton<PlayerCar>.Instance.missileSpawn;
		}

		if (Input.GetKeyDown(KeyCode.Space)) {
			DropDaBomb ();
		}
  }


  public void setContinueFailPanel(int reason)
  {
    PersistentLocalSingleton<AnalyticsManager>.Instance.levelEvent("LevelFail",-1);
    failReasonIndex = reason;
    currentState = ParkingState.End;

    // The fail panel appears only in the callback, after the base panel has been cleared and the
    // interstitial call has been made.
    UserInterface.Instance.setNewBasePanel(null,()=>{
			PersistentLocalSingleton<GlobalAdManager>.Instance.showInterstitial("loose",null);
      UserInterface.Instance.setNewBasePanel(failPanel,null);
    });
  }

	public void clickAbandonLevel(){
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
    currentState = ParkingState.End;
    PersistentLocalSingleton<AnalyticsManager>.Instance.levelEvent("LevelAbandon",-1);
    UserInterface.Instance.setNewBasePanel(null,()=>{
			PersistentLocalSingleton<GlobalAdManager>.Instance.showInterstitial("loose",null);
      Utils.playTween(failPanel,true);
    });
	}

  public void clickContinueFor1()
  {


    // Costs 1000 diamonds. With fewer, the store opens instead and the level stays in End.
    if(DataManager.Instance.persistentObject.diamonds >= 1000)
    {
      DataManager.Instance.persistentObject.diamonds -= 1000;
      PersistentLocalSingleton<AnalyticsManager>.Instance.levelEvent("LevelContinueWithCurrency",-1);
      continueLevelFromFail();
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			UserInterface.Instance.setNewBasePanel(hudPanel,null);

    }
    else
    {
      UserInterface.Instance.goToPanel(UserInterface.Instance.storePanel);
      PersistentLocalSingleton<AnalyticsManager>.Instance.levelEvent("LevelContinueWithCurrency_NoFunds",-1);
    }

    failPanel.SetActive(false);
  }

  public void clickContinueForFree()
  {
    // Play resumes only inside the callback of the rewarded video.
    GlobalAdManager.Instance.showVideoAds(()=>{
      continueLevelFromFail();
      PersistentLocalSingleton<AnalyticsManager>.Instance.levelEvent("LevelContinueFromLose", finalStars);
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
      UserInterface.Instance.setNewBasePanel(hudPanel,null);
      failPanel.SetActive(false);
    },"rewardedVideo");
  }

  IEnumerator lookAtCheckpoint()
  {
    // Waits 0.1 s with the body kinematic, then turns the car toward the checkpoint and hands it
    // back to physics.
    yield return new WaitForSeconds(0.1f);
    CustomUnitySingleton<PlayerCar>.Instance.transform.LookAt(LevelContainer.Instance.currentLevel.currentSpot.transform.position);
    CustomUnitySingleton<PlayerCar>.Instance.GetComponent<Rigidbody>().isKinematic = false;
  }

  public void continueLevelFromFail()
  {
    // A timeout restarts the clock at 0, while other reasons deduct BONUS_TIME, clamped at 0.
    if(failReasonIndex == 1)
    {
      levelTime = 0;
    }
    else
      levelTime = levelTime >= BONUS_TIME ? levelTime - BONUS_TIME : 0;

    // After a crash the car moves back one checkpoint: the spot index is lowered and the car is
    // placed on that spot, staying kinematic until lookAtCheckpoint runs. FailPanel shows continue
    // only while currentSpotIndex is above 0.
    if(failReasonIndex == 0)
    {
      CustomUnitySingleton<PlayerCar>.Instance.GetComponent<AudioSource>().Play();
      LevelContainer.Instance.currentLevel.currentSpotIndex--;
      CustomUnitySingleton<PlayerCar>.Instance.transform.position = LevelContainer.Instance.currentLevel.currentSpot.transform.position;
      CustomUnitySingleton<PlayerCar>.Instance.GetComponent<Rigidbody>().isKinematic = true;
      StartCoroutine(lookAtCheckpoint());
    }

    health = DataManager.Instance.maxHealth;
    hasGameContinued = true;
    currentState = ParkingState.Game;
    Utils.playTween(failPanel,false);
    UserInterface.Instance.setNewBasePanel(hudPanel,null);

  }

  public int finalStars
  {
    get
    {
      // 3 stars needs levelTime under timeLevel[0] and no continue, under timeLevel[1] gives 2,
      // and anything else gives 1. With limits of 30 and 45, a time of 20 s after a continue gives
      // 2.
      return levelTime < currentLevel.timeLevel[0] && !hasGameContinued ? 3: (levelTime < currentLevel.timeLevel[1] ? 2 : 1);
    }
  }

  public void winGame()
  {
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		CustomUnitySingleton<GameHud>.Instance.ResetCamera ();
		CustomUnitySingleton<PlayerCar>.Instance.animRewind();
    PersistentLocalSingleton<AnalyticsManager>.Instance.levelEvent("LevelWin",finalStars);
    currentState = ParkingState.End;

    // Stars are stored before SetReward adds a fixed 4000 diamonds, an amount that doesn't depend
    // on the pack's rewardValues.
    DataManager.Instance.levelComplete(finalStars);
    SetReward();

    UserInterface.Instance.setNewBasePanel(null,()=>{
			PersistentLocalSingleton<GlobalAdManager>.Instance.showInterstitial("win",null);
      Utils.playTween(completePanel, true);


    });

  }

	public void SetReward () {
		DataManager.Instance.persistentObject.diamonds += 4000;
	}

	public void turnOffEngine(){
		UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis ("Vertical", -1f);

	}

  public void restartClick()
  {
		CustomUnitySingleton<PlayerCar>.Instance.engineParticlesOff ();
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		turnOffEngine ();
		CustomUnitySingleton<PlayerCar>.Instance.animRewind();
    UserInterface.Instance.changeScreen(ScreenName.Game,null,()=>{

    });

  }

  public void clickContinueFromWin()
  {
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
    // The selection advances before the garage opens, so the next start plays the following level.
    DataManager.Instance.setNextLevel();
    UserInterface.Instance.changeScreen(ScreenName.Garage,null,()=>{

    });
  }

  public void levelClick()
  {
    currentState = ParkingState.Init;
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
    UserInterface.Instance.changeScreen(ScreenName.Titlescreen,UserInterface.Instance.levelSelect,()=>{
    });
  }

  public void menuClick()
  {
    currentState = ParkingState.Init;
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
    UserInterface.Instance.changeScreen(ScreenName.Titlescreen,null,()=>{
    });
  }

  public void garageClick()
  {
    currentState = ParkingState.Init;
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
    UserInterface.Instance.changeScreen(ScreenName.Garage,null,()=>{
    });
  }

	public void closeTutorial(){
		// The tutorial panel is deactivated only when its hide tween finishes.
		Utils.playTween(tutorialPanel,false,null,(a)=>{
			tutorialPanel.SetActive(false);
		});
	}

  public void hitCheckPoint()
  {
    
  }

  public void onPlayerCollision()
  {
		// Fails with reason 0 under slow motion and clears the car's engine flag before the fail
		// panel tween plays.
		Time.timeScale = 0.2f;
		Time.fixedDeltaTime = 0.002f;
    CustomUnitySingleton<PlayerCar>.Instance.isEngineOn = false;
    setContinueFailPanel(0);
    UserInterface.Instance.setNewBasePanel(null,()=>{
      Utils.playTween(failPanel,true,null,(a)=>{
      });
    });
  }

	void OnDrawGizmos(){
		if (_dropPoint != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere (_dropPoint.position, 1f);
		}
	}

	public void ImpactBomb(Vector3 explosionPoint){
		print("Enterer here");
		mainCamera.enabled = false;
		cameraSlow.enabled = true;
		Time.timeScale = 0.1f;
		Time.fixedDeltaTime = 0.001f;
		body = CustomUnitySingleton<PlayerCar>.Instance.GetComponent<Rigidbody> ();
		CustomUnitySingleton<PlayerCar>.Instance.isEngineOn = false;
		trans = CustomUnitySingleton<PlayerCar>.Instance.transform;
		body.velocity = Vector3.zero;
		body.constraints = RigidbodyConstraints.FreezeAll;

		// The slow camera sits 50 units out from the blast along the direction from the explosion
		// to the car, plus 20 units to the car's right and 10 forward, looking back at the
		// explosion.
		Vector3 directionBomb = (trans.position - explosionPoint).normalized;
		Vector3 outFromBlast = directionBomb * 50;


		cameraSlow.transform.position = outFromBlast + (trans.right * 20) + (trans.forward * 10) + trans.position;

		inSlow = true;
		cameraSlow.transform.LookAt (explosionPoint);
		StartCoroutine (DelayExplosion());

	}

	IEnumerator DelayExplosion(){
		// After one second of scaled time, the main camera and the free body are restored, the
		// shock-wave filter on the object tagged SlowCamera is enabled, and the level is won.
		yield return new WaitForSeconds (1f);
		mainCamera.enabled = true;
		cameraSlow.enabled = false;
		body.constraints = RigidbodyConstraints.None;
		ResetCamera ();
		StopCoroutine (DelayExplosion());
		GameObject.FindGameObjectWithTag ("SlowCamera").GetComponent<CameraFilterPack_Distortion_ShockWave> ().enabled = true;
		inSlow = false;
		winGame ();
		
	}


	public void DropDaBomb(){
		 ray = new Ray(_dropPoint.position, -Vector3.up);
			// Casts straight down up to 10000 units against layerMask and spawns one bomb aimed at
			// each hit on layer 8; with no such hit, nothing is dropped.
			RaycastHit[] hits = Physics.RaycastAll(ray, 10000f, layerMask);
			 foreach (RaycastHit hit in hits)
			 {
			 print(hit.collider.gameObject.name + " capa " + hit.collider.gameObject.layer);
			 if (hit.collider.gameObject.layer == 8) {
			 print("drop");
				GameObject missile = Instantiate (bomb, _dropPoint.position, Quaternion.identity);
				missile.GetComponent<MissileBomb> ().SetInitialDataBomb (hit.point, bombSpeed, _CollidersParent);
				}
			}
	 
		
	}

	public void ResetCamera(){
		// Resets the aircraft camera, then moves it to its target at once instead of easing there.
		AircraftCamera.GetComponent<AutoCam> ().resetCamera ();
		AircraftCamera.GetComponent<AutoCam> ().moveInstantCamera ();
	}
}
