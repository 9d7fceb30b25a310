using System;
using UnityEngine;

/// <summary>
/// Trigger zone for a puzzle junction. On Dalek entry it saves the collectible count and loads the
/// "Transition" scene in the background. When the level reloads after that junction, Start restores
/// position, collectibles, object lists and facing, then completes the junction.
/// </summary>
public class PuzzleJunction : PlatformCondition
{
	private enum State
	{
		Inactive,
		DalekPresent,
		Transition,
		Puzzle,
		Completed
	}
	
	public string levelToLoad = "junction2";
	public float minimumTransitionTime = 3.0f;
	
	public GameObject transitionPrefab;
	public AudioClip transitionSound;
	
	[SerializeField] private PlayerSpawner m_PlayerSpawner;
	[SerializeField] private DalekControl m_Dalek;
	[SerializeField] private int m_EngineIndex;
	[SerializeField] private DalekControl.AirControlType m_AirControlType;
	[SerializeField] private bool m_EnableShield;
	[SerializeField] private int m_ShootIndex;
	[SerializeField] private bool m_RepairDamaged;
	[SerializeField] private Transform m_ReturnPosition;
	[SerializeField] private float m_FacingDirection = 1.0f;
	[SerializeField] private GameObject[] m_DisableList;
	[SerializeField] private GameObject[] m_EnableList;
	
	private bool waitingPrevVO = false;
	private State m_State;
	private bool m_DalekDetected;
	private AsyncOperation asyncLoadOp;
	private float timeInTransition;
	private float timeWaitingForVO;
	
	/// <summary>
	/// The return branch runs only when the stored junction name matches levelToLoad, ignoring
	/// case. The flag is cleared here so only one junction consumes it.
	/// </summary>
	void Start()
	{
		// Init the base
		base.Start();
		
		// Start off
		SetState(State.Inactive);
		
		// Test if we just returned from a junction
		if ( TransitionController.completedJunction &&
		     string.Equals(
				 TransitionController.completedJunctionName,
		    	 levelToLoad,
		    	 StringComparison.InvariantCultureIgnoreCase) )
		{
			// Yay! It's the right one! Reset the junction flag
			TransitionController.completedJunction = false;
			
			// Set us and the dalek into the return position
			if ( m_ReturnPosition != null )
			{
				// This object moves first and the Dalek is then placed on it, so both end up at
				// the return point.
				transform.position = m_ReturnPosition.position;
			}
			
			// Disable the spawner object if there is one
			if ( m_PlayerSpawner != null )
			{
				m_PlayerSpawner.gameObject.SetActive(false);
			}
			
			// Match the dalek to us
			m_Dalek.transform.position = transform.position;
			
			// Match the stored artron
			if(FindObjectOfType<Dalek_CollectibleCounter>())
				FindObjectOfType<Dalek_CollectibleCounter>().collected = TransitionController.artronCollectedInPlatformer;
			
			// Disable, enable as identified
			foreach ( GameObject obj in m_DisableList )
			{
				obj.SetActive(false);
			}
			foreach ( GameObject obj in m_EnableList )
			{
				obj.SetActive(true);
			}
			// m_Dalek and its FacingManager are used without null checks and must be assigned.
			FacingManager facer = m_Dalek.GetComponent<FacingManager>();
			facer.SetFacingManual(m_FacingDirection);
			
			// Go to completed
			SetState(State.Completed);
		}
	}
	
	void Update()
	{
		switch ( m_State )
		{
		case State.Inactive:
		{
			// Test if the Dalek has walked in  
			if ( m_DalekDetected )
			{
				// Without a level name or a Pro license the Dalek is not disabled. The flow then
				// passes through Transition straight to Completed.
				if ( ShouldDoPuzzleJunctions() )
				{
					m_Dalek.DisableForPuzzleJunction();
					
					// The result is used directly, so a HideOnLevelEnd must exist in the scene
					// whenever junctions run.
					HideOnLevelEnd comp = FindObjectOfType<HideOnLevelEnd>();
					comp.OnLevelEnd();
				}
				
				SetState(State.DalekPresent);
			}
		}
		break;
		case State.DalekPresent:
		{
			// Hologram VO is waited on for at most 3 s and player VO for at most 20 s, so a stuck
			// channel cannot block the junction.
			if (waitingPrevVO)
			{
				timeWaitingForVO += Time.deltaTime;
				
				// Wait for hologram voiceover, or prev VO to be complete
				waitingPrevVO = (UITardisHologramTrigger.WaitingForPlayerVO && timeWaitingForVO < 3.0f) || 
					            (AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO) && timeWaitingForVO < 20.0f);
			}
			else
			{
				// Wait for the transition Stinger or immediately goto completed
				SetState(State.Transition);
			}
		}
		break;
		case State.Transition:
		{
			// Check if we're completing at all
			if ( ShouldDoPuzzleJunctions() )
			{
				// Count up in transition
				timeInTransition += Time.deltaTime;
				
				// Start Pre-loading - but don't transition until minimum time is up
				if ( asyncLoadOp == null )
				{
					// Only attempt to load with a valid level!
					if ( Application.CanStreamedLevelBeLoaded("Transition") )
					{
						// Reached only if the load could not start in SetState; it is retried each
						// frame.
						asyncLoadOp = Application.LoadLevelAsync("Transition");
						// Holding activation lets the load finish early without switching scenes
						// before minimumTransitionTime (3 s by default).
						asyncLoadOp.allowSceneActivation = false;	
					}
				}
				if ( timeInTransition >= minimumTransitionTime && asyncLoadOp != null )
				{
					// Allow the scene to load after the transition time
					asyncLoadOp.allowSceneActivation = true;
				}
			}
			else
			{
				SetState(State.Completed);
			}
		}
		break;
		case State.Puzzle:
			// Do nothing - just wait for that damn thing to Dalek away
			break;
		case State.Completed:
			// Completed keeps the platform condition true on every frame.
			triggering = true;
			break;
		}
	}
	
	public bool IsInactive()
	{
		return m_State == State.Inactive;
	}
	
	private void SetState(State _state)
	{
		m_State = _state;
		switch ( m_State )
		{
		case State.Inactive:
			break;
		case State.DalekPresent:
			// Snapshot taken on entry; Update then polls until both sources finish or time out.
			waitingPrevVO = UITardisHologramTrigger.WaitingForPlayerVO ||
				            AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO);
			break;
		case State.Transition:
		{
			timeWaitingForVO = 0.0f;
			
			// Only do a transition if it is feasible...
			if ( ShouldDoPuzzleJunctions() )
			{
				// Log that we're leaving the session!
				StatLogger.LogGameSessionTime(Time.timeSinceLevelLoad, Application.loadedLevelName + "_" + levelToLoad);	

				// Start the transition code
				AudioManager.PlayOneShot(transitionSound);
				timeInTransition = 0; 
				// A lower background priority gives the async load less of each frame.
				Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
				
				// Set the flags for the transition and main scenes
				TransitionController.puzzleToLoad = levelToLoad;
				// Static fields carry both level names across the scene load.
				TransitionController.platformerLevel = Application.loadedLevelName;
				
				// Start pre-loading now
				if ( Application.CanStreamedLevelBeLoaded("Transition") )
				{
					asyncLoadOp = Application.LoadLevelAsync("Transition");
					asyncLoadOp.allowSceneActivation = false;
				}
				
				// Start the transition effect
				Transform puzzleIntro = ((GameObject)Instantiate(transitionPrefab)).transform;
				
				// Show it immediately
				if ( puzzleIntro != null )
					puzzleIntro.gameObject.SetActive(true);
			}
		}
		break;
		case State.Puzzle:
			// Do nothing - just wait for that damn thing to Dalek away
			break;
		case State.Completed:
			// Perform upgrades; changeover to completed junction
			PerformUpgrades(m_Dalek);
			
			// Set the current checkpoint to this! Companion Cube 2nd
			DalekCheckpointController dalekCheckController = FindObjectOfType<DalekCheckpointController>();
			// The checkpoint becomes this junction, so a respawn uses its position, facing and
			// disable list.
			dalekCheckController.SetCheckpointPosition(transform.position, m_FacingDirection, this.levelToLoad, this.m_DisableList);
			
			// Set the condition to true, in case it didn't happen already!
			triggering = true;
			// Cleared after upgrades; Start has already finished using m_Dalek before this state
			// is set.
			m_Dalek = null;
			break;
		}
	}
	
	private void OnTriggerEnter2D(Collider2D _other)
	{
		DalekControl dalek = _other.GetComponent<DalekControl>();
		// Only counted while Inactive. The collectible count is stored now so Start can restore it
		// after the return.
		if ( m_State == State.Inactive && dalek != null ) 
		{
			m_DalekDetected = true;
			
			if(FindObjectOfType<Dalek_CollectibleCounter>())
				TransitionController.artronCollectedInPlatformer = FindObjectOfType<Dalek_CollectibleCounter>().collected;
		}
	}
	
	/// <summary>
	/// A zero index, None or false leaves that upgrade unchanged; each set field is applied
	/// independently.
	/// </summary>
	private void PerformUpgrades(DalekControl dalek_control)
	{
		// Resolve the upgrades
		// Do all of them, just in case.
		if ( m_EngineIndex > 0 ) 
			dalek_control.SetActiveEngine(m_EngineIndex);
		if ( m_AirControlType != DalekControl.AirControlType.None )
			dalek_control.SetAirControlType(m_AirControlType);
		if ( m_EnableShield )
			dalek_control.SetShieldType(true);
		if ( m_ShootIndex > 0 )
		{
			DalekShooting shooting = dalek_control.GetComponentInChildren<DalekShooting>();
			shooting.SetActiveIndex(m_ShootIndex);
		}
		if ( m_RepairDamaged )
		{
			dalek_control.RepairDamaged();
		}
	}
	
	/// <summary>
	/// A junction runs only with a non-empty level name and a Pro license; otherwise it completes
	/// in place.
	/// </summary>
	private bool ShouldDoPuzzleJunctions()
	{
		// Test if there's a level to transition to
		if ( string.IsNullOrEmpty(levelToLoad) )
			return false;
		
		// Test the Licensing
		return Application.HasProLicense();
	}
}
