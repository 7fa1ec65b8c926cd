/*
 * Runs the whole game from one MonoBehaviour: the currentGameState value decides which UI panels
 * SetGUIStates shows, and guiEvent turns button and back-key input into state changes. Each frame
 * Update hooks up the sub-controllers until all are ready, then refreshes the HUD, the score, the
 * mission banner, the theme change and the music fades. A run starts with TapToStart, which enters
 * the opening state and starts prepareRun; that coroutine resets every controller and counter and
 * then switches to playing. During the run, coin, powerup and player events build up coins, star
 * combos and score. Death leads either to askForContinue or to toMissionReport, which saves the
 * run into PlayerData. The static members reach the object through _Instance, which Awake sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Game controller is the main controller for the game and ties in all other
/// controllers.
/// it is a singleton and can be called from anywhere
/// it contains references to all other managers/controllers that need
/// instantiation/referencing etc...
/// it tells the world when the game is succeeded or failed and should hold
/// the score and allow bonus modifiers etc...
///
/// It contains a gamestate enum which holds the current gamestate,
/// the methods
/// </summary>
public class GameController : MonoBehaviour
{

	/// <summary>
	/// One of these values is always held in currentGameState. SetGUIStates ties a panel to most of
	/// them. The opening, options-free states such as opening and leaderboard have no panel tied to
	/// them, so while they are current every listed panel is hidden.
	/// </summary>
	public enum gameState { startMenu, pauseMenu, playing, options, missions, store, missionReport, gameOver, stats, IAP, characterStore, leaderboard,facebookList, opening, dailyBonus, notEnoughCoins, askForContinue };
	
	/// <summary>
	/// Set in Awake. Every static member reads it without a null check, so calling one before any
	/// GameController has woken throws a NullReferenceException. If two instances wake, the later
	/// one wins.
	/// </summary>
	private static GameController _Instance;

	public GlobalSettings globalSettings;
	public RoadController road;
	public InputController input;
	public CoinsController coins;
	public BombsController bombs;
	public PowerupsController powerups;
	public MissionsController missions;
	public CameraController gameCamera;
	public CharacterShopController characterShopController;
	public PostMortem postMortem;
	public IAPViewController iapViewController;
	public DailyBonusController dailyBonusController;
	public FacebookRankingController facebookRankingController;
	public CageController cageController;
	public ChangeThemeViewController changeThemeViewController;
	public GameObject particleOnCam;
	public QuestionContinueController questionContinueController;
	/// <summary>
	/// Chooses what the continue dialog shows: false shows the coin price and balance, true asks a
	/// question through questionContinueController instead.
	/// </summary>
	public bool _IsQuestionContinueMode = false;

	/// <summary>
	/// This is now the one and only instance of the player controller
	/// if character changes character/type the gameobject it's attached to
	/// is changed. the game controller will refrence it through setting the
	/// public variable, which was plugged into the editor version before.
	///
	/// on character store enable(when entering/exiting store) the game
	/// controller destroys the playerController and creates a new one from
	/// the store to show in the 3d character preview scene
	///
	/// the character type is then initialised and loaded once the toolbar is clicked
	/// in game the playerController is destroyed and a new one is generated using
	/// the same methods when the play button is clicked in the title screen
	/// </summary>
	public PlayerController playerController;
	/// <summary>
	/// Root object of the character currently in the scene. createCharacter destroys it before it
	/// instantiates the next one, so at most one character made here is alive at a time.
	/// </summary>
	private GameObject _playerObject;

	public ChaserController chaserController;
	
	/// <summary>
	/// Prefabs chosen by instantiateCharacter. Any character value without its own case, penguin
	/// included, uses characterPenguin.
	/// </summary>
	public GameObject characterPenguin;
	public GameObject characterLizard;
	public GameObject characterPanda;
	public GameObject characterHamster;
	public GameObject characterRabbit;
	public GameObject characterPenguinXmas;

	/// <summary>
	/// Root objects of the screens. The enable methods below activate a root and play its show
	/// tween. Hiding one only plays its hide tween; the root stays active until the matching public
	/// disable method runs.
	/// </summary>
	public GameObject ui_TITLE;
	public GameObject ui_PAUSE;
	public GameObject ui_GAME;
	public GameObject ui_OPTIONS;
	public GameObject ui_MISSIONS;
	public GameObject ui_STORE;
	public GameObject ui_MISSIONREPORT;
	public GameObject ui_GAMEOVER;
	public GameObject ui_STATS;
	public GameObject ui_IAP;
	public GameObject ui_LEADERBOARD;
	public GameObject ui_FACEBOOK;
	public GameObject ui_DAILYBONUS;
	public GameObject ui_NOTENOUGHCOINS;
	public GameObject ui_POPUP;
	public GameObject ui_ASKFORCONTINUE;

	public GameObject ui_offerWallBtn;

	private UILocalizeWithFont _UILocalizeWithFont_popup;

	public Camera ui_GAME_Camera;

	public GameObject ui_OptionsGC;

	public GameObject floor;
	public Transform defaultCamTarget;

	/// <summary>
	/// Change this through changeGameState rather than directly, because that method also switches
	/// the cage audio on or off for the new state.
	/// </summary>
	public gameState currentGameState = gameState.startMenu;

	public AudioClip musicTitle;
	/// <summary>
	/// Indexed with 0 at the start of a run and with the theme index when a theme change completes,
	/// so it needs one clip for every theme index the road can reach.
	/// </summary>
	public AudioClip[] musicGame;
	public AudioClip audioUseUtility;
	public AudioClip audioStar1;
	public AudioClip audioStar2;
	public AudioClip audioStar3;

	public UISlider coinsBar;
	public UILabel coinsLabel;
	public UILabel scoreLabel;
	public UILabel topScoreLabelInGame;
	public UILabel topScoreLabelInTitle;
	public UILabel multiLabel;
	public UILabel distanceLabel;
	public UISprite starBottom;
	public UISprite starCentre;
	public UISprite starTop;
	public GameObject buttonResurrect;
	public GameObject buttonBoost1000;
	public GameObject buttonBoost2500;

	public GameObject utilHelmetIcon;
	public UILabel uiLabel_UtilHelmet;
	public GameObject utilShieldIcon;
	public UILabel uiLabel_UtilShield;
	public GameObject utilBootsIcon;
	public UILabel uiLabel_UtilBoots;

	public UILabel pauseScore;
	public UILabel pauseDistance;
	public UILabel pauseCoins;
	public UILabel pauseMultiplier;

	public UILabel gameoverScore;
	public UILabel gameoverDistance;
	public UILabel gameoverCoins;
	public UILabel gameoverMultiplier;
	public UILabel gameoverDeathReason;
	public UISprite gameOverDeathPic;
	private UILocalizeWithFont _UILocalizeWithFont_gameoverReason;

	public UILabel uiLabel_continuePrice;
	public UILabel uiLabel_ownedCoins;
	public UISlicedSprite uiss_continueBtn;
	public Color color_avaliable;
	public Color color_unavaliable;

	public UISprite puMagnet;
	public UISprite puInvis;
	public UISprite puBoost;
	public TweenColor tc_Magnet;
	public TweenColor tc_Invis;
	public TweenColor tc_Boost;
	/// <summary>
	/// These three lists run in parallel and share _flyOffCoinIndex, so they must hold the same
	/// number of entries in the same order.
	/// </summary>
	public List<UISprite> flyOffCoins;
	public List<TweenColor> flyOffCoinsTweenColor;
	public List<UIButtonTween> flyOffCoinsButtonTween;

	public GameObject missionButton;
	public GameObject p_openingEffect;

	/// <summary>
	/// Each flag is set once by initialise when its controller becomes available. After that the
	/// matching block there is skipped, so each event subscription made there happens only once.
	/// </summary>
	private bool _roadInitialised = false;
	private bool _playerInitialised = false;
	private bool _inputInitialised = false;
	private bool _coinsInitialised = false;
	private bool _bombsInitialised = false;
	private bool _powerupsInitialised = false;
	/// <summary>
	/// True from the first line of prepareRun until the run is set up. TapToStart checks it so that
	/// a second tap during the opening animation doesn't start a second prepareRun.
	/// </summary>
	private bool _isPreparingRun = false;
	/// <summary>
	/// Incremented by each prepareRun and never reset here. enableTakeOver uses it with
	/// numOfGameToShowTakeOver to pick the runs that load the takeover.
	/// </summary>
	private int _numGamesPlayed = 0;
	private bool _isShowingAD = false;

	/// <summary>
	/// Copies of the PlayerData powerup levels, refreshed at each run start by
	/// UpdateSnapshotPowerups. coinEvent and powerupEvent read these copies, so a level change
	/// during a run only takes effect in the next run.
	/// </summary>
	public static int PowerupMagnet;
	public static int PowerupMagaCoin;
	public static int PowerupInvisibility;
	public static int PowerupBoost;
	public static int PowerupCoinsValue;

	private int _currentDistanceRun;
	private int _currentScore;
	private int _currentCoins;
	/// <summary>
	/// Coin value gathered towards the next star, and the star level reached so far (0 to 3). Both
	/// go back to 0 when a star is earned (the counter only) or when the player stumbles (both).
	/// </summary>
	private int _coinsToNextStarSegment;
	private int _starSegmentLevel;
	/// <summary>
	/// How many times each star level was earned in this run. UpdateScore multiplies each count by
	/// the matching comboGetBonusScore entry.
	/// </summary>
	private int _StarLevel1Count;
	private int _StarLevel2Count;
	private int _StarLevel3Count;
	/// <summary>
	/// Coin value from coin pickups only. _currentCoins also receives the MegaCoin bonus, but this
	/// does not, so the 500-per-100-coins part of the score ignores MegaCoin amounts.
	/// </summary>
	private int _normalCoinsCollected;
	/// <summary>
	/// Counts pickups, not coin value. setStageGetCoins shows it on the theme map and then zeroes
	/// it, so it covers the stretch since the last map.
	/// </summary>
	private int _numCoinsCollectedInThisRound;
	/// <summary>
	/// Visibility timers for the two ahead buttons. setupUtils sets them to 1 and updateUtils takes
	/// off 0.2 per second, so a button shown at run start hides after 5 seconds.
	/// </summary>
	private float _ahead1000Visible;
	private float _ahead2500Visible;
	/// <summary>
	/// Set from the current cell on a CellMessage event. _cellMessageFade starts at 1 and drops by
	/// 0.25 per second in Update, so it lasts 4 seconds.
	/// </summary>
	private string _cellMessage;
	private float _cellMessageFade;
	private AudioSource _music;
	private Vector3 _puMagnetScale;
	private Vector3 _puInvisScale;
	private Vector3 _puBoostScale;
	private int _flyOffCoinIndex;
	private Mission _mission;
	/// <summary>
	/// showMission sets this to 2 and updateMissionButton takes off 0.25 per second. For the first
	/// 4 seconds (value above 1) the button slides in; for the next 4 it slides back out.
	/// </summary>
	private float _missionDisplayTimeOut;
	/// <summary>
	/// Multiplier for the current run. prepareRun seeds it from currentMultiplier and unlockMission
	/// raises it by one for each mission achieved during the run.
	/// </summary>
	private int _runMultiplier;
	/// <summary>
	/// Stack of the states that led into the IAP or not-enough-coins screens. ToPreviousState reads
	/// the last entry to return there and then removes it. For example, the store leading to IAP
	/// pushes store, and Back calls guiEvent(Store) and pops it.
	/// </summary>
	private List<gameState> _previousIAPRoutineState = new List<gameState> ();

	public DialogInfo dialogInfo_IAP;
	public DialogInfo dialogInfo_IAPSelection;
	public DialogInfo dialogInfo_MissionReport;
	public DialogInfo dialogInfo_MissionReportSelection;
	public DialogInfo dialogInfo_Mission;
	public DialogInfo dialogInfo_MissionSelection;
	public DialogInfo dialogInfo_Options;
	public DialogInfo dialogInfo_OptionsSelection;
	public DialogInfo dialogInfo_Pause;
	public DialogInfo dialogInfo_Stats;
	public DialogInfo dialogInfo_Store;
	public DialogInfo dialogInfo_StoreSelection;
	public DialogInfo dialogInfo_GameOver;
	public DialogInfo dialogInfo_TitleScreenTitle;
	public DialogInfo dialogInfo_TitleScreenBtn;
	public DialogInfo dialogInfo_TitleScreenMoreGame;
	public DialogInfo DialogInfo_TitleScreenTopScore;
	public DialogInfo dialogInfo_Facebook;
	public DialogInfo dialogInfo_FacebookSelection;
	public DialogInfo dialogInfo_DailyBonus;
	public DialogInfo dialogInfo_NotEnoughCoins;
	public DialogInfo dialogInfo_AskForContinue;

	public Camera camera_titleCam;
	public UICamera uiCamera_title;
	public UIDraggableCamera uiDraggableCam_Store;
	public UIDraggableCamera uiDraggableCam_Facebook;
	public UIDraggableCamera uiDraggableCam_IAP;
	public UIDraggableCamera uiDraggableCam_MissionReport;
	public UIDraggableCamera uiDraggableCam_Missions;
	public UIDraggableCamera uiDraggableCam_Options;

	public DialogInfo dialogInfo_ChangeTheme;
	public UILabel uiLabel_ThemeName;
	public UILabel uiLabel_DistanceToNext;
	public UILabel uiLabel_StageGetCoins;
	private UILocalizeWithFont _UILocalizeWithFont_themeName;
	public TweenTransform tt_changeTheme;

	public ParticleSystem ps_SliderBarStar, ps_SliderBarStarLayout;
	/// <summary>
	/// Set to 0.5 by every coin pickup and counted down by sliderBarEffChecking, so the bar
	/// particles keep emitting for half a second after the last coin.
	/// </summary>
	private float coinSliderBarEffTimeRemain = 0;

	public Transform tran_StarUpgrade;
	public GameObject[] go_StarUpgradeEff;

	/// <summary>
	/// Indexed by star level 1 to 3; entry 0 is not used by the score. Earning star 1 adds 1000 to
	/// the base score before the run multiplier, star 2 adds 2500 and each star 3 adds 5000.
	/// </summary>
	public int[] comboGetBonusScore = new int[]{0, 1000, 2500, 5000};
	/// <summary>
	/// Coin value needed for each star, counted from 0 again after each one. From level 0, 400
	/// earns star 1; then 800 more earns star 2; then every further 1200 earns another star 3.
	/// </summary>
	public int[] comboBonusRequirement = new int[]{0, 400, 800, 1200};

	public UIButtonTween uibt_ComboScoreAdd;
	public TweenColor tc_ComboScoreAdd;
	public TweenTransform tt_ComboScoreAdd;
	public TweenScale ts_ComboScoreAdd;
	public UILabel uiLabel_ComboSoreAdd;

	/// <summary>
	/// OnInPurchaseDialogFromCharStore fires when IAP opens from the character store.
	/// OnInPurchaseDialog fires with the state that was current when a not-enough-coins dialog
	/// opens.
	/// </summary>
	public static event Action OnInPurchaseDialogFromCharStore;
	public static event Action<gameState> OnInPurchaseDialog;
	
	/// <summary>
	/// Editor-only helpers run from the component's context menu in the Inspector. This one erases
	/// every PlayerPrefs key.
	/// </summary>
	[ContextMenu("Delete All Saves")]
	void ResetAll()
	{
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Adds 50000 straight to the saved coin balance.
	/// </summary>
	[ContextMenu("Add Coins")]
	void addCoins()
	{
		PlayerData.availableCoins += 50000;
	}
	
	/// <summary>
	/// Set by utilButtonPressed to whatever the button reports.
	/// </summary>
	public bool isUtilButtonPressed{ get; set; }
	public bool isShowingMap;
	public bool isRestartingGame = false;

	/// <summary>
	/// Read-only views of the flags set by initialise, so other scripts can wait for a controller
	/// to be hooked up.
	/// </summary>
	public bool roadInitialised
	{
		get
		{
			return _roadInitialised;
		}
	}

	public bool playerInitialised
	{
		get
		{
			return _playerInitialised;
		}
	}

	public bool inputInitialised
	{
		get
		{
			return _inputInitialised;
		}
	}

	public bool coinsInitialised
	{
		get
		{
			return _coinsInitialised;
		}
	}

	public bool bombsInitialised
	{
		get
		{
			return _bombsInitialised;
		}
	}

	public bool powerupsInitialised
	{
		get
		{
			return _powerupsInitialised;
		}
	}

	/// <summary>
	/// Original local scales of the three powerup icons, captured in Start before anything changes
	/// them.
	/// </summary>
	public Vector3 puMagnetScale
	{
		get
		{
			return _puMagnetScale;
		}
	}

	public Vector3 puInvisScale
	{
		get
		{
			return _puInvisScale;
		}
	}

	public Vector3 puBoostScale
	{
		get
		{
			return _puBoostScale;
		}
	}

	public int currentCoins
	{
		get
		{
			return _currentCoins;
		}
	}

	public int currentScore
	{
		get
		{
			return _currentScore;
		}
	}

	public int starSegmentLevel
	{
		get
		{
			return _starSegmentLevel;
		}
	}

	/// <summary>
	/// Worked every time it is read: 3 achieved missions give 1 + 3 = 4. prepareRun copies it into
	/// _runMultiplier at run start.
	/// </summary>
	public int currentMultiplier
	{
		get
		{
			return 1 + PlayerData.getAchievedMissionCount();
		}
	}

	/// <summary>
	/// Per-run values that prepareRun resets, except the two ahead flags, which setupUtils clears.
	/// isAheadUsed stops both ahead buttons from showing again after either boost has been used.
	/// </summary>
	public bool ahead1000Active { get; set; }
	public bool ahead2500Active { get; set; }
	public bool isAheadUsed { get; set; }
	public int numResurrectUsed { get; set; }
	public int numStumbles { get; set; }
	public int numPowerupsCollected { get; set; }

	/// <summary>
	/// when the app goes to the background the game is paused,
	/// when it comes back messages, daily login and bonus stamps are checked
	/// </summary>
	void OnApplicationPause (bool b)
	{
		// True means the app is going to the background. Only a run in progress is paused, but the
		// panels are refreshed in any state.
		if (b) 
		{
			if( currentGameState == gameState.playing )
			{
				changeGameState(gameState.pauseMenu);
			}
			SetGUIStates();
		}
		else
		{
			// Coming back to the foreground starts a new session count, then checks vendor
			// messages, the login-day windows and the daily stamp in that order.
			_numOfRunPerSession = 0;
			Muneris.CheckMessages(new Muneris.MessageType[1] { Muneris.MessageType.VendorIAP }, new MunerisMessageDelegate());
			checkSecondDay();
			checkGetStamp();
		}
	}
	
	void Awake ()
	{
		// Runs before any Start, so other scripts can use GetInstance from their own Start.
		_Instance = this;

		Muneris.CheckMessages(new Muneris.MessageType[1] { Muneris.MessageType.VendorIAP }, new MunerisMessageDelegate());
		Muneris.LoadTakeover("featured_titlescreen", new MunerisTakeoverDelegate());
	}

	void OnDestroy()
	{
		// The events are static, so without removing the handlers they would keep calling into
		// this object after it is destroyed.
		removeListener();
	}
	
	void Start ()
	{
		// Shows the panels for the initial startMenu state first. createCharacter must run before
		// anything reads playerController.
		SetGUIStates();
		_numOfThemePerGame = 0;
		audio.volume = PlayerData.settingsMusicVolume;

		tt_changeTheme = dialogInfo_ChangeTheme.GetComponent<TweenTransform>();

		// The character named by the scene settings is marked unlocked before createCharacter
		// instantiates PlayerData.currentCharacter.
		PlayerController.playerCharacters currentChar = GameCharSceneSetting.GetGameCharSceneSetting ().getGameCharSceneInfo ().ownedChar;
		PlayerData.setCharacterUnlocked( currentChar, true );

		createCharacter();
		
		gameCamera.targetTransform = defaultCamTarget;
		
		// These base scales are captured once here. The getters above hand them to other scripts,
		// which can restore the icons from them.
		_puBoostScale = puBoost.transform.localScale;
		_puInvisScale = puInvis.transform.localScale;
		_puMagnetScale = puMagnet.transform.localScale;
		_UILocalizeWithFont_gameoverReason = gameoverDeathReason.GetComponent<UILocalizeWithFont>();
		_UILocalizeWithFont_themeName = uiLabel_ThemeName.GetComponent<UILocalizeWithFont>();
		// uiLable_PopUp is declared further down, next to ShowPopUP, which uses this cached
		// component.
		_UILocalizeWithFont_popup = uiLable_PopUp.GetComponent<UILocalizeWithFont>();

		if(missionButton != null)
		{
			_mission = (Mission)missionButton.GetComponent(typeof(Mission));
		}

		// Listeners are added before checkGetStamp, since the daily bonus it can open reaches the
		// menu again through onFinishGetBonusGift.
		addListener();
		checkSecondDay();
		checkGetStamp();
	}

	void Update ()
	{
		// Called every frame but does work only until each controller has been hooked once.
		initialise ();
		
		if (_cellMessageFade > 0)
		{
			// From 1 this reaches 0 after 4 seconds.
			_cellMessageFade -= Time.deltaTime * 0.25f;
		}

		UpdateGUI();
		UpdateScore();
		updateMissionButton ();
		updateUtils();

		checkBackBtnClicked();
		updateThemeChange();
		fadeOutMusic();
		fadeInMusic();
	}

	/// <summary>
	/// Static, so it can be called without the instance. prepareRun calls it at each run start.
	/// </summary>
	public static void UpdateSnapshotPowerups()
	{
		PowerupMagnet  = PlayerData.powerupMagnet;
		PowerupMagaCoin = PlayerData.powerupMegaCoin;
		PowerupBoost = PlayerData.powerupBoost;
		PowerupCoinsValue = PlayerData.powerupCoinValues;
		PowerupInvisibility = PlayerData.powerupInvisibility;
	}
	
	/// <summary>
	/// Because UpdateScore multiplies the whole base score, a mission achieved mid-run raises all
	/// points scored so far: a base of 2000 at x2 shows 4000, and after this call it shows 6000 at
	/// x3.
	/// </summary>
	public void unlockMission (MissionsController.MissionList mission)
	{
		_runMultiplier++;
		showMission (mission);
	}
	
	private MissionsController.MissionList _lastAchievedMission = MissionsController.MissionList.NONE;

	/// <summary>
	/// The achieved mission is handed to the Mission component on the button, and the 2-second
	/// timer starts its slide-in and slide-out in updateMissionButton.
	/// </summary>
	private void showMission (MissionsController.MissionList mission)
	{
		_lastAchievedMission = mission;
		_mission.missionType = mission;
		_missionDisplayTimeOut = 2f;
	}
	
	/// <summary>
	/// Both ahead buttons are hidden because isAheadUsed now blocks either one for the rest of the
	/// run. One Ahead1000 item is taken from the saved stock, then the boost runs through the
	/// player's powerup path. powerupEvent is not called, so this doesn't count towards
	/// numPowerupsCollected.
	/// </summary>
	public void boost1000 ()
	{
		FlurryController.LogEvent ("Utility Usage", "Type", StoreUtil.UtilityType.Ahead1000.ToString ());
		ahead1000Active = true;
		isAheadUsed = true;
		buttonBoost1000.SetActiveRecursively (false);
		buttonBoost2500.SetActiveRecursively (false);
		puBoost.gameObject.SetActiveRecursively (true);
		playerController.startBoost ();
		PlayerData.utilsAhead1000--;
		playerController.audio.PlayOneShot(audioUseUtility);
		playerController.pickPowerup (PowerupsController.PowerupType.Boost);
	}
	
	/// <summary>
	/// Same as boost1000 but uses and sets the Ahead2500 item and flag.
	/// </summary>
	public void boost2500 ()
	{
		FlurryController.LogEvent ("Utility Usage", "Type", StoreUtil.UtilityType.Ahead2500.ToString ());
		ahead2500Active = true;
		isAheadUsed = true;
		buttonBoost2500.SetActiveRecursively (false);
		buttonBoost1000.SetActiveRecursively (false);
		puBoost.gameObject.SetActiveRecursively (true);
		playerController.startBoost ();
		PlayerData.utilsAhead2500--;
		playerController.audio.PlayOneShot(audioUseUtility);
		playerController.pickPowerup (PowerupsController.PowerupType.Boost);
	}

	public float healthHelm { get; set; }
	public float healthShield { get; set; }
	public float healthBoots { get; set; }

	/// <summary>
	/// Hides the button, gives the player wings and takes one item from the saved stock.
	/// SetGUIStates keeps the button hidden while angelWings is active.
	/// </summary>
	public void resurrect ()
	{
		FlurryController.LogEvent ("Utility Usage", "Type", StoreUtil.UtilityType.Resurrect.ToString ());
		buttonResurrect.SetActiveRecursively (false);
		playerController.enableWings(true);
		playerController.audio.PlayOneShot(audioUseUtility);
		PlayerData.utilsResurrect--;
		numResurrectUsed++;
	}

	public void utilButtonPressed (bool isPressed)
	{
		isUtilButtonPressed = isPressed;
	}
	
	/// <summary>
	/// Compares the text of the tapped alert option with the configured quit-confirm text. The app
	/// quits only when that matches and the title screen is current.
	/// </summary>
	public static void IntrepretMunerisAlertOption(string option)
	{
		Debug.Log("- Alert Option Clicked: " + option);
		if (option == AppConfigController.GetCurrentAppConfig().quitAppConfirmText)
		{
			switch( _Instance.currentGameState )
			{
				case gameState.startMenu:
					Application.Quit();
				break;
			}
		}
	}

	/// <summary>
	/// Adds the amount to the saved coin balance at once, then shows a one-button alert.
	/// </summary>
	public static void GetVenderPoints(int amount)
	{
		Debug.Log("- Collected Vendor Points: " + amount);
		PlayerData.availableCoins += amount;
		Muneris.DisplayAlert(string.Empty, "You received " + amount + " coins!", new MunerisAlertDelegate(), "OK");
	}

	/// <summary>
	/// While playing, the road starts a tunnel entrance once enough cells have passed since the
	/// last theme change. When the tunnel interior is being built and only tunnel cells remain, the
	/// camera particles of the old theme are removed and the theme switches.
	/// </summary>
	private void updateThemeChange()
	{
		if( currentGameState == gameState.playing )
		{
			if ( road.themeChangeState == RoadController.themeChangeStates.inactive && road.totalCellsSinceLastThemeChange >= globalSettings.numCellsToSwitchTheme )
			{
				road.themeChangeState = RoadController.themeChangeStates.createTunnelEntrance;
			}
			
			if ( road.themeChangeState == RoadController.themeChangeStates.createTunnelInterior )
			{
				if( road.hasOnlyTunnelCells() )
				{
					if( particleOnCam )
					{
						Destroy (particleOnCam);
					}
					road.switchThemes();
				}
			}
		}
		// Runs in every state. Using Time.deltaTime as the Lerp factor closes a share of the
		// remaining gap each frame: at 60 fps about 1.7% per frame, so the colours ease towards
		// the theme's background colour over a few seconds.
		Camera.mainCamera.backgroundColor = Color.Lerp (Camera.mainCamera.backgroundColor, road.roadThemes[road.roadThemesIndex].backGroundColor, Time.deltaTime);
		RenderSettings.fogColor =  Color.Lerp (RenderSettings.fogColor, road.roadThemes[road.roadThemesIndex].backGroundColor, Time.deltaTime);
	}

	/// <summary>
	/// The old controller is unhooked before its object is destroyed. Unity's Destroy takes effect
	/// at the end of the frame, while the new character is instantiated at once from
	/// PlayerData.currentCharacter.
	/// </summary>
	void createCharacter()
	{	
		if( playerController != null )
		{
			playerController.UnHook();
			playerController = null;
		}
		
		if( _playerObject != null )
		{
			Destroy( _playerObject );
		}
		
		_playerObject = instantiateCharacter( PlayerData.currentCharacter );
		playerController = (PlayerController)_playerObject.transform.GetComponent( typeof ( PlayerController ) );
		
		// The new controller gets its back-reference before checkAndEnableUpgrades runs.
		playerController.gameController = this;
		playerController.checkAndEnableUpgrades ();
	}
	
	/// <summary>
	/// Maps the character value to its prefab; any value without its own case gets the penguin.
	/// </summary>
	GameObject instantiateCharacter( PlayerController.playerCharacters character )
	{
		switch( character )
		{
			case PlayerController.playerCharacters.hamster:
				return (GameObject)Instantiate( characterHamster );
			
			case PlayerController.playerCharacters.lizard:
				return (GameObject)Instantiate( characterLizard );
			
			case PlayerController.playerCharacters.panda:
				return (GameObject)Instantiate( characterPanda );
			
			case PlayerController.playerCharacters.rabbit:
				return (GameObject)Instantiate( characterRabbit );

			case PlayerController.playerCharacters.penguin_xmas:
				return (GameObject)Instantiate( characterPenguinXmas );

			case PlayerController.playerCharacters.penguin:
			default:
				return (GameObject)Instantiate( characterPenguin );
		}
	}

	/// <summary>
	/// this method initialises the controllers by referencing the instances
	/// on load and making sure that any crucial properties are set, for instance
	/// telling the player controller to hook itself into the cameracontroller.
	///
	/// We do it this way so that the managers can be dragged into the scene and
	/// still be managed by the game controller.
	/// A flag is set so only do it the once
	/// </summary>
	private void initialise()
	{
		// The road is reset only once its theme is ready, and the player only after the road, so
		// the player's reset finds the road already prepared.
		if (road != null && !_roadInitialised && road.themeReady) 
		{
			road.reset();
			_roadInitialised = true;
		}

		if (playerController != null && !_playerInitialised && _roadInitialised) 
		{
			playerController.reset();
			// The handler is subscribed once, guarded by the flag. createCharacter later swaps the
			// controller instance, but this static event subscription stays in place.
			PlayerController.PlayerEvent += playerEvent;
			_playerInitialised = true;
		}
		
		if (input != null && !_inputInitialised) 
		{
			_inputInitialised = true;
		}

		if (coins != null && !_coinsInitialised) 
		{
			CoinController.CoinEvent += coinEvent;
			_coinsInitialised = true;
		}

		if (bombs != null && !_bombsInitialised) 
		{
			_bombsInitialised = true;
		}
		
		if (powerups != null && !_powerupsInitialised) 
		{
			PowerupsController.PowerupEvent += powerupEvent;
			powerups.reset();
			
			_powerupsInitialised = true;
		}
	}
	
	private void updateMissionButton()
	{
		// Lerp with Time.deltaTime*5 eases the button most of the way to x=180 well within its 4
		// seconds on screen, then towards x=-300.
		if (_missionDisplayTimeOut > 0)
		{
			_missionDisplayTimeOut -= Time.deltaTime*0.25f;
			if (_missionDisplayTimeOut > 1) 
			{
				missionButton.transform.localPosition = Vector3.Lerp(missionButton.transform.localPosition, new Vector3(180,111,0), Time.deltaTime*5);
			}
			else 
			{
				missionButton.transform.localPosition = Vector3.Lerp(missionButton.transform.localPosition, new Vector3(-300,111,0), Time.deltaTime*5);
			}
		}
	}
	
	private void UpdateGUI()
	{
		if (currentGameState == gameState.playing)
		{
			// D4 and D8 pad with zeros: 37 coins show as 0037 and a score of 9600 as 00009600.
			coinsLabel.text = _currentCoins.ToString("D4");
			scoreLabel.text = _currentScore.ToString("D8");
			// The run's multiplier: currentMultiplier, x1 base included, at the start of the run, plus
			// one for each mission achieved in it.
			multiLabel.text = "x" + _runMultiplier;
			// The HUD shows the live distance from the player, while the pause and game over
			// panels show _currentDistanceRun, which only updates on stateChange events.
			distanceLabel.text = playerController.distanceTravelled.ToString("D7") + "m";

			sliderBarEffChecking();

			// The stars light from top to bottom: level 1 shows one, level 3 shows all three.
			starTop.transform.gameObject.SetActiveRecursively (_starSegmentLevel > 0);
			starCentre.transform.gameObject.SetActiveRecursively (_starSegmentLevel > 1);
			starBottom.transform.gameObject.SetActiveRecursively (_starSegmentLevel > 2);
			
			// Every fly-off coin drifts towards the coin counter and shrinks a little each frame,
			// so a coin placed by coinEvent flies up and vanishes.
			for( int i = 0; i < flyOffCoins.Count; i++ )
			{
				flyOffCoins[i].transform.localPosition = Vector3.Slerp(flyOffCoins[i].transform.localPosition, new Vector3(35,375,-1), Time.deltaTime*5);
				flyOffCoins[i].transform.localScale = Vector3.Slerp(flyOffCoins[i].transform.localScale, Vector3.zero, Time.deltaTime*2.5f);
			}

			// Health can go below zero elsewhere; the labels clamp it so they never show a
			// negative number.
			uiLabel_UtilHelmet.text = (healthHelm < 0? 0: healthHelm).ToString();
			uiLabel_UtilShield.text = (healthShield < 0? 0: healthShield).ToString();
			uiLabel_UtilBoots.text = (healthBoots < 0? 0: healthBoots).ToString();
		}

		if (currentGameState == gameState.pauseMenu)
		{
			pauseCoins.text = _currentCoins.ToString("D4");
			pauseScore.text = _currentScore.ToString("D8");
			pauseDistance.text = _currentDistanceRun.ToString("D4") + "m";
			pauseMultiplier.text = "x" + _runMultiplier;
		}
		
		if (currentGameState == gameState.gameOver)
		{
			gameoverCoins.text = _currentCoins.ToString("D4");
			gameoverScore.text = _currentScore.ToString("D8");
			gameoverDistance.text = _currentDistanceRun.ToString("D4") + "m";
 			gameoverMultiplier.text = "x" + _runMultiplier;
			// The key was picked by toMissionReport when the run ended.
			_UILocalizeWithFont_gameoverReason.key = _deathMessageKey;
			_UILocalizeWithFont_gameoverReason.Localize();
		}
	}

	private void sliderBarEffChecking()
	{
		// Emission switches between 5 and 0 rather than fading.
		if(coinSliderBarEffTimeRemain > 0)
		{
			coinSliderBarEffTimeRemain -= Time.deltaTime;
			ps_SliderBarStarLayout.emissionRate = 5;
			ps_SliderBarStar.emissionRate = 5;
		}
		else
		{
			ps_SliderBarStarLayout.emissionRate = 0;
			ps_SliderBarStar.emissionRate = 0;
		}
	}

	/// <summary>
	/// Everything is hidden and cleared first, then shown again only where the saved stock allows,
	/// so leftovers from the last run can't carry over.
	/// </summary>
	private void setupUtils ()
	{
		buttonBoost1000.SetActiveRecursively (false);
		buttonBoost2500.SetActiveRecursively (false);
		buttonResurrect.SetActiveRecursively (false);
		ahead1000Active = false;
		ahead2500Active = false;
		playerController.enableWings (false);
		
		if (PlayerData.utilsAhead2500 > 0)
		{
			// Ahead buttons start fully visible; updateUtils hides them after 5 seconds.
			_ahead2500Visible = 1;
			buttonBoost2500.SetActiveRecursively (true);
		}
		
		if (PlayerData.utilsAhead1000 > 0)
		{
			_ahead1000Visible = 1;
			buttonBoost1000.SetActiveRecursively (true);
		}
		
		if (PlayerData.utilsResurrect > 0)
		{
			buttonResurrect.SetActiveRecursively (true);
		}

		playerController.enableHelmet (false);
		playerController.enableShield (false);
		playerController.enableBoots (false);

		if (PlayerData.utilsHelmet > 0 && PlayerData.isUtilsHelmetEquipied)
		{
			// Health equals the owned stock: with 3 helmets equipped, healthHelm starts at 3.
			healthHelm = 1 * PlayerData.utilsHelmet;
			playerController.enableHelmet (true);
		}
		else
		{
			healthHelm = 0;
		}

		if (PlayerData.utilsShield > 0 && PlayerData.isUtilsShieldEquipied)
		{
			healthShield = 1 * PlayerData.utilsShield;
			playerController.enableShield (true);
		}
		else
		{
			healthShield = 0;
		}

		if (PlayerData.utilsBoots > 0 && PlayerData.isUtilsBootsEquipied)
		{
			healthBoots = 1 * PlayerData.utilsBoots;
			playerController.enableBoots (true);
		}
		else
		{
			healthBoots = 0;
		}
	}

	private void updateUtils ()
	{
		// Counts down only while the timer is positive, so a button that boost1000 or boost2500
		// already hid is not touched again.
		if (_ahead1000Visible > 0)
		{
			_ahead1000Visible -= Time.deltaTime*0.2f;
			if (_ahead1000Visible <= 0)
			{
				buttonBoost1000.SetActiveRecursively(false);
			}
		}
		
		if (_ahead2500Visible > 0)
		{
			_ahead2500Visible -= Time.deltaTime*0.2f;
			if (_ahead2500Visible <= 0)
			{
				buttonBoost2500.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Updates the score based on the current stats.
	/// </summary>
	private void UpdateScore ()
	{
		// The score only updates while a run is live and the player is neither dying nor dead, so
		// it freezes at the moment of death.
		if( currentGameState == gameState.playing &&
		    playerController.currentAction != PlayerController.playerAction.dead &&
		    playerController.currentAction != PlayerController.playerAction.dying )
		{
			int multi = _runMultiplier;
			int dist = _currentDistanceRun;
			int coins = _currentCoins;
			int star1count = _StarLevel1Count;
			int star2count = _StarLevel2Count;
			int star3count = _StarLevel3Count;
			int coins100count = _normalCoinsCollected / 100;
			int powerupcount = numPowerupsCollected;
			
			// Example at x2: 1200 m, 300 coins (1500), one star 1 (1000), 250 normal coins (2 ×
			// 500 = 1000) and 4 powerups (100) give a base of 4800 and a score of 9600.
			_currentScore = multi * (dist + coins * 5 + comboGetBonusScore[1] * star1count + comboGetBonusScore[2] * star2count + comboGetBonusScore[3] * star3count + 500 * coins100count + 25 * powerupcount);
		}
	}
	
	private void checkBackBtnClicked ()
	{
		// Checked every frame through Update. Escape is ignored while a run is being played; the
		// pause button handles that.
		if (Input.GetKeyDown (KeyCode.Escape) && currentGameState != gameState.playing)
		{
			switch( _Instance.currentGameState )
			{
				case GameController.gameState.startMenu:
					// Seconds since the stored first login. DateTime.Parse throws on text it can't
					// read, so checkSecondDay must already have stored a date, which Start and
					// OnApplicationPause make sure of. Inside the window the first quit
					// description is shown, otherwise the second.
					float timeDif = (float)(TimeManager.GetCurrentDateTime() - DateTime.Parse(PlayerData.firstTimeLoginDate)).TotalSeconds;
					if(timeDif > 0 && timeDif < 177280)
					{
						Muneris.DisplayAlert(AppConfigController.GetCurrentAppConfig().quitAppTitle, AppConfigController.GetCurrentAppConfig().quitAppDesc1, new MunerisAlertDelegate(), AppConfigController.GetCurrentAppConfig().quitAppConfirmText, AppConfigController.GetCurrentAppConfig().quitAppCancelText);
					}
					else
					{
						Muneris.DisplayAlert(AppConfigController.GetCurrentAppConfig().quitAppTitle, AppConfigController.GetCurrentAppConfig().quitAppDesc2, new MunerisAlertDelegate(), AppConfigController.GetCurrentAppConfig().quitAppConfirmText, AppConfigController.GetCurrentAppConfig().quitAppCancelText);
					}
					break;
					
				// The shop is closed before the main menu rebuilds the character.
				case GameController.gameState.characterStore:
					_Instance.characterShopController.enableShop (false);
					_Instance.guiEvent (GuiEvents.GuiEventType.MainMenu);
					break;

				case GameController.gameState.IAP:
					_Instance.guiEvent (GuiEvents.GuiEventType.ToPreviousState);
					break;

				case GameController.gameState.stats:
					_Instance.guiEvent (GuiEvents.GuiEventType.Options);
					break;

				case GameController.gameState.pauseMenu:
					_Instance.guiEvent (GuiEvents.GuiEventType.Resume);
					break;
				case GameController.gameState.missionReport:
					//do nothing, forcing user to continue
					break;

				// Declining the continue ends the run on the mission report, which banks its stats.
				case GameController.gameState.askForContinue:
					_Instance.guiEvent (GuiEvents.GuiEventType.MissionReport);
					break;
					
				default:
					_Instance.guiEvent (GuiEvents.GuiEventType.MainMenu);
					break;
			}
		}
	}

	/// <summary>
	/// Turns a pickup into coin value. One, Two and Three add 1, 2 and 3; with a magnet at level 5
	/// the value is tripled, at 3 or 4 doubled. A Three coin under a level-4 magnet adds 6.
	/// </summary>
	public void coinEvent (CoinController.CoinValue coinValue, Vector3 worldPos)
	{
		int coinPlus = 0;
		
		if (coinValue == CoinController.CoinValue.One)
			coinPlus = 1;
		if (coinValue == CoinController.CoinValue.Two)
			coinPlus = 2;
		if (coinValue == CoinController.CoinValue.Three)
			coinPlus = 3;
		
		if (playerController.magnetActive)
		{
			if (PowerupMagnet == 5)
			{
				coinPlus *= 3;
			}
			else if (PowerupMagnet >= 3)
			{
				coinPlus *= 2;
			}
		}

		_currentCoins += coinPlus;
		_normalCoinsCollected += coinPlus;
		// Counts pickups, so a doubled Three coin adds 6 to the totals but only 1 here.
		_numCoinsCollectedInThisRound++;


		// The fly-off visual is wrapped so that a failure there skips only the visual; the combo
		// and bar updates below still run.
		try 
		{
			// With a magnet active the flyer starts at the player rather than at the coin, since
			// magnet coins are pulled to the player.
			Vector3 pos = Camera.mainCamera.WorldToViewportPoint(playerController.magnetActive? playerController.rootTransform.position : worldPos);
			
			pos.z = 0;
			Vector3 flyerScreenPos = ui_GAME_Camera.ViewportToWorldPoint (pos);	
			flyerScreenPos.z = 0;
			
			// The index moves before use and wraps at the list size, so with 3 sprites the pickups
			// use 1, 2, 0, 1 and so on, reusing the oldest flyer.
			_flyOffCoinIndex ++;
			if( _flyOffCoinIndex == flyOffCoins.Count ) 
			{
				_flyOffCoinIndex = 0;
			}
			flyOffCoins[_flyOffCoinIndex].transform.position = flyerScreenPos;
			
			if (coinValue == CoinController.CoinValue.One)
			{
				flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l";
				flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(60,60,1);
			}
			
			if (coinValue == CoinController.CoinValue.Two)
			{
				flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l2";
				flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(100,80,1);
			}
			
			if (coinValue == CoinController.CoinValue.Three)
			{
				flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l3";
				flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(100,80,1);
			}
			
			flyOffCoinsTweenColor[_flyOffCoinIndex].Reset();
			flyOffCoinsButtonTween[_flyOffCoinIndex].Play(true);
		} 
		catch (Exception)
		{

		}

		// Only one branch can fire per coin. The counter is set to 0, not reduced, so overshoot is
		// dropped: at 398 towards 400, a Three coin reaches 401, earns star 1 and starts again
		// from 0.
		_coinsToNextStarSegment += coinPlus;
		
		// Level 3 is tested first so it repeats: every further 1200 earns another star 3 without
		// changing the level.
		if (_coinsToNextStarSegment >= comboBonusRequirement[3] && _starSegmentLevel == 3)
		{
			_coinsToNextStarSegment = 0;
			_StarLevel3Count ++;
			starUpgradeEff();
			playerController.audio.PlayOneShot(audioStar3);
		}
		else if (_coinsToNextStarSegment >= comboBonusRequirement[3] && _starSegmentLevel == 2)
		{
			_coinsToNextStarSegment = 0;
			_starSegmentLevel = 3;
			_StarLevel3Count ++;
			starUpgradeEff();
			playerController.audio.PlayOneShot(audioStar3);
		}
		else if (_coinsToNextStarSegment >= comboBonusRequirement[2] && _starSegmentLevel == 1)
		{
			_coinsToNextStarSegment = 0;
			_starSegmentLevel = 2;
			_StarLevel2Count ++;
			starUpgradeEff();
			playerController.audio.PlayOneShot(audioStar2);
		}
		else if (_coinsToNextStarSegment >= comboBonusRequirement[1] && _starSegmentLevel == 0)
		{
			_coinsToNextStarSegment = 0;
			_starSegmentLevel = 1;
			_StarLevel1Count ++;
			starUpgradeEff();
			playerController.audio.PlayOneShot(audioStar1);
		}
		
		// The bar shows progress towards the next star: 200 of 400 at level 0 gives 0.5. At levels
		// 2 and 3 the target is 1200.
		float barMax = 100;
		if (_starSegmentLevel == 0) barMax = comboBonusRequirement[1];
		if (_starSegmentLevel == 1) barMax = comboBonusRequirement[2];
		if (_starSegmentLevel >= 2) barMax = comboBonusRequirement[3];
		coinsBar.sliderValue = _coinsToNextStarSegment / barMax;
		
		coinSliderBarEffTimeRemain = 0.5f;
	}

	/// <summary>
	/// go_StarUpgradeEff and comboGetBonusScore are indexed by the new level, 1 to 3, so the effect
	/// array needs at least four entries. The combo label is reset to opaque white and its tweens
	/// restart from the beginning.
	/// </summary>
	private void starUpgradeEff()
	{
		if(_starSegmentLevel >0)
		{
			GameObject starUpgradeEff = (GameObject)Instantiate(go_StarUpgradeEff[_starSegmentLevel]);
			starUpgradeEff.transform.parent = tran_StarUpgrade;
			starUpgradeEff.transform.localPosition = Vector3.zero;

			uiLabel_ComboSoreAdd.color = new Color(1,1,1,1);
			uiLabel_ComboSoreAdd.text = "+" + comboGetBonusScore[_starSegmentLevel];
			tc_ComboScoreAdd.Reset();
			tt_ComboScoreAdd.Reset();
			ts_ComboScoreAdd.StopAllCoroutines();
			ts_ComboScoreAdd.Reset();
			uibt_ComboScoreAdd.Play(true);
		}
	}

	/// <summary>
	/// Every powerup counts towards numPowerupsCollected (25 points each before the multiplier) and
	/// is passed on to the player.
	/// </summary>
	public void powerupEvent (PowerupsController.PowerupType powerupType)
	{
		numPowerupsCollected ++;
		playerController.pickPowerup (powerupType);
		
		if (powerupType == PowerupsController.PowerupType.MegaCoin)
		{
			// MegaCoin adds 50 plus 25 per level above 1, so level 3 adds 100. Any other level
			// adds nothing. The bonus goes to _currentCoins only, not to the star combo.
			if (PowerupMagaCoin == 1) _currentCoins += 50;
			if (PowerupMagaCoin == 2) _currentCoins += 75;
			if (PowerupMagaCoin == 3) _currentCoins += 100;
			if (PowerupMagaCoin == 4) _currentCoins += 125;
			if (PowerupMagaCoin == 5) _currentCoins += 150;
		}
		if (powerupType == PowerupsController.PowerupType.Invisible)
		{
			// Both invisibility types show the same icon and reset its countdown flash; only the
			// flag passed to the player differs.
			playerController.makeInvisible (true);
			puInvis.gameObject.SetActiveRecursively (true);
			resetInvi();
		}
		if (powerupType == PowerupsController.PowerupType.ShortInvisible)
		{
			playerController.makeInvisible (false);
			puInvis.gameObject.SetActiveRecursively (true);
			resetInvi();
		}
		if (powerupType == PowerupsController.PowerupType.Boost)
		{
			playerController.startBoost ();
			puBoost.gameObject.SetActiveRecursively (true);
			resetBoost();
		}
		if (powerupType == PowerupsController.PowerupType.Magnet)
		{
			playerController.startMagnet ();
			puMagnet.gameObject.SetActiveRecursively (true);
			resetMagnet();
		}
	}

	/// <summary>
	/// Handles player events raised by the PlayerController event that initialise subscribes to.
	/// </summary>
	public void playerEvent (PlayerController.playerEventType eventType, PlayerController player)
	{
		if (eventType == PlayerController.playerEventType.playerDied) 
		{
			// Scenes that allow a continue go to the continue dialog first; the others end the run
			// straight away.
			if( GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canContinue )
			{
				changeGameState(gameState.askForContinue);
			}
			else
			{
				toMissionReport();
			}
			
			SetGUIStates();
		}
		
		if (eventType == PlayerController.playerEventType.CellMessage)
		{
			_cellMessage = playerController.currentCell.cellMessage;
			_cellMessageFade = 1;
		}
		
		if (eventType == PlayerController.playerEventType.stateChange) 
		{
			// The distance is sampled here, so _currentDistanceRun (used for score, stats and the
			// pause and game over panels) only changes when the player changes state.
			_currentDistanceRun = playerController.distanceTravelled;
		}
		
		// A stumble drops the combo back to level 0 and empties the bar; stars already earned stay
		// counted.
		if (eventType == PlayerController.playerEventType.playerStumbled)
		{
			_coinsToNextStarSegment = 0;
			_starSegmentLevel = 0;
			resetCoinSliderBar();
			numStumbles ++;
		}
	}

	private void resetCoinSliderBar()
	{
		coinsBar.sliderValue = 0;
	}

	public void changeGameState (gameState gs)
	{
		Debug.Log("Change gamestate to: " + gs);
		currentGameState = gs;
		
		// Cage audio plays only on the title, in the character store, during the opening and while
		// playing.
		cageController.turnOnAudio( (currentGameState == gameState.opening ||
		                             currentGameState == gameState.playing ||
		                             currentGameState == gameState.characterStore ||
		                             currentGameState == gameState.startMenu)? true : false );
	}

	/// <summary>
	/// _numOfThemePerGame counts theme changes in the current run for analytics. _nextThemeName
	/// stays set after the first theme change so that Pause and Resume can manage the theme title.
	/// </summary>
	private int _numOfThemePerGame;
	private int _numOfRunPerSession;
	private string _deathMessageKey = "gameover_generic_1";
	private string _nextThemeName = string.Empty;

	/// <summary>
	/// Runs as a coroutine started by TapToStart. The two waits keep the game in the opening state
	/// for one second while the start animations play, before anything is reset.
	/// </summary>
	private IEnumerator prepareRun ()
	{
		_numGamesPlayed ++;
		_isPreparingRun = true;

		// lift up the mission button
		missionButton.transform.localPosition = new Vector3(-300,115,0);

		//wait for character animation
		yield return new WaitForSeconds(0.2f);
		
		// openinig effect
		Instantiate(p_openingEffect, playerController.transform.position, playerController.transform.rotation);
		//wait for tunnel animation
		yield return new WaitForSeconds(0.8f);
		
		// Missions achieved in the previous run are cleared before this run can add new ones.
		missions.accomplishedThisRun.Clear();
		
		dialogInfo_ChangeTheme.transform.position = tt_changeTheme.from.position;
		
		// Powerup levels are fixed for this run from this point on.
		UpdateSnapshotPowerups ();

		RoadTutorialController.SaveTutorialsDone();

		// The road resets before the player and the camera, matching the order initialise keeps
		// for the first run.
		road.reset ();
		input.init ();
		playerController.reset ();
		gameCamera.reset ();
		powerups.reset ();
		chaserController.reset ();
		
		playerController.playRandomAnimation (playerController.clipsRun);
		
		// set the base multiplier from any enabled missions they have already completed
		_runMultiplier = currentMultiplier;
		
		_currentCoins = 0;
		_currentScore = 0;
		_currentDistanceRun = 0;
		_normalCoinsCollected = 0;
		_coinsToNextStarSegment = 0;
		_starSegmentLevel = 0;
		_StarLevel1Count = 0;
		_StarLevel2Count = 0;
		_StarLevel3Count = 0;
		_ahead1000Visible = 0;
		_ahead2500Visible = 0;
		isAheadUsed = false;
		numResurrectUsed = 0;
		numStumbles = 0;
		numPowerupsCollected = 0;
		_numCoinsCollectedInThisRound = 0;
		_isFadingInMusic = false;
		_isFadingOutMusic = false;
		_numOfThemePerGame = 0;
		// Only OnApplicationPause resets this session count.
		_numOfRunPerSession ++;
		uiLabel_ComboSoreAdd.text = string.Empty;
		
		topScoreLabelInGame.text = PlayerData.highestScore.ToString ();
		gameCamera.camMode = CameraController.cameraMode.game;
		gameCamera.targetTransform = playerController.transform;
		
		// The state becomes playing before SetGUIStates, so the HUD and input are turned on.
		changeGameState (gameState.playing);
		SetGUIStates ();

		audio.volume = PlayerData.settingsMusicVolume;
		audio.clip = musicGame[0];
		audio.Play();
		
		// The powerup icons go back to white with no flash, then are hidden until a powerup is
		// picked up.
		resetMagnet();
		resetInvi();
		resetBoost();
		
		puBoost.gameObject.SetActiveRecursively (false);
		puInvis.gameObject.SetActiveRecursively (false);
		puMagnet.gameObject.SetActiveRecursively (false);
		
		for( int i = 0; i < flyOffCoins.Count; i++ )
		{
			// Flyers are parked off screen so none from the last run is seen.
			flyOffCoins[i].transform.localPosition = new Vector3 (50, 750, 1);
		}
		
		_lastAchievedMission = MissionsController.MissionList.NONE;
		missions.checkNonGameplayMissions();
		
		// setupUtils needs the reset player controller because it switches the wings, helmet,
		// shield and boots on it.
		setupUtils();
		_isPreparingRun = false;

		// Roads Tutorial
		yield return new WaitForSeconds(2f);
		// Waits two more seconds, then shows the first road tutorial if it hasn't been shown.
		RoadTutorialController.TriggerTutorialIfNotShownYet(0, RoadCell.cellDirection.north);
	}

	public void guiEvent (GuiEvents.GuiEventType guiEventType)
	{
		// While a popup is open every GUI event is dropped, including the nested calls some cases
		// below make.
		if (_isPopUp)
		{
			return;
		}

		switch (guiEventType)
		{
			case GuiEvents.GuiEventType.Restart:
				// Goes through the main menu reset first, then ends in the game over state with
				// isRestartingGame set.
				if( particleOnCam )
				{
					Destroy (particleOnCam);
				}
				FlurryController.LogEvent ("@ Restart Game");
				guiEvent(GuiEvents.GuiEventType.MainMenu);
				guiEvent(GuiEvents.GuiEventType.GameOver);
				break;
				
			case GuiEvents.GuiEventType.TapToStart:
				FlurryController.LogEvent ("Run Start");
				FlurryController.LogEvent ("Run With Character", "Character", PlayerData.currentCharacter.ToString ());
				FlurryController.LogEvent ("@ Start Game");
				// A second tap still sets the opening state below, but it doesn't start a second
				// prepareRun.
				if (!_isPreparingRun)
				{
					playerController.playAnimation ("active_0");
					chaserController.animation.CrossFade("active_0");
					cageController.playActive();
					StartCoroutine(prepareRun());
				}				
				
				coinsBar.sliderValue = 0;
				
				// Resetting the continue count brings the continue price back to its base for the
				// new run.
				_continuousTimes = 0;
				isRestartingGame = false;
				changeGameState (gameState.opening);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.Continue:
				clickedContinue();
				break;
				
			case GuiEvents.GuiEventType.MissionReport:
				toMissionReport();
				break;
				
			// Passing through MainMenu rebuilds the character from PlayerData.currentCharacter
			// before the run starts.
			case GuiEvents.GuiEventType.CharStoreToStart:
				FlurryController.LogEvent ("@ Char Store to Game");
				guiEvent(GuiEvents.GuiEventType.MainMenu);
				guiEvent (GuiEvents.GuiEventType.TapToStart);
				break;
				
			case GuiEvents.GuiEventType.MainMenu:
				// Leaving is refused while the daily bonus is being collected;
				// onFinishGetBonusGift returns to the menu when that ends.
				if( currentGameState == gameState.dailyBonus && dailyBonusController.gettingBonus)
				{
					return;
				}		

				if(isShowingMap)
				{
					StopCoroutine("disableThemeTitle");
					StartCoroutine("disableThemeTitle", 0f);
				}

				// A new character is created each time the menu is entered, so a character picked
				// in the store is in place for the next run.
				road.reset();
				createCharacter ();
				playerController.reset();
				chaserController.reset();
				gameCamera.reset ();
				facebookRankingController.resetFBFDScore ();
				
				chaserController.animation.Stop();
				chaserController.animation.CrossFade("standby_0");
				cageController.playIdle();
				
				gameCamera.targetTransform = defaultCamTarget;
				gameCamera.camMode = CameraController.cameraMode.title;

				if( currentGameState == gameState.pauseMenu )
				{
					// Leaves the title clip loaded but not playing.
					audio.clip = musicTitle;
					audio.Play();
					audio.Stop();
				}

				FlurryController.LogEvent("@ Title Screen");				
				changeGameState (gameState.startMenu);
				SetGUIStates ();
				break;

			case GuiEvents.GuiEventType.Pause:
				// When a theme title has been shown this run, its pending hide and the map label
				// coroutines are stopped so they don't run behind the pause menu.
				if( _nextThemeName != string.Empty )
				{
					StopCoroutine("disableThemeTitle");
					StopCoroutine("setStageGetCoins");
					StopCoroutine("setDistanceLabel");
				}
				
				FlurryController.LogEvent ("@ Pause Game");
				changeGameState (gameState.pauseMenu);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.Resume:
				// The theme title is shown again after a pause, or hidden after 1.5 seconds when
				// the map is showing.
				if( _nextThemeName != string.Empty )
				{
					if(!isShowingMap)
					{
						enableThemeTitle( _nextThemeName );
					}
					else
					{
						StartCoroutine("disableThemeTitle", 1.5f);
					}					
				}

				FlurryController.LogEvent ("@ Resume Game");
				changeGameState (gameState.playing);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.Options:
				FlurryController.LogEvent ("@ To Options Page");
				changeGameState (gameState.options);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.Mission:
				FlurryController.LogEvent ("@ To Mission Page");
				changeGameState (gameState.missions);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.Privacy:
				FlurryController.LogEvent ("@ Privacy Link");
				Application.OpenURL(AppConfigController.GetCurrentAppConfig().privacyPolicyLink);
				break;
				
			case GuiEvents.GuiEventType.Store:
				FlurryController.LogEvent ("@ To Store");
				changeGameState (gameState.store);
				SetGUIStates ();
				break;

			case GuiEvents.GuiEventType.IAP:
				// The state is pushed only when it isn't already on the stack; notEnoughCoins is
				// left out because showNotEnoughCoins has already pushed the state before it.
				if( !_previousIAPRoutineState.Contains(currentGameState) && currentGameState != gameState.notEnoughCoins )
				{
					_previousIAPRoutineState.Add(currentGameState);
				}
				
				if( currentGameState == gameState.characterStore && OnInPurchaseDialogFromCharStore != null )
				{
					OnInPurchaseDialogFromCharStore();
				}
				
				FlurryController.LogEvent ("@ To In App Purchase");
				changeGameState (gameState.IAP);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.GameOver:
				FlurryController.LogEvent ("@ Game Over Page");
				isRestartingGame = true;
				changeGameState (gameState.gameOver);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.Stats:
				FlurryController.LogEvent ("@ To Stats Page");
				changeGameState (gameState.stats);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.PostScoreFB:
				FlurryController.LogEvent ("@ Share Score in FaceBook");
				Debug.Log("Share Score in FaceBook");
				if(SocialNetworkingController.IsLoggedIn())
				{
					shareScoreToFB();
				}
				else
				{
					// Removing before adding keeps one subscription, however many times share is
					// tapped while logged out.
					FacebookManager.sessionOpenedEvent -= loginSucceededEvent;
					FacebookManager.sessionOpenedEvent += loginSucceededEvent;
					SocialNetworkingController.loginWithRequestedPermissions(new string[]{"publish_actions"});
				}
				break;
				
			case GuiEvents.GuiEventType.CharacterStore:
				FlurryController.LogEvent ("@ To Char Store");
				changeGameState (gameState.characterStore);
				gameCamera.camMode = CameraController.cameraMode.characterStore;
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.LeaderBoard:
				FlurryController.LogEvent ("@ To Leaderboard");
				changeGameState (gameState.leaderboard);
				SetGUIStates ();
				break;

			case GuiEvents.GuiEventType.Facebook:
				FlurryController.LogEvent ("@ To Facebook Rank List");
				changeGameState (gameState.facebookList);
				SetGUIStates ();
				break;

			case GuiEvents.GuiEventType.ToPreviousState:
				// Expects at least one entry on the stack. The nested guiEvent call changes the
				// state before the entry is removed. When the last entry is any other state,
				// nothing happens and it stays on the stack.
				if( _previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.startMenu )
				{
					FlurryController.LogEvent ("@ IAP Back Title Screen");
					guiEvent (GuiEvents.GuiEventType.MainMenu);
					_previousIAPRoutineState.RemoveAt( Mathf.Max( _previousIAPRoutineState.Count-1, 0 ) );
				}
				else if( _previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.store )
				{
					FlurryController.LogEvent ("@ IAP Back Store");
					guiEvent (GuiEvents.GuiEventType.Store);
					_previousIAPRoutineState.RemoveAt( Mathf.Max( _previousIAPRoutineState.Count-1, 0 ) );
				}
				else if( _previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.characterStore )
				{
					FlurryController.LogEvent ("@ IAP Back Char Store");
					guiEvent (GuiEvents.GuiEventType.CharacterStore);
					_previousIAPRoutineState.RemoveAt( Mathf.Max( _previousIAPRoutineState.Count-1, 0 ) );
				}
				else if( _previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.gameOver )
				{
					FlurryController.LogEvent ("@ IAP Back Game Over");
					guiEvent (GuiEvents.GuiEventType.GameOver);
					_previousIAPRoutineState.RemoveAt( Mathf.Max( _previousIAPRoutineState.Count-1, 0 ) );
				}
				break;

			case GuiEvents.GuiEventType.DailyBonus:
				FlurryController.LogEvent ("@ To Daily Bonus Page");
				changeGameState (gameState.dailyBonus);
				SetGUIStates ();
				break;
				
			case GuiEvents.GuiEventType.BackMenuFromCharacterStore:
				// Clears the restart flag before the main menu is rebuilt.
				if (isRestartingGame)
				{
					isRestartingGame = false;
				}

				guiEvent (GuiEvents.GuiEventType.MainMenu);
				FlurryController.LogEvent ("@ Back Title Screen From Char Store");
				break;
				
			case GuiEvents.GuiEventType.BackMenuFromGameOver:
				if (isRestartingGame)
				{
					isRestartingGame = false;
				}

				guiEvent (GuiEvents.GuiEventType.MainMenu);
				FlurryController.LogEvent ("@ Back Title Screen From Game Over Page");
				break;
		}
	}

	/// <summary>
	/// One-shot handler: it removes itself, and it shares the score only if the game over screen is
	/// still current.
	/// </summary>
	private void loginSucceededEvent()
	{
		FacebookManager.sessionOpenedEvent -= loginSucceededEvent;
		if(currentGameState == gameState.gameOver)
		{
			shareScoreToFB();
		}
	}

	private void shareScoreToFB()
	{
		SocialNetworkingController.showPostMessageDialogWithOptions(
			AppConfigController.GetCurrentAppConfig().facebookPostPicPath,
			AppConfigController.GetCurrentAppConfig().facebookPostName,
			AppConfigController.GetCurrentAppConfig().facebookPostLinkToImage,
			"I scored " + _currentScore + " in " + AppConfigController.GetCurrentAppConfig().facebookPostName + "!");
	}

	/// <summary>
	/// Called after each state change. Every panel gets a show or hide for the current state, so
	/// hidden panels replay their hide tween on each call.
	/// </summary>
	private void SetGUIStates ()
	{
		enableUIGame (currentGameState == gameState.playing);
		enableFacebookDialog( currentGameState == gameState.facebookList );
		enableTitleScreen (currentGameState == gameState.startMenu);
		enableIAPDialog (currentGameState == gameState.IAP);
		enableMissionReportDialog (currentGameState == gameState.missionReport);
		enableMissionDialog (currentGameState == gameState.missions);
		enableOptionsDialog (currentGameState == gameState.options);
		enableStatsDialog (currentGameState == gameState.stats);
		enablePauseDialog (currentGameState == gameState.pauseMenu);
		enableStoreDialog (currentGameState == gameState.store);
		enableGameOverDialog (currentGameState == gameState.gameOver);
		enableDailyBonusDialog (currentGameState == gameState.dailyBonus);
		enableNotEnoughCoinsDialog (currentGameState == gameState.notEnoughCoins);

		// The continue dialog is touched only in scenes that allow continuing.
		if( GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canContinue )
		{
			enableContinueDialog (currentGameState == gameState.askForContinue);
		}

		characterShopController.enableShop (currentGameState == gameState.characterStore);

		if( currentGameState == gameState.IAP )
		{
			// The IAP view is set up each time the IAP state is entered.
			iapViewController.Init();
		}
	
		if( currentGameState == gameState.playing )
		{
			input.activeInputControlRelated();
		}
		
		// Powerup icons, flashes and utility buttons follow the player's current state, so they
		// come back correctly after a pause or a continue.
		if( playerController )
		{
			puMagnet.transform.gameObject.SetActiveRecursively( playerController.magnetActive );
			puInvis.transform.gameObject.SetActiveRecursively( playerController.isInvisible );
			puBoost.transform.gameObject.SetActiveRecursively( playerController.isBoosting );

			tc_Magnet.enabled = playerController.magnetActive;
			tc_Invis.enabled = playerController.isInvisible;
			tc_Boost.enabled = playerController.isBoosting;

			buttonBoost1000.transform.gameObject.SetActiveRecursively( _ahead1000Visible > 0 && !isAheadUsed );
			buttonBoost2500.transform.gameObject.SetActiveRecursively( _ahead2500Visible > 0 && !isAheadUsed );

			buttonResurrect.transform.gameObject.SetActiveRecursively(PlayerData.utilsResurrect > 0 && !playerController.angelWings.active);
		}

		// Ads are loaded or closed to match the state just entered.
		enableAd();

		FlurryController.LogEvent ("@ " + currentGameState);
	}

	/// <summary>
	/// Saves the finished run into PlayerData. toMissionReport runs it once per run.
	/// </summary>
	private void updateStats ()
	{
		PlayerData.totalGames ++;
		PlayerData.availableCoins += _currentCoins;
		PlayerData.totalCoins += _currentCoins;
		
		if (_currentCoins > PlayerData.mostCoins) 
		{
			PlayerData.mostCoins = _currentCoins;
		}
		
		if (_currentScore > PlayerData.highestScore) 
		{
			PlayerData.highestScore = _currentScore;

			// When posting the new best score doesn't succeed, it is kept as pending so
			// onFBLoggedIn can post it later.
			if(!FBLeaderboardController.GetInstance().postScore(_currentScore))
			{
				PlayerData.pendToPostHighestScore = _currentScore;
			}

			PlayGameServices.submitScore(
				GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().leaderBoardID,
				_currentScore);
		}
		
		if (_currentDistanceRun > PlayerData.longestRun) 
		{
			PlayerData.longestRun = _currentDistanceRun;
		}
		
		PlayerData.totalDistance += _currentDistanceRun;
		
		// The run multiplier includes missions achieved during the run.
		if (_runMultiplier > PlayerData.highestMultiplier) 
		{
			PlayerData.highestMultiplier = _runMultiplier;
		}
	}

	private string getDeathReasonDescriptionKey ()
	{
		// Random.Range with ints excludes the upper bound, so i is 1 to 4. Any death reason
		// without a case falls through to the generic key.
		int i = UnityEngine.Random.Range (1, 5);
		switch (playerController.deathReason)
		{
			case PlayerController.playerCollisionResult.hitBomb:
				if (i == 1)
					return "Bang! and the bird is gone.";
				if (i == 2)
					return "My legs! I can't feel my legs!";
				if (i == 3)
					return "Ouch.";
				if (i == 4)
					return "Jump or lean to avoid bombs!";
				break;
			
			case PlayerController.playerCollisionResult.noDuck:
				if (i == 1)
					return "gameover_noDuck_1";
				if (i == 2)
					return "gameover_noDuck_2";
				if (i == 3)
					return "gameover_noDuck_3";
				if (i == 4)
					return "gameover_noDuck_4";
				break;
			
			case PlayerController.playerCollisionResult.noJumpGap:
				if (i == 1)
					return "gameover_noJumpGap_1";
				if (i == 2)
					return "gameover_noJumpGap_2";
				if (i == 3)
					return "gameover_noJumpGap_3";
				if (i == 4)
					return "gameover_noJumpGap_4";
				break;
			
			case PlayerController.playerCollisionResult.noJumpGapAlmost:
				if (i == 1)
					return "gameover_noJumpGapAlmost_1";
				if (i == 2)
					return "gameover_noJumpGapAlmost_2";
				if (i == 3)
					return "gameover_noJumpGapAlmost_3";
				if (i == 4)
					return "gameover_noJumpGapAlmost_4";
				break;
			
			case PlayerController.playerCollisionResult.noJumpObstacle:
				if (i == 1)
					return "gameover_noJumpObstacle_1";
				if (i == 2)
					return "gameover_noJumpObstacle_2";
				if (i == 3)
					return "gameover_noJumpObstacle_3";
				if (i == 4)
					return "gameover_noJumpObstacle_4";
				break;
			
			case PlayerController.playerCollisionResult.noLean:
				if (i == 1)
					return "gameover_noLean_1";
				if (i == 2)
					return "gameover_noLean_2";
				if (i == 3)
					return "gameover_noLean_3";
				if (i == 4)
					return "gameover_noLean_4";
				break;

			case PlayerController.playerCollisionResult.noTurn:
				if (i == 1)
					return "gameover_noTurn_1";
				if (i == 2)
					return "gameover_noTurn_2";
				if (i == 3)
					return "gameover_noTurn_3";
				if (i == 4)
					return "gameover_noTurn_4";
				break;
		}
		
		return "gameover_generic_1";
	}

	/// <summary>
	/// Random.Range(0, 2) with ints returns 0 or 1, so each picture is chosen half the time, with
	/// its own size.
	/// </summary>
	private void getRandomDeathPic()
	{
		int i = UnityEngine.Random.Range (0, 2);
		if (i == 0)
		{
			gameOverDeathPic.spriteName = "UI_gameover_pic_19_color";
			gameOverDeathPic.transform.localScale = new Vector3(524,288,1);
		}
		else if (i == 1)
		{
			gameOverDeathPic.spriteName = "UI_gameover_pic_20_color";
			gameOverDeathPic.transform.localScale = new Vector3(286,271,1);
		}
	}

	private void enableUIGame (bool b)
	{
		ui_GAME.SetActiveRecursively (b);
	}

	/// <summary>
	/// Dragging is turned off at once when the panel is hidden; enableIAPDragging turns it back on.
	/// Stopping the named coroutine before starting it again means that after rapid state changes
	/// only the last request is applied.
	/// </summary>
	private void enableIAPDialog (bool b)
	{
		if( b == false )
		{
			uiDraggableCam_IAP.momentumAmount = 0;
			uiDraggableCam_IAP.enabled = false;
		}
		StopCoroutine("iapDialogTransition");
		StartCoroutine("iapDialogTransition", b);
	}

	private IEnumerator iapDialogTransition (bool b)
	{
		// Waits one frame before showing or hiding.
		yield return null;

		if (b)
		{
			ui_IAP.SetActiveRecursively (true);
			dialogInfo_IAP.uib_Display.Play(true);
			dialogInfo_IAPSelection.uib_Display.Play(true);
			// The offer wall button is shown only when offers are available.
			ui_offerWallBtn.SetActiveRecursively(Muneris.HasOffers());
		}
		else
		{
			dialogInfo_IAP.uib_Hide.Play (true);
			dialogInfo_IAPSelection.uib_Hide.Play (true);
		}
	}

	public void enableIAPDragging()
	{
		uiDraggableCam_IAP.momentumAmount = 35;
		uiDraggableCam_IAP.enabled = true;
	}

	public void disableIAPDialog()
	{
		ui_IAP.SetActiveRecursively (false);
	}

	/// <summary>
	/// Same transition pattern as the IAP panel: dragging stops at once and the show or hide runs a
	/// frame later.
	/// </summary>
	private void enableMissionReportDialog (bool b)
	{
		if( b == false )
		{
			uiDraggableCam_MissionReport.momentumAmount = 0;
			uiDraggableCam_MissionReport.enabled = false;
		}
		StopCoroutine("missionReportDialogTransition");
		StartCoroutine("missionReportDialogTransition", b);
	}
	
	private IEnumerator missionReportDialogTransition (bool b)
	{
		yield return null;
		
		if (b)
		{
			ui_MISSIONREPORT.SetActiveRecursively (true);
			dialogInfo_MissionReport.uib_Display.Play(true);
			dialogInfo_MissionReportSelection.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_MissionReport.uib_Hide.Play (true);
			dialogInfo_MissionReportSelection.uib_Hide.Play (true);
		}
	}
	
	public void enableMissionReportDragging()
	{
		uiDraggableCam_MissionReport.momentumAmount = 35;
		uiDraggableCam_MissionReport.enabled = true;
	}

	public void disableMissionReportDialog()
	{
		ui_MISSIONREPORT.SetActiveRecursively (false);
	}

	/// <summary>
	/// Same transition pattern as the IAP panel, for the missions list.
	/// </summary>
	private void enableMissionDialog (bool b)
	{
		if( b == false )
		{
			uiDraggableCam_Missions.momentumAmount = 0;
			uiDraggableCam_Missions.enabled = false;
		}
		StopCoroutine("missionDialogTransition");
		StartCoroutine("missionDialogTransition", b);
	}

	private IEnumerator missionDialogTransition (bool b)
	{
		yield return null;

		if (b)
		{
			ui_MISSIONS.SetActiveRecursively (true);
			dialogInfo_Mission.uib_Display.Play(true);
			dialogInfo_MissionSelection.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_Mission.uib_Hide.Play (true);
			dialogInfo_MissionSelection.uib_Hide.Play (true);
		}
	}

	public void enableMissionDragging()
	{
		uiDraggableCam_Missions.momentumAmount = 35;
		uiDraggableCam_Missions.enabled = true;
	}

	public void disableMissionDialog()
	{
		ui_MISSIONS.SetActiveRecursively (false);
	}

	/// <summary>
	/// Same transition pattern as the IAP panel, for the options panel.
	/// </summary>
	private void enableOptionsDialog (bool b)
	{
		if( b == false )
		{
			uiDraggableCam_Options.momentumAmount = 0;
			uiDraggableCam_Options.enabled = false;
		}
		StopCoroutine("optionsDialogTransition");
		StartCoroutine("optionsDialogTransition", b);
	}

	private IEnumerator optionsDialogTransition (bool b)
	{
		yield return null;

		if (b)
		{
			ui_OPTIONS.SetActiveRecursively (true);
			// The ui_OptionsGC object is turned off each time options opens.
			ui_OptionsGC.SetActiveRecursively(false);
			dialogInfo_Options.uib_Display.Play(true);
			dialogInfo_OptionsSelection.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_Options.uib_Hide.Play (true);
			dialogInfo_OptionsSelection.uib_Hide.Play (true);
		}
	}
	
	public void enableOptionsDragging()
	{
		uiDraggableCam_Options.momentumAmount = 35;
		uiDraggableCam_Options.enabled = true;
	}

	public void disableOptions()
	{
		ui_OPTIONS.SetActiveRecursively (false);
	}

	/// <summary>
	/// Unlike the scrolling panels, pause shows and hides in the same frame, with no coroutine.
	/// </summary>
	private void enablePauseDialog (bool b)
	{
		if (b)
		{
			ui_PAUSE.SetActiveRecursively (true);
			dialogInfo_Pause.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_Pause.uib_Hide.Play (true);
		}
	}

	public void disablePause()
	{
		ui_PAUSE.SetActiveRecursively (false);
	}

	private void enableStatsDialog (bool b)
	{
		if (b)
		{
			ui_STATS.SetActiveRecursively (true);
			dialogInfo_Stats.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_Stats.uib_Hide.Play (true);
		}
	}
	
	public void disableStats()
	{
		ui_STATS.SetActiveRecursively (false);
	}

	/// <summary>
	/// Same transition pattern as the IAP panel, for the store.
	/// </summary>
	private void enableStoreDialog (bool b)
	{
		if( b == false )
		{
			uiDraggableCam_Store.momentumAmount = 0;
			uiDraggableCam_Store.enabled = false;
		}
		StopCoroutine("storeDialogTransition");
		StartCoroutine("storeDialogTransition", b);
	}

	private IEnumerator storeDialogTransition (bool b)
	{
		yield return null;
		
		if (b)
		{
			ui_STORE.SetActiveRecursively (true);
			dialogInfo_Store.uib_Display.Play(true);
			dialogInfo_StoreSelection.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_Store.uib_Hide.Play (true);
			dialogInfo_StoreSelection.uib_Hide.Play (true);
		}
	}

	public void enableStoreDragging()
	{
		uiDraggableCam_Store.momentumAmount = 35;
		uiDraggableCam_Store.enabled = true;
	}
	
	public void disableStore()
	{
		ui_STORE.SetActiveRecursively (false);
	}

	private void enableGameOverDialog (bool b)
	{
		if (b)
		{
			ui_GAMEOVER.SetActiveRecursively (true);
			dialogInfo_GameOver.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_GameOver.uib_Hide.Play (true);
		}
	}

	public void disableGameOver()
	{
		ui_GAMEOVER.SetActiveRecursively (false);
	}

	/// <summary>
	/// The title cameras switch at once in both directions; only the widgets wait for their tweens.
	/// </summary>
	private void enableTitleScreen (bool b)
	{
		if (b)
		{
			ui_TITLE.SetActiveRecursively (true);
			camera_titleCam.enabled = true;
			uiCamera_title.enabled = true;
			
			dialogInfo_TitleScreenBtn.uib_Display.Play(true);
			DialogInfo_TitleScreenTopScore.uib_Display.Play(true);
			dialogInfo_TitleScreenMoreGame.uib_Display.Play(true);
			dialogInfo_TitleScreenTitle.uib_Display.Play(true);

			// The title shows the saved best score, which updateStats may have just raised.
			topScoreLabelInTitle.text = PlayerData.highestScore.ToString();
		}
		else
		{
			camera_titleCam.enabled = false;
			uiCamera_title.enabled = false;
			
			dialogInfo_TitleScreenBtn.uib_Hide.Play (true);
			DialogInfo_TitleScreenTopScore.uib_Hide.Play (true);
			dialogInfo_TitleScreenMoreGame.uib_Hide.Play (true);
			dialogInfo_TitleScreenTitle.uib_Hide.Play (true);
		}
	}

	public void disableTitleScreen()
	{
		ui_TITLE.SetActiveRecursively (false);
	}

	/// <summary>
	/// Same transition pattern as the IAP panel; the ranking controller is initialised each time
	/// the list opens.
	/// </summary>
	private void enableFacebookDialog (bool b)
	{
		if( b == false )
		{
			uiDraggableCam_Facebook.momentumAmount = 0;
			uiDraggableCam_Facebook.enabled = false;
		}
		StopCoroutine("facebookDialogTransition");
		StartCoroutine("facebookDialogTransition", b);
	}
	
	private IEnumerator facebookDialogTransition (bool b)
	{
		yield return null;
		
		if (b)
		{
			ui_FACEBOOK.SetActiveRecursively (true);
			facebookRankingController.Init();
			dialogInfo_Facebook.uib_Display.Play(true);
			dialogInfo_FacebookSelection.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_Facebook.uib_Hide.Play (true);
			dialogInfo_FacebookSelection.uib_Hide.Play (true);
		}
	}
	
	public void enableFacebookDragging()
	{
		uiDraggableCam_Facebook.momentumAmount = 35;
		uiDraggableCam_Facebook.enabled = true;
	}
	
	public void disableFacebookDialog()
	{
		ui_FACEBOOK.SetActiveRecursively (false);
	}

	/// <summary>
	/// The daily bonus page is set up each time the panel is shown.
	/// </summary>
	private void enableDailyBonusDialog(bool b)
	{
		if (b)
		{
			ui_DAILYBONUS.SetActiveRecursively (true);
			dialogInfo_DailyBonus.uib_Display.Play(true);
			initDailyBonusPage();
		}
		else
		{
			dialogInfo_DailyBonus.uib_Hide.Play (true);
		}
	}
	
	public void disableDailyBonusDialog()
	{
		ui_DAILYBONUS.SetActiveRecursively (false);
	}

	private void enableNotEnoughCoinsDialog(bool b)
	{
		if (b)
		{
			ui_NOTENOUGHCOINS.SetActiveRecursively (true);
			dialogInfo_NotEnoughCoins.uib_Display.Play(true);
		}
		else
		{
			dialogInfo_NotEnoughCoins.uib_Hide.Play (true);
		}
	}

	public void disableNotEnoughCoinsDialog()
	{
		ui_NOTENOUGHCOINS.SetActiveRecursively (false);
	}

	/// <summary>
	/// Shows or hides the popup at once, with no tween; ShowPopUP and ClosePopUp set _isPopUp along
	/// with it.
	/// </summary>
	private void enablePopUP(bool b)
	{
		ui_POPUP.SetActiveRecursively (b);
	}

	/// <summary>
	/// In coin mode the price, the owned balance and the button colour are refreshed each time the
	/// dialog opens. In question mode a random question is loaded instead, and the question page is
	/// closed when the dialog hides.
	/// </summary>
	private void enableContinueDialog(bool b)
	{
		if (b)
		{
			ui_ASKFORCONTINUE.SetActiveRecursively (true);
			if(!_IsQuestionContinueMode)
			{
				uiLabel_continuePrice.text = getContinuePrice().ToString();
				uiLabel_ownedCoins.text = PlayerData.availableCoins.ToString();
				// The button colour only signals whether the balance covers the price;
				// clickedContinue checks the price again.
				uiss_continueBtn.color =  canContinue()? color_avaliable : color_unavaliable;
			}
			else
			{
				questionContinueController.updateQuestion(MultipleChoiceController.GetInstance().getRandomQA());
			}
			dialogInfo_AskForContinue.uib_Display.Play(true);
		}
		else
		{
			if(_IsQuestionContinueMode)
			{
				questionContinueController.closeQuestionPage();
			}
			dialogInfo_AskForContinue.uib_Hide.Play (true);
		}
	}

	public void disableAskForContinueDialog()
	{
		ui_ASKFORCONTINUE.SetActiveRecursively (false);
	}
	
	/// <summary>
	/// Every handler added here has a matching removal in removeListener, which OnDestroy calls.
	/// </summary>
	private void addListener()
	{
		RoadController.OnThemeChangeCompleted += onThemeChangeCompleted;
		DailyBonusController.OnFinishGetBonusGift += onFinishGetBonusGift;
		StoreCharacter.OnPurchasedCharNotEnoughCoins += onPurchaseCharNotEnoughCoins;
		UpgradeBtnController.OnPurchaseUpgradeNotEnoughCoins += onPurchaseUpgradeNotEnoughCoins;
		StoreUtil.OnPurchaseStoreNotEnoughCoins += onPurchaseStoreNotEnoughCoins;
		StorePowerup.OnPurchasePowerUpNotEnoughCoins += onPurchasePowerUpNotEnoughCoins;
		SocialNetworkingController.OnSuccessedLogin += onFBLoggedIn;

		EtceteraAndroidManager.askForReviewDontAskAgainEvent += androidAskForReviewDontAskAgain;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += androidAskForReviewRemindLater;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += androidAskForReviewOpenMarket;
	}
	private void removeListener()
	{
		RoadController.OnThemeChangeCompleted -= onThemeChangeCompleted;
		DailyBonusController.OnFinishGetBonusGift -= onFinishGetBonusGift;
		StoreCharacter.OnPurchasedCharNotEnoughCoins -= onPurchaseCharNotEnoughCoins;
		UpgradeBtnController.OnPurchaseUpgradeNotEnoughCoins -= onPurchaseUpgradeNotEnoughCoins;
		StoreUtil.OnPurchaseStoreNotEnoughCoins -= onPurchaseStoreNotEnoughCoins;
		StorePowerup.OnPurchasePowerUpNotEnoughCoins -= onPurchasePowerUpNotEnoughCoins;
		SocialNetworkingController.OnSuccessedLogin -= onFBLoggedIn;

		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= androidAskForReviewDontAskAgain;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= androidAskForReviewRemindLater;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= androidAskForReviewOpenMarket;
	}

	/// <summary>
	/// Runs after a successful social login.
	/// </summary>
	private void onFBLoggedIn()
	{
		// A best score that failed to post is posted now, while it is still the best one.
		if(PlayerData.pendToPostHighestScore >= PlayerData.highestScore )
		{
			FBLeaderboardController.GetInstance().postScore(PlayerData.pendToPostHighestScore);
		}

		if(GoogleGameController.GetInstance().isAuthenticated())
		{
			PlayGameServices.showAchievements();
		}

		Muneris.CompleteAction("8");
	}
	
	/// <summary>
	/// Shows the new theme's title, moves the map on and starts the music crossfade: fadeOutMusic
	/// lowers the volume, then plays the clip at the new theme index.
	/// </summary>
	private void onThemeChangeCompleted (RoadTheme rt)
	{
		enableThemeTitle(rt.themeName);
		_nextThemeName = rt.themeName;
		changeThemeViewController.updateMap(rt.themeIndex);

		_isFadingOutMusic = true;
		_isFadingInMusic = false;
		_nextThemeMusicIndex = rt.themeIndex;

		if(rt.particlesOnCam != null)
		{
			// The theme's particles are parented to the main camera so they move with it.
			// updateThemeChange and Restart destroy them at the next theme switch or restart.
			particleOnCam = Instantiate(rt.particlesOnCam, Camera.main.transform.position, Camera.main.transform.rotation) as GameObject;
			particleOnCam.transform.parent = Camera.main.transform;
		}
		_numOfThemePerGame ++;
	}

	private void onFinishGetBonusGift()
	{
		guiEvent (GuiEvents.GuiEventType.MainMenu);
	}

	private void onPurchaseCharNotEnoughCoins()
	{
		showNotEnoughCoins ();
	}

	private void onPurchaseUpgradeNotEnoughCoins()
	{
		showNotEnoughCoins ();
	}

	private void onPurchaseStoreNotEnoughCoins()
	{
		showNotEnoughCoins ();
	}

	private void onPurchasePowerUpNotEnoughCoins()
	{
		showNotEnoughCoins ();
	}

	/// <summary>
	/// The title hides again 3 seconds after it is shown.
	/// </summary>
	private void enableThemeTitle(string s)
	{
		_UILocalizeWithFont_themeName.key = s;
		_UILocalizeWithFont_themeName.Localize();
		dialogInfo_ChangeTheme.uib_Display.Play(true);
		StartCoroutine("disableThemeTitle", 3f);
	}
	
	private IEnumerator disableThemeTitle(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		dialogInfo_ChangeTheme.uib_Hide.Play(true);
	}

	/// <summary>
	/// The two labels start half a second and three quarters of a second after the call.
	/// </summary>
	public void setMapUILabel()
	{
		StartCoroutine("setDistanceLabel", 0.5f);
		StartCoroutine("setStageGetCoins", 0.75f);
	}
	
	public IEnumerator setDistanceLabel (float time)
	{
		yield return new WaitForSeconds(time);
		uiLabel_DistanceToNext.enabled = false;
		// Distance of one theme: with 10 per cell and 50 cells it would read 500M. The label is
		// disabled and re-enabled around the text change before the typewriter effect is added.
		uiLabel_DistanceToNext.text = (globalSettings.roadDistancePerCell * globalSettings.numCellsToSwitchTheme).ToString() + "M";
		uiLabel_DistanceToNext.enabled = true;
		
		uiLabel_DistanceToNext.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = 50;
	}
	
	public IEnumerator setStageGetCoins (float time)
	{
		yield return new WaitForSeconds(time);
		uiLabel_StageGetCoins.enabled = false;
		uiLabel_StageGetCoins.text = _numCoinsCollectedInThisRound.ToString();
		uiLabel_StageGetCoins.enabled = true;
		
		uiLabel_StageGetCoins.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = 50;
		// Zeroed after being shown, so the next map counts only the pickups made since this one.
		_numCoinsCollectedInThisRound = 0;
	}
	
	/// <summary>
	/// Does nothing while the map is showing; otherwise it stops the label coroutines and clears
	/// the map and both labels.
	/// </summary>
	public void disableMapAnimation()
	{
		if( !isShowingMap )
		{
			StopCoroutine("setDistanceLabel");
			StopCoroutine("setStageGetCoins");
			changeThemeViewController.resetMap();
			uiLabel_DistanceToNext.text = string.Empty;
			uiLabel_StageGetCoins.text = string.Empty;
		}
	}

	/// <summary>
	/// Splits the time since the first login into consecutive windows, each `second` seconds long.
	/// The first window reports action 1, the second action 2 and the third action 3. Before the
	/// first window and after the third, nothing is reported.
	/// </summary>
	private void checkSecondDay()
	{
		if(PlayerData.firstTimeLoginDate == string.Empty)
		{
			PlayerData.firstTimeLoginDate = DateTime.Now.ToString();
		}
		
		int second = 88640;
		float timeDif = (float)(TimeManager.GetCurrentDateTime() - DateTime.Parse(PlayerData.firstTimeLoginDate)).TotalSeconds;
		if(timeDif >= second && timeDif < second * 2)
		{
			Muneris.CompleteAction("1");
		}
		if(timeDif >= second * 2 && timeDif < second * 3)
		{
			Muneris.CompleteAction("2");
		}
		if(timeDif >= second * 3 &&  timeDif < second * 4)
		{
			Muneris.CompleteAction("3");
		}
	}

	/// <summary>
	/// The checks are cumulative: a 2500 m run reports actions 4 and 5.
	/// </summary>
	private void checkDistancePPA()
	{
		if(_currentDistanceRun >= 1000)
		{
			Muneris.CompleteAction("4");
		}
		if(_currentDistanceRun >= 2000)
		{
			Muneris.CompleteAction("5");
		}
		if(_currentDistanceRun >= 3000)
		{
			Muneris.CompleteAction("6");
		}
		if(_currentDistanceRun >= 4000)
		{
			Muneris.CompleteAction("7");
		}
	}

	private void initDailyBonusPage ()
	{
		dailyBonusController.initDailyBonusPage ();
	}

	/// <summary>
	/// Public entry that hands the stamp check to the daily bonus controller.
	/// </summary>
	public void checkingBonus()
	{
		dailyBonusController.checkGetStamp();
	}

	/// <summary>
	/// When the stored time of the next stamp has passed, the daily bonus page opens after half a
	/// second.
	/// </summary>
	public void checkGetStamp()
	{
		if(PlayerData.nextCollectStampTime == string.Empty)
		{
			PlayerData.nextCollectStampTime = DateTime.Now.ToString();
		}

		float remainingSeconds = (float)(DateTime.Parse(PlayerData.nextCollectStampTime) - TimeManager.GetCurrentDateTime()).TotalSeconds;
		if(remainingSeconds < 0)
		{
			StartCoroutine(getDailyBonus());
		}
	}

	private IEnumerator getDailyBonus()
	{
		yield return new WaitForSeconds(0.5f);
		guiEvent(GuiEvents.GuiEventType.DailyBonus);
	}

	/// <summary>
	/// Unlike the IAP case, the current state is pushed even if it is already on the stack, so
	/// ToPreviousState can return to it.
	/// </summary>
	private void showNotEnoughCoins()
	{
		if( OnInPurchaseDialog != null )
		{
			OnInPurchaseDialog(currentGameState);
		}
		
		_previousIAPRoutineState.Add(currentGameState);
		changeGameState (gameState.notEnoughCoins);
		
		SetGUIStates();
	}

	private bool _isPopUp;
	public UILabel uiLable_PopUp;
	/// <summary>
	/// Static, so other code can show a popup by localisation key; guiEvent ignores every event
	/// until ClosePopUp.
	/// </summary>
	public static void ShowPopUP(string localizationKey)
	{
		_Instance._UILocalizeWithFont_popup.key = localizationKey;
		_Instance._UILocalizeWithFont_popup.Localize();
		_Instance._isPopUp = true;
		_Instance.enablePopUP(true);
	}

	public static void ClosePopUp()
	{
		_Instance._isPopUp = false;
		_Instance.enablePopUP(false);
	}

	public static gameState GetCurrentGameState()
	{
		return _Instance.currentGameState;
	}

	public static GameController GetInstance()
	{
		return _Instance;
	}

	/// <summary>
	/// Turns on the icon's colour flash if it is off. The reset methods below turn it off and put
	/// the icon back to opaque white.
	/// </summary>
	public void countDownMagnet()
	{
		if(!tc_Magnet.enabled)
		{
			tc_Magnet.enabled = true;
		}
	}
	
	public void countDownInvi()
	{
		if(!tc_Invis.enabled)
		{
			tc_Invis.enabled = true;
		}
	}
	
	public void countDownBoost()
	{
		if(!tc_Boost.enabled)
		{
			tc_Boost.enabled = true;
		}
	}
	
	public void resetMagnet()
	{
		puMagnet.color = new Color(1,1,1,1);
		tc_Magnet.enabled = false;
	}

	public void resetInvi()
	{
		puInvis.color = new Color(1,1,1,1);
		tc_Invis.enabled = false;
	}

	public void resetBoost()
	{
		puBoost.color = new Color(1,1,1,1);
		tc_Boost.enabled = false;
	}

	/// <summary>
	/// Ads load once on entering the title, opening, playing or pause states and stay up across
	/// them. Any other state closes them, and the next qualifying state loads them again. Both
	/// screen-width branches make the same call.
	/// </summary>
	public void enableAd()
	{
		if(currentGameState == gameState.startMenu ||
		   currentGameState == gameState.opening ||
		   currentGameState == gameState.playing ||
		   currentGameState == gameState.pauseMenu)
		{
			if(!_isShowingAD)
			{
				_isShowingAD = true;
				if (Screen.width < 768)
				{
					//show small ad
					Muneris.LoadAds("ads", new MunerisADDelegate(), Muneris.AdAlignment.Bottom);
				}
				else
				{
					//show large ad
					Muneris.LoadAds("ads", new MunerisADDelegate(), Muneris.AdAlignment.Bottom);
				}
			}
		}
		else
		{
			_isShowingAD = false;
			Muneris.CloseAds();
		}
	}

	/// <summary>
	/// Must not be zero, since enableTakeOver uses it as an int modulus. With 1 the takeover loads
	/// after every run; with 3 after every third.
	/// </summary>
	public int numOfGameToShowTakeOver = 1;
	public void enableTakeOver()
	{
		// Only loads while the mission report is current, which toMissionReport sets just before
		// calling this.
		if(currentGameState != GameController.gameState.missionReport)
		{
			return;
		}

		if(_numGamesPlayed % numOfGameToShowTakeOver == 0)
		{
			Debug.Log("- Show chartboost");
			Muneris.LoadTakeover("featured", new MunerisTakeoverDelegate());
		}
	}

	private bool _isFadingOutMusic = false;
	private bool _isFadingInMusic = false;
	private int _nextThemeMusicIndex = 0;

	/// <summary>
	/// Lerp(v, 0, dt) multiplies the volume by about (1 - dt) each frame, so from 1.0 it reaches
	/// 0.1 in roughly 2.3 seconds. The new theme's clip then starts and fading in takes over.
	/// </summary>
	private void fadeOutMusic()
	{
		if(!_isFadingOutMusic)
		{
			return;
		}

		if(audio.volume > 0.1f)
		{
			audio.volume = Mathf.Lerp(audio.volume, 0f, Time.deltaTime);
		}
		else
		{
			audio.clip = musicGame[_nextThemeMusicIndex];
			audio.Play();
			_isFadingOutMusic = false;
			_isFadingInMusic = true;
		}
	}

	/// <summary>
	/// Rises towards the music volume setting and stops once within 0.01 of it.
	/// </summary>
	private void fadeInMusic()
	{
		if(!_isFadingInMusic)
		{
			return;
		}
		
		float musicVol = PlayerData.settingsMusicVolume;
		if(audio.volume <= musicVol - 0.01f)
		{
			audio.volume = Mathf.Lerp(audio.volume, musicVol, Time.deltaTime);
		}
		else
		{
			_isFadingInMusic = false;
		}
	}
	
	/// <summary>
	/// Puts the score into a fixed range label for analytics; each bound is checked from the lowest
	/// up.
	/// </summary>
	private string getScoreRate()
	{
		if(_currentScore < 1000) { return "0 - 999"; }
		else if(_currentScore < 3000) { return "1000 - 2999"; }
		else if(_currentScore < 5000) { return "3000 - 4999"; }
		else if(_currentScore < 10000) { return "5000 - 9999"; }
		else if(_currentScore < 20000) { return "10000 - 19999"; }
		else if(_currentScore < 35000) { return "20000 - 34999"; }
		else if(_currentScore < 50000) { return "35000 - 49999"; }
		else if(_currentScore < 75000) { return "50000 - 74999"; }
		else if(_currentScore < 100000) { return "75000 - 99999"; }
		else if(_currentScore < 150000) { return "100000 - 149999"; }
		else if(_currentScore < 200000) { return "150000 - 199999"; }
		else if(_currentScore < 300000) { return "200000 - 299999"; }
		else if(_currentScore < 500000) { return "300000 - 499999"; }
		else if(_currentScore < 650000) { return "500000 - 649999"; }
		else if(_currentScore < 800000) { return "650000 - 799999"; }
		else if(_currentScore < 1000000) { return "800000 - 999999"; }
		else if(_currentScore < 1200000) { return "1000000 - 1199999"; }
		else if(_currentScore < 1500000) { return "1200000 - 1499999"; }
		else if(_currentScore < 2000000) { return "1500000 - 1999999"; }
		else if(_currentScore < 3000000) { return "2000000 - 2999999"; }
		else if(_currentScore < 5000000) { return "3000000 - 4999999"; }
		else if(_currentScore < 7500000) { return "5000000 - 7499999"; }
		else if(_currentScore < 10000000) { return "7500000 - 9999999"; }
		else if(_currentScore < 15000000) { return "10000000 - 14999999"; }
		else if(_currentScore < 20000000) { return "15000000 - 19999999"; }
		else if(_currentScore < 30000000) { return "20000000 - 29999999"; }
		else if(_currentScore < 50000000) { return "30000000 - 49999999"; }
		else if(_currentScore < 75000000) { return "50000000 - 74999999"; }
		else if(_currentScore < 100000000) { return "75000000 - 999999999"; }
		else if(_currentScore < 250000000) { return "100000000 - 249999999"; }
		else if(_currentScore < 500000000) { return "250000000 - 499999999"; }
		else return "500000000+";
	}
	
	/// <summary>
	/// Puts the coins into a fixed range label for analytics; exactly zero gets its own label.
	/// </summary>
	private string getCoinRate()
	{
		if(_currentCoins == 0) { return "0"; }
		else if(_currentCoins < 50) { return "0 - 49"; }
		else if(_currentCoins < 100) { return "50 - 99"; }
		else if(_currentCoins < 150) { return "100 - 149"; }
		else if(_currentCoins < 200) { return "150 - 199"; }
		else if(_currentCoins < 300) { return "200 - 299"; }
		else if(_currentCoins < 500) { return "300 - 499"; }
		else if(_currentCoins < 750) { return "500 - 749"; }
		else if(_currentCoins < 1000) { return "750 - 999"; }
		else if(_currentCoins < 1500) { return "1000 - 1499"; }
		else if(_currentCoins < 2000) { return "1500 - 1999"; }
		else if(_currentCoins < 2500) { return "2000 - 2499"; }
		else if(_currentCoins < 3000) { return "2500 - 2999"; }
		else if(_currentCoins < 3500) { return "3000 - 3499"; }
		else if(_currentCoins < 4000) { return "3500 - 3999"; }
		else if(_currentCoins < 4500) { return "4000 - 4499"; }
		else if(_currentCoins < 5000) { return "4500 - 4999"; }
		else if(_currentCoins < 5500) { return "5000 - 5499"; }
		else if(_currentCoins < 6000) { return "5500 - 5999"; }
		else if(_currentCoins < 6500) { return "6000 - 6499"; }
		else if(_currentCoins < 7000) { return "6500 - 6999"; }
		else if(_currentCoins < 7500) { return "7000 - 7499"; }
		else if(_currentCoins < 8000) { return "7500 - 7999"; }
		else if(_currentCoins < 8500) { return "8000 - 8499"; }
		else if(_currentCoins < 9000) { return "8500 - 8999"; }
		else if(_currentCoins < 9500) { return "9000 - 9499"; }
		else if(_currentCoins < 10000) { return "9500 - 9999"; }
		else return "10000+";
	}
	
	/// <summary>
	/// Puts the run distance into a fixed range label for analytics.
	/// </summary>
	private string getDistanceRate()
	{
		if(_currentDistanceRun < 100) { return "0 - 99"; }
		else if(_currentDistanceRun < 200) { return "100 - 199"; }
		else if(_currentDistanceRun < 350) { return "200 - 349"; }
		else if(_currentDistanceRun < 500) { return "350 - 499"; }
		else if(_currentDistanceRun < 750) { return "500 - 749"; }
		else if(_currentDistanceRun < 1000) { return "750 - 999"; }
		else if(_currentDistanceRun < 1250) { return "1000 - 1249"; }
		else if(_currentDistanceRun < 1500) { return "1250 - 1499"; }
		else if(_currentDistanceRun < 1750) { return "1500 - 1749"; }
		else if(_currentDistanceRun < 2000) { return "1750 - 1999"; }
		else if(_currentDistanceRun < 2250) { return "2000 - 2249"; }
		else if(_currentDistanceRun < 2500) { return "2250 - 2499"; }
		else if(_currentDistanceRun < 2750) { return "2500 - 2749"; }
		else if(_currentDistanceRun < 3000) { return "2750 - 2999"; }
		else if(_currentDistanceRun < 3500) { return "3000 - 3499"; }
		else if(_currentDistanceRun < 4000) { return "3500 - 3999"; }
		else if(_currentDistanceRun < 4500) { return "4000 - 4499"; }
		else if(_currentDistanceRun < 5000) { return "4500 - 4999"; }
		else if(_currentDistanceRun < 5500) { return "5000 - 5499"; }
		else if(_currentDistanceRun < 6000) { return "5500 - 5999"; }
		else if(_currentDistanceRun < 6500) { return "6000 - 6499"; }
		else if(_currentDistanceRun < 7000) { return "6500 - 6999"; }
		else if(_currentDistanceRun < 7500) { return "7000 - 7499"; }
		else if(_currentDistanceRun < 8000) { return "7500 - 7999"; }
		else if(_currentDistanceRun < 8500) { return "8000 - 8499"; }
		else if(_currentDistanceRun < 9000) { return "8500 - 8999"; }
		else if(_currentDistanceRun < 9500) { return "9000 - 9499"; }
		else if(_currentDistanceRun < 10000) { return "9500 - 9999"; }
		else if(_currentDistanceRun < 11000) { return "10000 - 10999"; }
		else if(_currentDistanceRun < 12000) { return "11000 - 11999"; }
		else if(_currentDistanceRun < 13000) { return "12000 - 12999"; }
		else if(_currentDistanceRun < 14000) { return "13000 - 13999"; }
		else if(_currentDistanceRun < 15000) { return "14000 - 14999"; }
		else if(_currentDistanceRun < 16000) { return "15000 - 15999"; }
		else if(_currentDistanceRun < 17000) { return "16000 - 16999"; }
		else if(_currentDistanceRun < 18000) { return "17000 - 17999"; }
		else if(_currentDistanceRun < 19000) { return "18000 - 18999"; }
		else if(_currentDistanceRun < 20000) { return "19000 - 19999"; }
		else if(_currentDistanceRun < 22000) { return "20000 - 21999"; }
		else if(_currentDistanceRun < 24000) { return "22000 - 23999"; }
		else if(_currentDistanceRun < 26000) { return "24000 - 25999"; }
		else if(_currentDistanceRun < 28000) { return "26000 - 27999"; }
		else if(_currentDistanceRun < 30000) { return "28000 - 29999"; }
		else if(_currentDistanceRun < 35000) { return "30000 - 34999"; }
		else if(_currentDistanceRun < 40000) { return "35000 - 39999"; }
		else if(_currentDistanceRun < 45000) { return "40000 - 44999"; }
		else if(_currentDistanceRun < 50000) { return "45000 - 49999"; }
		else if(_currentDistanceRun < 55000) { return "50000 - 54999"; }
		else if(_currentDistanceRun < 60000) { return "55000 - 59999"; }
		else if(_currentDistanceRun < 65000) { return "60000 - 64999"; }
		else if(_currentDistanceRun < 70000) { return "65000 - 69999"; }
		else if(_currentDistanceRun < 75000) { return "70000 - 74999"; }
		else if(_currentDistanceRun < 80000) { return "75000 - 79999"; }
		else if(_currentDistanceRun < 85000) { return "80000 - 84999"; }
		else if(_currentDistanceRun < 90000) { return "85000 - 89999"; }
		else if(_currentDistanceRun < 95000) { return "90000 - 94999"; }
		else if(_currentDistanceRun < 100000) { return "95000 - 99999"; }
		else if(_currentDistanceRun < 110000) { return "100000 - 109999"; }
		else if(_currentDistanceRun < 120000) { return "110000 - 119999"; }
		else if(_currentDistanceRun < 130000) { return "120000 - 129999"; }
		else if(_currentDistanceRun < 140000) { return "130000 - 139999"; }
		else if(_currentDistanceRun < 150000) { return "140000 - 149999"; }
		else if(_currentDistanceRun < 175000) { return "150000 - 174999"; }
		else if(_currentDistanceRun < 200000) { return "175000 - 199999"; }
		else if(_currentDistanceRun < 300000) { return "200000 - 299999"; }
		else if(_currentDistanceRun < 400000) { return "300000 - 399999"; }
		else if(_currentDistanceRun < 500000) { return "400000 - 499999"; }
		else if(_currentDistanceRun < 750000) { return "500000 - 749999"; }
		else if(_currentDistanceRun < 1000000) { return "750000 - 999999"; }
		else return "1000000+";
	}
	
	#region ask for review
	
	/// <summary>
	/// Handlers for the three answers to the review prompt, added in addListener. Each answer is
	/// saved and then logged.
	/// </summary>
	private void androidAskForReviewDontAskAgain()
	{
		neverRemind();
		FlurryController.LogEvent ("Ask For Review", "Android", "No");
	}
	
	private void androidAskForReviewRemindLater()
	{
		remindLater();
		FlurryController.LogEvent ("Ask For Review", "Android", "Remind Later");
	}
	
	private void androidAskForReviewOpenMarket()
	{
		reviewed();
		FlurryController.LogEvent ("Ask For Review", "Android", "Rated");
	}
	
	private void neverRemind()
	{
		PlayerData.isReviewed = true;
	}
	
	/// <summary>
	/// Marks the app as reviewed, so askForRanking won't ask again, then thanks the player on iOS
	/// and Android.
	/// </summary>
	private void reviewed()
	{
		PlayerData.isReviewed = true;

		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ShowPopUP("Thank you for your support!");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			ShowPopUP("Thank you for your support!");
		}
	}
	
	/// <summary>
	/// Stores the time returned by TimeManager for 28800; askForRanking waits until that time has
	/// passed.
	/// </summary>
	private void remindLater()
	{
		PlayerData.nextReviewTime = TimeManager.GetTargetDateTime(28800).ToString();
	}
	
	/// <summary>
	/// Only asks after at least 4 games, when the app hasn't been reviewed and the stored review
	/// time has passed. The prompt shown here is the non-iPhone one.
	/// </summary>
	public static void askForRanking()
	{
		if(PlayerData.totalGames < 4)
		{
			return;
		}

		if (PlayerData.nextReviewTime == string.Empty)
		{
			PlayerData.nextReviewTime = DateTime.Now.ToString();
		}

		if (!PlayerData.isReviewed
		    && TimeManager.GetRemainingTime(DateTime.Parse(PlayerData.nextReviewTime)) <= 0)
		{
			if(Application.platform != RuntimePlatform.IPhonePlayer)
			{
				EtceteraAndroid.askForReviewNow(AppConfigController.GetCurrentAppConfig().reviewAppTitle,
				                                AppConfigController.GetCurrentAppConfig().reviewAppDesc,
				                                AppConfigController.GetCurrentAppConfig().bundleID, false);
			}

		}
	}
	
	#endregion
	
	private int _continuousTimes;
	public int continuePrice = 100;
	/// <summary>
	/// The price rises by the base each time: with 100 the first continue costs 100, the second 200
	/// and the third 300. TapToStart resets the count.
	/// </summary>
	private int getContinuePrice()
	{
		return continuePrice + _continuousTimes * continuePrice;
	}
	
	private bool canContinue()
	{
		return PlayerData.availableCoins >= getContinuePrice();
	}

	public void toMissionReport()
	{
		// The continue dialog's buttons still take taps while it hides: a second one banks nothing.
		if (currentGameState == gameState.missionReport)
		{
			return;
		}
		// Stats are saved before the state changes, and the death key is picked before the panels
		// refresh so the report can show it.
		updateStats ();
		_deathMessageKey = getDeathReasonDescriptionKey ();
		getRandomDeathPic ();
		changeGameState (gameState.missionReport);
		enableTakeOver();
		SetGUIStates ();
		// Music stops at the end of the run; prepareRun starts it again.
		audio.Stop();
		
		checkDistancePPA();
		askForRanking();
		
		FlurryController.LogEvent ("Each Run - Score", "score", getScoreRate());
		FlurryController.LogEvent ("Each Run - Coins Collected", "amount", getCoinRate ());
		FlurryController.LogEvent ("Each Run - Distance", "distance", getDistanceRate ());
		FlurryController.LogEvent ("Each Run - Number of Themes Completed", "Finished Themes", _numOfThemePerGame.ToString());
	}
	
	private void clickedContinue()
	{			
		FlurryController.LogEvent ("@ Clicked Continue");
		
		// A second tap while the dialog hides finds the run going again and charges nothing.
		if( currentGameState != gameState.askForContinue || !canContinue() )
		{
			return;
		}
		
		FlurryController.LogEvent ("Continue Game");
		FlurryController.LogEvent ("Continue Count", "Continue Times", _continuousTimes.ToString ());
		
		// Coins are taken here, before continueGame, because continueGame itself doesn't charge.
		PlayerData.availableCoins -= getContinuePrice();
		continueGame();
	}
	
	/// <summary>
	/// Public: it resurrects the player and returns to playing without taking coins. Each call
	/// raises _continuousTimes and with it the next continue price.
	/// </summary>
	public void continueGame()
	{
		_continuousTimes++;
		playerController.makeInvisible (false);
		playerController.resurrect ();
		
		changeGameState (gameState.playing);
		
		SetGUIStates ();
	}

	/// <summary>
	/// Number of continues used since the last TapToStart.
	/// </summary>
	public int getContinueTimes()
	{
		return _continuousTimes;
	}
}
