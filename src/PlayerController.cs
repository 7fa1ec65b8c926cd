/*
 * Moves one runner along a road made of cells. On each frame while playing, Update calls
 * updateProgress, which advances cellProgress by the current speed, asks the cell's collider for a
 * collision result and moves into the next cell when progress reaches 1. Swipes come in through
 * InputEvent, which is hooked once the road and input are initialised, and set a pending turn,
 * jump or duck that updateProgress carries out. Hits pass through killPlayer, where helmet, shield
 * or boots health can absorb them before die starts a two-second dying timer; Update then either
 * resurrects the player, if wings are active, or marks them dead and raises playerDied.
 * Invisibility, boost and magnet are measured in distance travelled, and clips played through
 * playAnimation or playAnimationQueued are mirrored onto the boots animations from index 1 up.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Character Logic
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Playable Characters
    /// </summary>
    public enum playerCharacters
    {
        /// <summary>
        /// Only the first value is pinned to 0 and each later member takes the next integer, so
        /// inserting a member shifts the values of those after it.
        /// </summary>
        penguin = 0,
        lizard,
        panda,
        hamster,
        rabbit,
        penguin_xmas
    }
	
	///current action type
	public enum playerAction
	{
		/// <summary>
		/// updateProgress returns jumping, sliding and stumble to running once their timers run
		/// out; dying counts down in Update, and dead lasts until reset.
		/// </summary>
		running=0,
		jumping,
		sliding,
		stumble,
		dying,
		dead
	}
	
	///can be use to record cause of death
	public enum playerCollisionResult
	{
		/// <summary>
		/// none means no hit. NoJumpGapOnlyJust and noLeanStumble only cause a stumble in
		/// updateProgress, noTurn is set directly by updateProgress, and the other results go to
		/// killPlayer unless invisibility or boost is active.
		/// </summary>
		none = 0,
		noTurn,
		noJumpObstacle,
		noJumpGap,
		noJumpGapAlmost,
		NoJumpGapOnlyJust,
		noLean,
		noLeanStumble,
		noDuck,
		hitBomb,
		caughtByMonster
	}
	
	///delegate for player events (eg. crash / jump etc )
	public delegate void PlayerEventHandler(playerEventType eventType, PlayerController player);
	
	///player event type(eg. player died / new cell / player stumbled etc)
	public enum playerEventType
	{
		/// <summary>
		/// stateChange is raised on every playing frame while alive, newCell on each cell change,
		/// and CellMessage only after newCell, when the new cell carries a message.
		/// </summary>
		playerDied = 0,
		CellMessage,
		stateChange,
		newCell,
		playerStumbled
	}

    /// <summary>
    /// Cast to call Player Event
    /// </summary>
    public static PlayerEventHandler PlayerEvent;

    /// <summary>
    /// Debug w/ idle player
    /// </summary>
    public bool debug = false;
	
	/// <summary>
	/// Auto Run on
	/// </summary>
	public bool auto = false;
	
	///reference to game controller
	public GameController gameController;

    /// <summary>
    /// Character Bits
    /// </summary>
    public playerCharacters playerCharacter = playerCharacters.penguin;
    public Transform rootTransform;

    /// <summary>
    /// Character Assets
    /// </summary>
    public Renderer meshRenderer;
    /// <summary>
    /// getRandomAnimation picks from each clip list, so a list must hold at least one clip before
    /// it is played.
    /// </summary>
    public List<AnimationClip> clipsRun;
    public List<AnimationClip> clipsJump;
    public List<AnimationClip> clipsDuck;
    public List<AnimationClip> clipsStumble;
    public List<AnimationClip> clipsIdle;
    public List<AnimationClip> clipsActivated;
    /// <summary>
    /// Only the clip names are used, through playAnimation, so each clip must also exist in the
    /// body and boots Animation components.
    /// </summary>
    public AnimationClip clipDieGap;
    public AnimationClip clipDieWall;
    public AnimationClip clipDieDuck;
    public AnimationClip clipDieJump;
    public AnimationClip clipDieBomb;
    public AnimationClip clipDieMonster;
    public AnimationClip clipStandby;
    public AnimationClip clipActive;

    /// <summary>
    /// Audio Clips
    /// </summary>
    public AudioClip audioSlide;
    /// <summary>
    /// Assigning audio.clip and calling Play replaces whatever the source is playing, while
    /// PlayOneShot, used for pickups and absorbed hits, plays over it.
    /// </summary>
    public AudioClip audioFall, audioJump, audioSplat, audioStumble, audioTurn, audioCaughtByBear;
    public AudioClip audioPickPowerup;
	public AudioClip audioShield;
	
	/// <summary>
	/// AddOns Powerup
	/// </summary>
	public GameObject boostingBird;
	
	/// <summary>
	/// Effects
	/// </summary>
	public EffectParticle effect_boost;
    /// <summary>
    /// pickPowerup instantiates these particle prefabs, parents them to the player and stores them
    /// in _effects under their power-up type.
    /// </summary>
    public EffectParticle effect_magnet, effect_invisible;
    /// <summary>
    /// These prefabs are instantiated by createEffect or pickPowerup, which parent them to the
    /// player so they follow it.
    /// </summary>
    public GameObject effect_slide, effect_crash, effect_splash, effect_resurrection, effect_enableWings, effect_thruObstacleAtBoost, effect_pickPowerup;
	
	/// <summary>
	/// Textures/Materials
	/// </summary>
	public Material matNormal, matInvisible;
	/// <summary>
	/// Shown by enableWings(true) and hidden by enableWings(false), by resurrect, or by updateWings
	/// once _angelic reaches zero.
	/// </summary>
	public GameObject angelWings;
	/// <summary>
	/// The three collision prefabs are spawned when the matching helmet, shield or boots item
	/// absorbs a hit, and only while that item's health is still above -0.1 after losing a point.
	/// </summary>
	public GameObject p_helmetCollision;
	public GameObject p_shieldCollision;
	public GameObject p_bootsCollision;
	
    /// <summary>
    /// Custom - Shoes / Helm / Shields
    /// </summary>
    public Transform 								parent_helmet, 
													parent_shield, 
													parent_boots;
    /// <summary>
    /// enableHelmet and enableShield index these lists directly by the PlayerData level.
    /// bootsUpgrades is only checked for a non-null entry at that level, and the visible boots come
    /// from the boots renderer list.
    /// </summary>
    public List<Transform> 					helmetUpgrades,
													shieldUpgrades,
													bootsUpgrades;
	
	/// <summary>
	/// Created by startBoost only when a boost starts from scratch; updateBoost destroys it when
	/// the boost ends.
	/// </summary>
	private GameObject 							_bird = null;
	private GameObject 							_helmet = null;
	private GameObject 							_shield = null;
	private GameObject 							_boots = null;
	private Animation 							_bootsAnimation;
	/// <summary>
	/// Copies of the body animation that follow it. Every loop over this list, and over boots,
	/// starts at index 1, so entry 0 is never driven by this class.
	/// </summary>
	public List<Animation> 				bootsAnimation;
    /// <summary>
    /// enableBoots turns on only the renderer whose index equals the boots level.
    /// </summary>
    public List<SkinnedMeshRenderer> 		boots;
	/// <summary>
	/// Minimum seconds between two absorbed hits on the same item, and between pass-through effects
	/// during boost or invisibility. A hit inside the window still avoids death but costs no
	/// health.
	/// </summary>
	public float upgradeInvincibleInterval = 0.2f;
	
    //cell direction and current pending cell
    private RoadCell.cellDirection _currentDirection,
								_pendingDirection;
	
	///current cell progress	
	private float _cellProgress;
	
	///current cell
	private RoadCell _currentCell;
	
	//player animations/speeds
	private playerAction _currentAction;
	/// <summary>
	/// Jump phase. -1 means on the ground; jump sets it to 1, and updateProgress lowers it toward
	/// -1, so the height 1 - phase² is 0 at take-off, 1 at phase 0 and 0 again on landing.
	/// </summary>
	private float _playerJump = -1f;	
	/// <summary>
	/// Both timers count down from 1 to 0, and a value above zero means the slide or stumble is
	/// still going.
	/// </summary>
	private float _playerDuck, _playerStumble;
	/// <summary>
	/// _playerVelocityY holds the jump height offset for this frame. _playerSpeed is in cells per
	/// second, because it is added straight onto cellProgress.
	/// </summary>
	private float _playerVelocityY, _playerSpeed;
		
	//player position/rotation/tilt
	private float _tilt;
	private Vector3 _targetPosition;
	/// <summary>
	/// The lean target comes from device tilt and is limited to ±_xExtent; _tilt eases toward it
	/// each frame.
	/// </summary>
	private float _targetTilt;
	
	//player limits
	private float _xExtent = 0.4f;		
	/// <summary>
	/// The accelerometer x reading that gives full lean. For example, a reading of 0.075 gives
	/// 0.075/0.15 = 0.5 of _xExtent, which is 0.2 units.
	/// </summary>
	private float _maxMobileAccelerationX = 0.15f;
	
	//player event hooks
	private bool _eventsHooked = false;

	//player death timeout & cause of death
	private playerCollisionResult _deathReason;
	/// <summary>
	/// die sets this to 2 seconds, and Update counts it down only while the action is dying.
	/// </summary>
	private float _deathTimeOut;	
	
	//player input pending flags
	private bool _pendingJump, _pendingDuck;	
	
	///cells traversed in this run sess
	private int _cellsTraversed;
	
	///player power-up flags
	private bool _isInvisible;
	/// <summary>
	/// The distance at which invisibility counts as started. It ends when distanceTravelled reaches
	/// this value plus the store distance; boost and magnet below work the same way.
	/// </summary>
	private int _invisDistanceStart;
	private bool _isBoosting;
	private int _boostDistanceStart;
	private bool _magnetActive;
	private int _magnetDistanceStart;
	/// <summary>
	/// Holds at most one lasting particle effect per power-up type. pickPowerup replaces an
	/// existing entry, and removePowerupEffect disables it and removes it.
	/// </summary>
	private Dictionary<PowerupsController.PowerupType, EffectParticle> _effects = new Dictionary<PowerupsController.PowerupType, EffectParticle>();
	/// <summary>
	/// Set to 1 when wings are enabled, and updateWings drains it by 0.05 per second of play, so
	/// wings last about 20 seconds. It is not drained while dying, so any value above zero at death
	/// leads to a resurrection.
	/// </summary>
	private float _angelic;
	/// <summary>
	/// The earliest Time.time at which each item can absorb its next hit, and at which the next
	/// boost or invisibility pass-through effect can play.
	/// </summary>
	private float _nextHelmVincibleTime;
	private float _nextShieldVincibleTime;
	private float _nextBootsVincibleTime;
	private float _nextBoostVincibleTime;
	

	/// <summary>
	/// updateProgress copies pendingDirection into this once progress passes the middle of a cell.
	/// </summary>
	public RoadCell.cellDirection currentDirection
	{
		get { return _currentDirection; }
		set { _currentDirection = value; }
	}
	
	/// <summary>
	/// The direction in which the player will leave the current cell. Swipes set it by rotating
	/// currentDirection, and auto or boost mode set it from the road.
	/// </summary>
	public RoadCell.cellDirection pendingDirection
	{
		get { return _pendingDirection; }
		set { _pendingDirection = value; }
	}
	
	public playerAction currentAction
	{
		get { return _currentAction; }
		set { _currentAction = value; }
	}
	
	public playerCollisionResult deathReason
	{
		get { return _deathReason; }
		set { _deathReason = value; }
	}
	
	/// <summary>
	/// 0 on entering a cell and 1 at its exit; a value past 1 carries over into the next cell.
	/// </summary>
	public float cellProgress
	{
		get { return _cellProgress; }
		set { _cellProgress = value; }
	}
	
	public RoadCell currentCell
	{
		get { return _currentCell; }
		set { _currentCell = value; }
	}
	
	/// <summary>
	/// Rises from playerSpeedStart to playerSpeedMax over time; reset restores the start value.
	/// </summary>
	public float playerSpeed
	{
		get{return _playerSpeed;}
	}
	
	public float tilt
	{
		get{ return _tilt; }		
	}
	
	///gets the distance travelled for this run
	public int distanceTravelled
	{	
		get
		{
			// Whole cells count in full, and the part of the current cell is truncated to an int.
			// For example, with 10 units per cell, 3 cells and progress 0.45 give 30 + 4 = 34.
			// Cells skipped by resurrect count too, because changeCell increments the counter.
			return (_cellsTraversed 
					* gameController.globalSettings.roadDistancePerCell) 
					+ (int)(_cellProgress * gameController.globalSettings.roadDistancePerCell);	
		}
	}
	
	public bool isInvisible
	{
		get { return _isInvisible; }			
	}
	
	public bool isBoosting
	{
		get { return _isBoosting; }	
	}
	
	public bool magnetActive
	{
		get { return _magnetActive; }	
	}
	
	void OnEnable()
	{
		// whenever this script is enabled
		// we want to renable the animations as well
		animation.enabled = true;
        // Index 0 is skipped here, as in every boots loop in this class.
        for (int l = 1; l < bootsAnimation.Count; l++) bootsAnimation[l].enabled = true;
	}
	
	void OnDisable()
	{
		// whenever the script is disabled
		// we want to disable everything on the model to prevent
		// clogging the improper overdraw checking 	
		animation.enabled = false;
        for (int l = 1; l < bootsAnimation.Count; l++) if (bootsAnimation[l] != null) bootsAnimation[l].enabled = false;
		
	}
	
	// Use this for initialization
	void Start () 
	{
		// lets configure our animations		
		configureAnimations();
		
		// sound volume
		audio.volume = PlayerData.settingsSoundVolume;
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (gameController != null)
        {
            if (gameController.roadInitialised && gameController.inputInitialised)
            {
                // The flag keeps the static event to a single subscription from this instance;
                // UnHook leaves it set.
                if (_eventsHooked == false)
                {
                    InputController.InputEvent += InputEvent; //hook input event
                    _eventsHooked = true;
                }
                if (gameController.currentGameState == GameController.gameState.playing)
                    updateProgress(); //update progress	
            }

            // The death countdown runs outside the readiness check and in any game state, as long
            // as a game controller is assigned.
            if (currentAction == playerAction.dying)
            {
                _deathTimeOut -= Time.deltaTime; //update death timer
                if (_deathTimeOut <= 0f)
                {
                    // Wings still active when the timer ends turn the death into a resurrection
                    // instead of raising playerDied.
                    if (_angelic > 0f)
                    {
                        resurrect();
                    }
                    else
                    {
                        currentAction = playerAction.dead;
                        raiseEvent(playerEventType.playerDied, this);
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// Puts the player back into the run. It moves into the cell after the one where they died,
	/// with progress 0, clears the action timers and chooses new matching directions so the new
	/// cell can be crossed.
	/// </summary>
	public void resurrect()
	{		
		angelWings.SetActiveRecursively(false);
		createEffect(effect_resurrection);
		
		_angelic = 0f;
		_cellProgress = 0f;
		
		//create a new cell and remove ones we passed going back
		gameController.road.createRandomCell();
		gameController.road.releaseCells(_currentCell);
		
		// The road is extended and the cells behind are released first, so the next cell exists
		// before changeCell moves into it.
		changeCell(_currentCell.getNext(pendingDirection));
		
		// A jump, slide or stumble cut short by the death does not carry on into the new cell.
		_playerJump = -1f;
		_playerDuck = _playerStumble = 0f;
		_pendingJump = _pendingDuck = false;
		currentAction = playerAction.running;
		
		// While boosting, the boost animation keeps playing instead of a run clip.
		if(_isBoosting == false)
			playRandomAnimation(clipsRun);		

		// The chaser gets a random run clip of its own, which is not mirrored to any boots
		// animation.
		gameController.chaserController.animation.CrossFade(getRandomAnimation(clipsRun));
		
		//update the target cell if it is an intersection
		RoadCell.cellDirection nextTurnDirection;
		// On a T tile the road picks the branch; otherwise the exit is read at progress 0.75. Both
		// directions are set equal either way, so no turn is left pending.
		if(_currentCell.type == RoadCell.cellType.T_Tile)
		{
			//okay lets adjust the directions of the player
			nextTurnDirection = gameController.road.getDirectionAfterT_Random(_currentCell);
			pendingDirection = nextTurnDirection;			
			currentDirection = nextTurnDirection;						
		}	
		else
		{				
			nextTurnDirection = _currentCell.getCellProgressDirection(0.75f, currentDirection, pendingDirection);
			pendingDirection = nextTurnDirection;
			currentDirection = nextTurnDirection;			
		}
	
	}
	
	/// <summary>
	/// The shadow is adjusted after Update has moved the player in this frame.
	/// </summary>
	void LateUpdate()
	{
		if(gameController != null)
			updateShadow();
	}
	
	///required to avoid event chaining
	public void UnHook()
	{
		// The static InputEvent holds a reference to this handler until it is removed here.
		InputController.InputEvent -= InputEvent;	
	}
	
	///raise player events
	private void raiseEvent(playerEventType eventType, PlayerController player)
	{
		//we have a player event delegate 
		if(PlayerEvent != null)
			PlayerEvent(eventType, this); //raise event!
	}
	
	///handle input events
	public void InputEvent(InputController.inputAction action)
	{			
		if(gameController.currentGameState != GameController.gameState.playing)
			return;

		// Swipes are ignored while a utility button is held.
		if(gameController.isUtilButtonPressed)
			return;
		
		//if ie. in incline
		if(_currentCell.isTunnelInterior)
		{
			//no lean in tunnel
			_tilt = 0f;
			// Inside a tunnel every swipe is dropped, including jump and duck, and the lean is
			// reset.
			return;	
		}
		
		switch(action)
		{	
			case InputController.inputAction.swipeLeft: //left
			
				if(currentAction != playerAction.dead && currentAction != playerAction.dying)
				{	
				
				// A left swipe turns the heading 90° counter-clockwise: north to west, east to
				// north, south to east and west to south. Each if tests currentDirection, which
				// none of them changes, so only one applies.
				if(currentDirection == RoadCell.cellDirection.north)
					pendingDirection = RoadCell.cellDirection.west;  
				
				if(currentDirection == RoadCell.cellDirection.east)
					pendingDirection = RoadCell.cellDirection.north;
				
				if(currentDirection == RoadCell.cellDirection.south)
					pendingDirection = RoadCell.cellDirection.east;  
				
				if(currentDirection == RoadCell.cellDirection.west)
					pendingDirection = RoadCell.cellDirection.south;
				
				// A turn the cell does not allow is cancelled, and while running it costs a
				// stumble, which boots health may absorb.
				if(!_currentCell.isValidTurnDirection(pendingDirection))
				{
					pendingDirection = currentDirection; //revert invalid turn
					if(currentAction == playerAction.running)
						stumble();
				}
				
				}
		
				break;	
		
			case InputController.inputAction.swipeRight: //right
			
				if(currentAction != playerAction.dead && currentAction != playerAction.dying)
				{
			
					
					// A right swipe turns the heading 90° clockwise: north to east, east to south,
					// south to west and west to north.
					if(currentDirection == RoadCell.cellDirection.north)
						pendingDirection = RoadCell.cellDirection.east;  
					
					if(currentDirection == RoadCell.cellDirection.east)
						pendingDirection = RoadCell.cellDirection.south;
					
					if(currentDirection == RoadCell.cellDirection.south)
						pendingDirection = RoadCell.cellDirection.west;  
					
					if(currentDirection == RoadCell.cellDirection.west)
						pendingDirection = RoadCell.cellDirection.north;			
					
					if(!_currentCell.isValidTurnDirection(pendingDirection))
					{
						pendingDirection = currentDirection; //revert invalid turn
						if(currentAction == playerAction.running)
							stumble();
					}
				
				}
				break;	
	
			case InputController.inputAction.swipeUp: //jump
			
				if(currentAction != playerAction.dead && currentAction != playerAction.dying)
				{
						// jump queues the swipe if the player is already in the air, so a second
						// swipe is not lost.
						jump();
				}
				break;
	
			case InputController.inputAction.swipeDown: //duck
			
				if(currentAction != playerAction.dead && currentAction != playerAction.dying)
				{
						duck();				
				}
				break;
		}
	}
		
	///resets the player for a new run
	public void reset()
	{	
		// updateProgress rebuilds the position from the cell on the first playing frame, so this
		// only holds the player still before that.
		transform.position = new Vector3(0f, 0.8f, -3f);
		
		_playerSpeed = gameController.globalSettings.playerSpeedStart;		
		//set up animations
		configureAnimations();
		
		// Every run starts on the first road cell at progress 0, heading north with no turn
		// pending.
		_currentCell = gameController.road.roadCells[0];
		_cellProgress = 0f;
		
		_tilt = 0f;
		
		currentDirection = RoadCell.cellDirection.north;
		pendingDirection = RoadCell.cellDirection.north;
		this.gameObject.transform.rotation = _currentCell.getCellProgressRotation(_cellProgress, currentDirection, pendingDirection);		
		
		currentAction = playerAction.running;		
		// The standby clip plays until updateProgress switches to a run clip after the first jump,
		// slide or stumble ends.
		playAnimation(clipStandby.name);
		
		gameController.floor.transform.position = _currentCell.position;
		_deathTimeOut = 0f;
		
		_cellsTraversed = 0;
		
		//power-up stuff
		_isInvisible = false;
		meshRenderer.material = matNormal;
		_magnetActive = false;
		_isBoosting = false;
		
		//angelic
		_angelic = 0f;
		// Called with false, enableWings only hides the wings, so _angelic is cleared on the line
		// before.
		enableWings(false);
	}
	
    /// <summary>
    /// Marks the old cell visited and no longer current, makes the new one current, moves the floor
    /// under it, raises newCell, and then raises CellMessage when the cell carries a message.
    /// _cellsTraversed grows by one on each call.
    /// </summary>
    public void changeCell(RoadCell newCell)
    {
        if (_currentCell != null)
        {
            _currentCell.visited = true;
            _currentCell.current = false;
        }

        // Going from a tunnel interior into a tunnel tile puts the camera back in game mode.
        if (_currentCell.isTunnelInterior && newCell.type == RoadCell.cellType.I_Tile_Tunnel)
        {
            gameController.gameCamera.camMode = CameraController.cameraMode.game;
        }

        _currentCell = newCell;
        _currentCell.visited = true;
        _currentCell.current = true;
        gameController.floor.transform.position = _currentCell.position;
        raiseEvent(playerEventType.newCell, this);
        _cellsTraversed++;

        if (_currentCell.cellMessage != string.Empty)
            raiseEvent(playerEventType.CellMessage, this);
    }

	///kills player for the specified reason
	public void killPlayer(playerCollisionResult dR)
	{
		// In auto mode no death that goes through here happens.
		if(auto)
			return;
		FlurryController.LogEvent("Game Over", "Death Reason", dR.ToString());
		
		// An item absorbs its kind of hit while its health is above -0.9. Health 1 drops to 0,
		// plays the effect, hides the item and survives. The next hit after the interval drops it
		// to -1 silently and still survives, and the hit after that dies, because -1 is not above
		// -0.9.
		switch (dR)
		{
		// Being caught is never absorbed by any item.
		case playerCollisionResult.caughtByMonster:
			break;
		case playerCollisionResult.noDuck:
			
			if(gameController.healthHelm > -0.9f)
			{
				if(Time.time >= _nextHelmVincibleTime)
				{
					gameController.healthHelm--;
					_nextHelmVincibleTime = Time.time + upgradeInvincibleInterval;
					if(gameController.healthHelm > -0.1f)
					{
						createEffect (p_helmetCollision);
						audio.PlayOneShot(audioShield);
					}
				}
				
				if(gameController.healthHelm <= 0.1f)
					enableHelmet(false);
				return;
			}
			break;
		case playerCollisionResult.noJumpObstacle:
			
			if(gameController.healthShield > -0.9f)
			{
				if(Time.time >= _nextShieldVincibleTime)
				{
					gameController.healthShield -= 1f;
					_nextShieldVincibleTime = Time.time + upgradeInvincibleInterval;
					if(gameController.healthShield > -0.1f)
					{
						createEffect (p_shieldCollision);
						audio.PlayOneShot(audioShield);
					}
				}
				
				if(gameController.healthShield <= 0.1f)
					enableShield(false);
				return;
			}
			break;
		// A bomb takes shield health first, and uses boots health only once the shield's health is
		// -0.9 or below.
		case playerCollisionResult.hitBomb:
			
			if(gameController.healthShield > -0.9f)
			{
				if(Time.time >= _nextShieldVincibleTime)
				{
					gameController.healthShield -= 1f;
					_nextShieldVincibleTime = Time.time + upgradeInvincibleInterval;
					if(gameController.healthShield > -0.1f)
					{
						createEffect (p_shieldCollision);
						audio.PlayOneShot(audioShield);
					}
				}
				
				if(gameController.healthShield <= 0.1f)
					enableShield(false);				
				return;				
			}
			if(gameController.healthBoots > -0.9f)
			{
				if(Time.time >= _nextBootsVincibleTime)
				{
					gameController.healthBoots -= 1f;
					_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
					if(gameController.healthBoots > -0.1f)
					{
						createEffect (p_bootsCollision);
						audio.PlayOneShot(audioShield);
					}
				}
				
				if(gameController.healthBoots <= 0.1f)
					enableBoots(false);
				return;
			}
			break;
		// Both kinds of gap hit are absorbed by boots, following the same health steps as the
		// helmet.
		case playerCollisionResult.noJumpGapAlmost:
			
			if(gameController.healthBoots > -0.9f)
			{
				if(Time.time >= _nextBootsVincibleTime)
				{
					gameController.healthBoots -= 1f;
					_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
					if(gameController.healthBoots > -0.1f)
					{
						createEffect (p_bootsCollision);
						audio.PlayOneShot(audioShield);
					}
				}
				
				if(gameController.healthBoots <= 0.1f)
					enableBoots(false);
				return;
			}
			break;
		case playerCollisionResult.noJumpGap:
			
			if(gameController.healthBoots > -0.9f)
			{
				if(Time.time >= _nextBootsVincibleTime)
				{
					gameController.healthBoots -= 1f;
					_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
					if(gameController.healthBoots > -0.1f)
					{
						createEffect (p_bootsCollision);
						audio.PlayOneShot(audioShield);
					}
				}
				
				if(gameController.healthBoots <= 0.1f)
					enableBoots(false);
				return;
			}
			break;
		}
			
		
		
		deathReason = dR;
		die();
	}
	
	///create an effect
	private GameObject createEffect(GameObject prefab)
	{
		GameObject effect = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		// The effect is parented to the player so it moves with it.
		effect.transform.parent = transform;
		return effect;
	}
	
	///invisibility power-up
	public void makeInvisible(bool normalTime)
	{	
		_isInvisible = true;
		// With normalTime false, the start is moved back by the full store distance less 50, so
		// invisibility ends after 50 more units. For example, at distance 1000 with a store
		// distance of 500, the start is 550 and it ends at 1050.
		_invisDistanceStart = normalTime? distanceTravelled : distanceTravelled - StorePowerup.GetInvisibilityDistance()+50;
		meshRenderer.material = matInvisible;
	}
	
	///starts the boost power-up effect
	public void startBoost()
	{				
		// no new boost start while a head start is en route
		if (_isBoosting && (gameController.ahead1000Active || gameController.ahead2500Active))
		{
			return;
		}
		
		// A bird appears only when a boost starts from scratch. Starting a boost again restarts
		// the distance count and keeps the existing bird.
		if(_isBoosting == false)
		{
			_bird = Instantiate(boostingBird) as GameObject;
			_bird.transform.position = transform.position;
			_bird.transform.rotation = transform.rotation;
			_bird.transform.parent = transform;
		}
			
		_isBoosting = true;
		_boostDistanceStart = distanceTravelled;
		// A clip named "boost" must exist in the body and boots animations.
		playAnimation("boost");					
	}
	
	/// <summary>
	/// Start magnet.
	/// </summary>
	public void startMagnet()
	{
		// Picking a magnet again restarts its distance count from the current distance.
		_magnetActive = true;
		_magnetDistanceStart = distanceTravelled;
	}
	
	/// <summary>
	/// Start utilities (helmet, shield, boots).
	/// </summary>
	public void checkAndEnableUpgrades()
	{
        // Each item is shown only when it is owned at a level above 0 and equipped; otherwise it
        // is hidden.
        enableHelmet((PlayerData.utilsHelmet > 0 && PlayerData.isUtilsHelmetEquipied));
        enableShield((PlayerData.utilsShield > 0 && PlayerData.isUtilsShieldEquipied)); 
        enableBoots((PlayerData.utilsBoots > 0 && PlayerData.isUtilsBootsEquipied));
	}
	
	/// <summary>
	/// With true, replaces any current helmet with a new instance of the prefab for the current
	/// level, placed at the parent's origin. With false, it only deactivates the existing one. The
	/// level must be a valid index into helmetUpgrades.
	/// </summary>
	public void enableHelmet(bool state)
	{	
		
		if(state)
		{	
			if(_helmet)
				Destroy(_helmet);
				
			// A null entry at this level creates no new helmet.
			if(helmetUpgrades[PlayerData.utilsHelmet])
			{
				Transform helmetClone = Instantiate(helmetUpgrades[PlayerData.utilsHelmet]) as Transform;			
				helmetClone.parent = parent_helmet;
				helmetClone.localPosition = Vector3.zero; 
				helmetClone.localEulerAngles = Vector3.zero;
				_helmet = helmetClone.gameObject;
			}		
		}
		
		if(_helmet)
			_helmet.SetActiveRecursively(state);
	}
	
	/// <summary>
	/// Works like enableHelmet, using shieldUpgrades and parent_shield at the shield level.
	/// </summary>
	public void enableShield(bool state)
	{		
		if(state)
		{
			if(_shield)
				Destroy(_shield);
			if(shieldUpgrades[PlayerData.utilsShield])
			{
				Transform shieldClone = Instantiate(shieldUpgrades[PlayerData.utilsShield]) as Transform;			
				shieldClone.parent = parent_shield;
				shieldClone.localPosition = Vector3.zero; 
				shieldClone.localEulerAngles = Vector3.zero;
				_shield = shieldClone.gameObject;
			}
		}
		
		if(_shield)
			_shield.SetActiveRecursively(state);
	}
	
	/// <summary>
	/// Boots are never instantiated. With true, only the renderer at the current level index is
	/// shown; with false, every renderer from index 1 up is hidden.
	/// </summary>
	public void enableBoots(bool state)
	{	
		//if on
		if(state)//true
		{
			// The bootsUpgrades entry only decides whether the renderers change at all when state
			// is true.
			if(bootsUpgrades[PlayerData.utilsBoots])
			{
				
				int _bootsLevel = PlayerData.utilsBoots;
				for(int i =1; i<boots.Count; i++)
				{
					boots[i].enabled = (i == _bootsLevel);
				}
			}		
		}
		else
		{
			for(int i =1; i<boots.Count; i++)
			{
				boots[i].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// With true, also fills _angelic to 1 and plays the wings effect. With false, it only hides
	/// the wings and leaves _angelic as it is.
	/// </summary>
	public void enableWings(bool state)
	{
		if(state)
		{
			_angelic = 1f;
			createEffect(effect_enableWings);
		}
		
		if(angelWings != null)
			angelWings.SetActiveRecursively(state);
	}
	
	
	///updates players position / rotation / animation / cell progress
	private void updateProgress()
	{	
		if(gameController.currentGameState != GameController.gameState.playing)
			return;
		
        // The tunnel camera mode is set while standing on a tunnel tile during a theme change.
        if (_currentCell.type == RoadCell.cellType.I_Tile_Tunnel && gameController.road.themeChangeState != RoadController.themeChangeStates.inactive)
        {
            gameController.gameCamera.camMode = CameraController.cameraMode.tunnel;
        }
		
		if(_currentCell == null)
			return;
		
		
		// Everything else in this method runs only while the player is alive.
		if(currentAction != playerAction.dead && currentAction != playerAction.dying)
		{
			raiseEvent(playerEventType.stateChange, this);
			
			// check powerups expire
			updateInvisibility();
			updateBoost();
			updateMagnet();
			updateWings();
			
			if(_currentCell.cellCollider != null && !auto)			
			{
				playerCollisionResult _collisionResult = _currentCell.cellCollider.getCollisionResult(this);
				
				if (_collisionResult != playerCollisionResult.none)
				{
					// Near misses only cause a stumble; stumble itself returns at once while
					// boosting or invisible.
					if(_collisionResult == playerCollisionResult.NoJumpGapOnlyJust
						|| _collisionResult == playerCollisionResult.noLeanStumble)
					{
						stumble();
					}
					else
					{
						// Boost or invisibility carries the player through the hit. The effect and
						// sound repeat at most once per upgradeInvincibleInterval.
						if (!_isInvisible && !_isBoosting)
						{
							killPlayer(_collisionResult);					
						}
						else
						{
							if(Time.time > _nextBoostVincibleTime)
							{
								createEffect(effect_thruObstacleAtBoost);
								audio.PlayOneShot(audioShield);
								_nextBoostVincibleTime = Time.time + upgradeInvincibleInterval;
							}								
						}
					}
				}
				
			}
			
			// Past the midpoint, a pending direction the cell cannot take means the turn was
			// missed. This death bypasses killPlayer, so neither the auto check nor helmet, shield
			// or boots protection applies.
			if(_cellProgress > 0.5f && _currentCell.isValidTurnDirection(pendingDirection) == false)
			{
				//player overshot!	
				deathReason = playerCollisionResult.noTurn;					
				die();
				return;
			}
			
			//up the players speed
			_playerSpeed += (Time.deltaTime * gameController.globalSettings.playerSpeedIncrement);
			_playerSpeed = Mathf.Clamp(_playerSpeed, 
					gameController.globalSettings.playerSpeedStart,
						gameController.globalSettings.playerSpeedMax);
			
			//update the players progress
			_cellProgress += Time.deltaTime 
					* (_playerStumble > 0f? 
						_playerSpeed / gameController.globalSettings.playerStumbleSlowFactor 
						: (
							_isBoosting?
							gameController.globalSettings.playerBoostingSpeed
							: _playerSpeed
						));
				
			// The overshoot past 1 is carried into the next cell, for example 1.03 becomes 0.03,
			// so no distance is lost at the boundary.
			if(_cellProgress >= 1f)
			{
				//create a new cell and remove ones we passed going back
				gameController.road.createRandomCell();
				gameController.road.releaseCells(_currentCell);
				
				_cellProgress = _cellProgress - 1f;
				changeCell(_currentCell.getNext(pendingDirection));
				
				// In auto or boost mode, the road picks the branch of a T tile as soon as the
				// player enters it.
				if(auto || _isBoosting)
				{
					//update the target cell if it is an intersection
					if(_currentCell.type == RoadCell.cellType.T_Tile)
					{
	                    pendingDirection = gameController.road.getDirectionAfterT_Random(_currentCell);
                    }
				}
			}
			
			// The heading takes the pending turn only in the second half of a cell. After that
			// point, a new swipe rotates relative to the new heading.
			if(_cellProgress > 0.5f) //were traversing the turn rather than approaching it so we can start to apply this
			{
				currentDirection = pendingDirection; 
				
				if(_currentCell.type == RoadCell.cellType.T_Tile)
				{
					// T branches are marked visited only when the road reports that it has a T
					// cell.
					if(gameController.road.hasTCell)
					{
						gameController.road.markBranchVisited(_currentCell, currentDirection);
					}
				}
				
			}
				
			// Position and rotation are rebuilt from the cell on every frame, so the translations
			// that follow are offsets that do not build up.
			transform.position = _currentCell.getCellProgressPosition(_cellProgress, currentDirection, pendingDirection);
			transform.rotation = _currentCell.getCellProgressRotation(_cellProgress, currentDirection, pendingDirection);	
			transform.Translate( Vector3.up * 0.80f ); //move player up to stop them being embedded in the ground
			
			//tilt / lean
			_targetTilt = Mathf.Clamp(Input.acceleration.x/_maxMobileAccelerationX, -1f, 1f) * _xExtent;
			// The lean eases toward the target at a rate of playerTiltSensitivity per second
			// instead of jumping to it.
			_tilt = Mathf.Lerp(_tilt, _targetTilt, Time.deltaTime * gameController.globalSettings.playerTiltSensitivity);
			transform.Translate( Vector3.right * _tilt );

	
			//apply jumping
			if(_playerJump > -1f)
			{
				// Boost slows the jump phase to 70% speed, so jumps last longer while boosting.
				_playerJump -= Time.deltaTime * gameController.globalSettings.playerSpeedJump * (_isBoosting? 0.7f : 1f); //jump
				// Both branches compute 1 - phase², because squaring the absolute value gives the
				// same result. For example, a phase of 0.5 or -0.5 lifts the player 0.75 units.
				if(_playerJump > 0f)
					_playerVelocityY = 1f - (_playerJump * _playerJump); //remove linear speed
				else
					_playerVelocityY = 1f - (Mathf.Abs(_playerJump) * Mathf.Abs(_playerJump)); //remove linear speed
				transform.Translate( Vector3.up * _playerVelocityY ); //jump
					
			}			
			else
			{
				// A jump swiped during another jump starts as soon as that one lands.
				if(_pendingJump)
				{
					_pendingJump = false;
					jump(); //apply pending jump if there was one		
				}
			}
			
			//apply duck
			if(_playerDuck > 0f)
			{
				_playerDuck -= Time.deltaTime * gameController.globalSettings.playerSpeedDuck;

				//follow player with the camera slightly
				Vector3 _newCamPos = Camera.main.transform.position;
				// While sliding, the main camera's height eases toward the player's height.
				_newCamPos.y = Mathf.Lerp(_newCamPos.y, transform.position.y, Time.deltaTime * 5f);		
				Camera.main.transform.position = _newCamPos;		
			}
			else
			{
				if(_pendingDuck)
				{
					_pendingDuck = false;
					duck(); //apply pending duck if there was one		
				}
			}
			
			//apply stumble
			if(_playerStumble > 0f)
			{
				// The stumble wobbles the camera by a random yaw, scaled by the stumble time left,
				// so it fades as the stumble ends.
				_playerStumble -= Time.deltaTime * gameController.globalSettings.playerSpeedStumble;
				Camera.mainCamera.transform.Rotate(
					Vector3.up,
						Random.Range
							(_playerStumble * -gameController.globalSettings.playerCameraWobbleFactor, 
								_playerStumble * gameController.globalSettings.playerCameraWobbleFactor));
			}
					
			// The player returns to running only when the jump, slide and stumble timers have all
			// run out.
			if(_playerJump <= -1f && _playerDuck <= 0f && _playerStumble <= 0f)
			{
				if(
					(currentAction == playerAction.jumping)
					||
					(currentAction == playerAction.sliding)
					||
					(currentAction == playerAction.stumble)
				)
				{
					currentAction = playerAction.running;
					if(_isBoosting == false) //else - BOOST ANIMATION is continuing
						playRandomAnimation(clipsRun);
				}
			}
			
			if(auto || _isBoosting)
			{	
				// In auto and boost, the way through bends is picked at 0.75 ahead. T tiles are
				// decided on entry, when the cell changes.
				if(_currentCell.type != RoadCell.cellType.T_Tile)
				{
					//determine pending direction in advance if near the end and no button is being pressed
					pendingDirection = 
							_currentCell.getCellProgressDirection(0.75f, currentDirection, pendingDirection);
				}
			}
		}
	}//update progress
	
		
	
	/// <summary>
	/// Ends invisibility once the distance since its start reaches the store distance. Starting
	/// playerSpeed × 30 units before the end, countDownInvi is called on every frame.
	/// </summary>
	private void updateInvisibility()
	{
		//invisibility timer
		if(_isInvisible)
		{
			int _invisDistance = StorePowerup.GetInvisibilityDistance();
			float _invisDistanceEnd = _invisDistanceStart + _invisDistance;	
			// For example, at a speed of 2 the countdown starts 60 units before the end.
			if(distanceTravelled >= _invisDistanceEnd-(playerSpeed*30f)) {
				gameController.countDownInvi();
			}
				
			if (distanceTravelled-_invisDistanceStart >= _invisDistance) 
			{
				_isInvisible = false;
				meshRenderer.material = matNormal;
				gameController.puInvis.gameObject.SetActiveRecursively(false);
				removePowerupEffect(PowerupsController.PowerupType.Invisible);

				
			}
		}
	}
	
	/// <summary>
	/// Update boost process.
	/// </summary>
	private void updateBoost()
	{
		//boost timer
		if(_isBoosting)
		{
			int _boostDistance;
			// A head start overrides the store boost distance, giving 800 for ahead2500 and 400
			// for ahead1000.
			if(gameController.ahead2500Active)
			{
				_boostDistance = 800;
			}
			else if(gameController.ahead1000Active)
			{
				_boostDistance = 400;
			}
			else
			{
				_boostDistance = StorePowerup.GetBoostDistance();
			}
			
			float _boostDistanceEnd = _boostDistanceStart + _boostDistance;
			
			
            if (distanceTravelled >= _boostDistanceEnd-(playerSpeed*30f))
			{
				gameController.countDownBoost();
			}
			if(distanceTravelled-_boostDistanceStart >= _boostDistance)
			{
				_isBoosting = false;
				// Ending a boost triggers a ShortInvisible power-up event through the game
				// controller.
				gameController.powerupEvent(PowerupsController.PowerupType.ShortInvisible);		
				gameController.puBoost.gameObject.SetActiveRecursively(false);
				
				// The head-start flags are cleared so the next boost uses the store distance.
				gameController.ahead1000Active = false;
				gameController.ahead2500Active = false;
				
				if(_bird)
					Destroy(_bird);
					
				removePowerupEffect(PowerupsController.PowerupType.Boost);
				
				playRandomAnimation(clipsRun);
			}
		}
		
	}
	
	private void updateMagnet()
	{
		//magnet timer
		if(_magnetActive)
		{
			// This value is compared against distanceTravelled, the same way as for the other
			// power-ups.
			int _magnetDuration = StorePowerup.GetMagnetDuration();
			float _magnetDistanceEnd = _magnetDistanceStart + _magnetDuration;	
			if(distanceTravelled >= _magnetDistanceEnd-(playerSpeed*30f))
			{
				gameController.countDownMagnet();
			}
			
			if(distanceTravelled - _magnetDistanceStart >= _magnetDuration)
			{
				_magnetActive = false;
				gameController.puMagnet.gameObject.SetActiveRecursively(false);
				gameController.resetMagnet();
				
				removePowerupEffect(PowerupsController.PowerupType.Magnet);
			
			}
		}
		
	}
	
	/// <summary>
	/// Update wings angelic.
	/// </summary>
	private void updateWings()
	{
		if(_angelic > 0f)
		{
			// The wings drain at 0.05 per second, so a full charge of 1 lasts about 20 seconds of
			// play.
			_angelic -= Time.deltaTime * 0.05f;				
			
			if(_angelic <= 0f)
			{
				angelWings.SetActiveRecursively(false);
			}
		}
	}
	
	private void jump()
	{
		// A jump starts only from the ground; otherwise the swipe is stored and replayed on
		// landing. Starting a jump cancels any slide.
		if(_playerJump <= -1f) //jump
		{
			_playerJump = 1f;
			_playerVelocityY = 0f;
			_playerDuck = 0f;
			currentAction = playerAction.jumping;
			
			if(_isBoosting == false) //else - BOOST ANIMATION is continuing
				playRandomAnimation(clipsJump);
						
			transform.audio.clip = audioJump;
			audio.Play();
		}
		else
		{
			_pendingJump = true;
		}
	}
	
	private void duck()
	{		
		// A slide cannot start in the air or during another slide. The swipe is stored and
		// replayed once the slide ends, and it is queued again if the player is still airborne.
		if(_playerJump <= -1f && _playerDuck <= 0f) //if not already jumping or sliding
		{
			_playerDuck = 1f;
			
			currentAction = playerAction.sliding;
			if(_isBoosting == false) //else - BOOST ANIMATION is continuing
				playRandomAnimation(clipsDuck);
			
			createEffect(effect_slide);
			
			audio.clip = audioSlide;
			audio.Play();
			
		}
		else
		{
			_pendingDuck = true;
		}
		
	}

	///player stumbling from wrong direction
	private void stumble()
	{
		// Boost and invisibility ignore stumbles entirely, including those that boots would
		// absorb.
		if(_isBoosting || _isInvisible)
		{
			return;
		}	
		
		// Boots health above 0 absorbs the stumble, with the same interval rule as in killPlayer.
		// Once health is 0 or below, stumbles play out normally.
		if(gameController.healthBoots > 0f)
		{
			if(Time.time >= _nextBootsVincibleTime)
			{
				gameController.healthBoots--;
				_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
				if(gameController.healthBoots > -0.1f)
				{
					createEffect (p_bootsCollision);
					audio.PlayOneShot(audioShield);
				}
			}
			
			if(gameController.healthBoots <= 0.1f)
				enableBoots(false);
			return;
		}

		// A stumble already in progress is not restarted.
		if(_playerStumble <= 0f)
		{
			_playerStumble = 1f;
			currentAction = playerAction.stumble;
			playRandomAnimation(clipsStumble);
			audio.clip = audioStumble;
			audio.Play();
			
			raiseEvent(playerEventType.playerStumbled, this);
			
		}
	}
		
	/// <summary>
	/// Clears the lasting power-up effects, although the power-up flags stay as they are, and
	/// starts the two-second dying state. It then plays the animation, effect and sound that match
	/// deathReason.
	/// </summary>
	private void die()
	{	
		removeAllPowerupEffects();	
		
		currentAction = playerAction.dying;
		_deathTimeOut = 2f;
		
		// Uses the rotation at 0.49, just before the midpoint where the heading switches, so the
		// death pose faces the cell's incoming direction.
		transform.rotation = _currentCell.getCellProgressRotation(0.49f, currentDirection, pendingDirection);
		
		// Reasons without a case, such as noLeanStumble, only start the timer and rotate the
		// player.
		switch (deathReason) {
		case playerCollisionResult.caughtByMonster:
			playAnimation(clipDieMonster.name);
			audio.clip = audioCaughtByBear;
			audio.Play();
			break;
			
		case playerCollisionResult.noDuck:
			playAnimation(clipDieDuck.name);
			createEffect(effect_crash);
			audio.clip = audioSplat;
			audio.Play();
			break;
			
		case playerCollisionResult.noJumpGap:
			playAnimation(clipDieGap.name);
			createEffect(effect_splash);
			
			audio.clip = audioFall;
			audio.Play();
			break;
			
		case playerCollisionResult.noJumpGapAlmost:
			playAnimation(clipDieJump.name);
			createEffect(effect_crash);
			
			// The small forward and downward nudges only affect this frame's pose, because
			// updateProgress stops moving the player while dying.
			transform.Translate(Vector3.forward * 0.25f );
			transform.Translate(Vector3.down * 0.25f );
			
			audio.clip = audioSplat;
			audio.Play();
			break;
			
		case playerCollisionResult.noJumpObstacle:
			playAnimation(clipDieJump.name);
			createEffect(effect_crash);
			
			audio.clip = audioSplat;
			audio.Play();
			break;
			
		case playerCollisionResult.hitBomb:
			playAnimation(clipDieBomb.name);
			break;
			
		case playerCollisionResult.noLean:
			playAnimation(clipDieGap.name);
			
			audio.clip = audioFall;
			audio.Play();
			break;
			
		case playerCollisionResult.noTurn:
			playAnimation(clipDieWall.name);
			createEffect(effect_crash);
			
			transform.Translate(Vector3.forward * 0.5f);
			
			audio.clip = audioSplat;
			audio.Play();
			break;
			
		default:
			break;
		}

	}
	
	// Animation Bits
	private string getRandomAnimation(List<AnimationClip> anims)
	{
		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
		// Count - 1.
		return anims[Random.Range(0, anims.Count)].name;
	}
	
	private void setAnimationSpeed(List<AnimationClip> anims, float speed)
	{
		// Sets only the body animation speeds, not the boots copies.
		foreach(AnimationClip anim in anims)
			animation[anim.name].speed = speed;
	}
	
	private void configureAnimations()
	{
        // Run clips loop, while jump, duck and stumble clips play once at 1.25, 0.75 and 1 times
        // normal speed. The run clips' speed is not set here.
        foreach (AnimationClip anim in clipsRun) {
            animation[anim.name].wrapMode = WrapMode.Loop;
			updateBootsAnimation(anim.name, 1f, WrapMode.Loop);
        }        

        const float _jumpSpeed = 1.25f;
        const WrapMode _jumpWMode = WrapMode.Once;
        foreach (AnimationClip anim in clipsJump) {
            animation[anim.name].wrapMode = _jumpWMode;
            animation[anim.name].speed = _jumpSpeed;
			updateBootsAnimation(anim.name, _jumpSpeed, _jumpWMode);
        }

        const float _duckSpeed = .75f;
        const WrapMode _duckWMode = WrapMode.Once;
        foreach (AnimationClip anim in clipsDuck) {
            animation[anim.name].wrapMode = _duckWMode;
            animation[anim.name].speed = _duckSpeed;
			updateBootsAnimation(anim.name, _duckSpeed, _duckWMode);
        }

        const float _stumbleSpeed = 1f;
        const WrapMode _stumbleWMode = WrapMode.Once;
        foreach (AnimationClip anim in clipsStumble) {
            animation[anim.name].wrapMode = _stumbleWMode;
            animation[anim.name].speed = _stumbleSpeed;
			updateBootsAnimation(anim.name, _stumbleSpeed, _stumbleWMode);
        }
    }
	
	private void updateBootsAnimation(string name, float speed, WrapMode wm)
	{
		for(int i = 1; i<bootsAnimation.Count; i++)
		{
			// Each boots animation from index 1 up must contain a clip with this name.
			bootsAnimation[i][name].speed = speed;
		}
	}

	public void playRandomAnimation(List<AnimationClip> anims)
	{		
		playAnimation(getRandomAnimation(anims));
	}
	
	public void playAnimation(string clip)
	{
		// CrossFade blends from the current clip into the new one, and the same blend is sent to
		// each boots animation so they stay in step.
		animation.CrossFade(clip);
		for(int i = 1; i<bootsAnimation.Count; i++)
			bootsAnimation[i].CrossFade(clip);
	}
	
	public void playRandomAnimationQueued(List<AnimationClip> anims)
	{		
		playAnimationQueued(getRandomAnimation(anims));				
	}
	
	public void playAnimationQueued(string clip)
	{
		// The queued clip starts after the clip currently playing finishes, on the body and on
		// each boots copy.
		animation.CrossFadeQueued(clip);
		for(int i = 1; i<bootsAnimation.Count; i++)
			bootsAnimation[i].CrossFadeQueued(clip);
	}
	
	public void pickPowerup(PowerupsController.PowerupType powerupType)
	{
		//if there is already a powerup enabled then remove it
		if(_effects.ContainsKey(powerupType))
		{
			removePowerupEffect(powerupType);
		}
		
		audio.PlayOneShot(audioPickPowerup);
		// The pickup flash is a separate instance that is not kept in _effects.
		Transform _pickPowerupClone = (Instantiate(effect_pickPowerup, 
						transform.position, transform.rotation) as GameObject).transform;
		_pickPowerupClone.parent = transform;
		
		// Only Boost, Magnet and Invisible get a lasting effect; any other type leaves no entry in
		// _effects.
		switch(powerupType)
		{
		case PowerupsController.PowerupType.Boost:
			//create the effect
			_effects[powerupType] = Instantiate(effect_boost, 
					transform.position, transform.rotation) as EffectParticle;
			break;
		case PowerupsController.PowerupType.Magnet:
			//create the effect
			_effects[powerupType] = Instantiate(effect_magnet, 
					transform.position, transform.rotation) as EffectParticle;
			break;			
		case PowerupsController.PowerupType.Invisible:
			//create the effect
			_effects[powerupType] = Instantiate(effect_invisible, 
					transform.position, transform.rotation) as EffectParticle;
			break;				
		}
		
		//only if we created an effect
		if(_effects.ContainsKey(powerupType))
			_effects[powerupType].transform.parent = transform;
	}
	
	private void removePowerupEffect(PowerupsController.PowerupType powerupType)
	{
		//check if the effect should be removed
		if(_effects.ContainsKey(powerupType))
		{
			//disable it
			_effects[powerupType].enable(false);
	
			//remove it from the dict.
			_effects.Remove(powerupType);
		}
	}
	
	/// <summary>
	/// die calls this, so every lasting effect is gone from the moment of death.
	/// </summary>
	private void removeAllPowerupEffects()
	{
		removePowerupEffect(PowerupsController.PowerupType.Invisible);
		removePowerupEffect(PowerupsController.PowerupType.Magnet);
		removePowerupEffect(PowerupsController.PowerupType.Boost);
	}
	
	/// <summary>
	/// The projector's world height sets the shadow plane's scale in updateShadow.
	/// </summary>
	public GameObject shadowProjector;
	public GameObject shadowPlane;
    public float _magicNumForProjection = 6.5f;
	public Vector3 orgShadowSize = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Above a height of 2.8, the plane's scale is 1 - (h - 2.8)/2.8, clamped to the range 0 to 1
	/// and multiplied by _magicNumForProjection. For example, a height of 4.2 gives 0.5 × 6.5 =
	/// 3.25 times the original x and z. At or below 2.8 the original size is used, and the plane
	/// stays at a height of 0.85 in both cases.
	/// </summary>
	private void updateShadow()
	{
		float _playerHeight = shadowProjector.transform.position.y;
		if(_playerHeight >2.8f)
		{
			float _t = Mathf.Clamp(1f - (_playerHeight-2.8f)/2.8f, 0f , 1f);
			_t = _t * _magicNumForProjection;
			shadowPlane.transform.localScale = new Vector3(
				orgShadowSize.x*_t,
				1,
				orgShadowSize.z*_t
				);
			shadowPlane.transform.position = new Vector3(
				shadowPlane.transform.position.x,
				0.85f,
				shadowPlane.transform.position.z);
		}else
		{
			shadowPlane.transform.localScale = orgShadowSize;
			shadowPlane.transform.position = new Vector3(
				shadowPlane.transform.position.x,
				0.85f,
				shadowPlane.transform.position.z);
		}
	}
}
