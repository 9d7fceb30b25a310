/*
 * Drives a SmoothMoves BoneAnimation through Idle, Move, Action and Loop states, and plays
 * alternating footstep sounds while moving. Callers switch state through the Play methods, which
 * all go through SetState. Update refreshes facing from the FacingManager base, then runs
 * per-state work. In Move, the walk animation speed follows the body's speed along the facing
 * direction. In Action, the clip's progress is tracked for GetActionCompletion. User trigger
 * events set a flag that callers poll with CheckAndClearTrigger.
 */
using System;
using UnityEngine;
using SmoothMoves;

public class SMAnimController : FacingManager 
{
	/// <summary>
	/// Invalid plays nothing; Idle and Move loop their configured clips; Action and Loop play a
	/// clip named by the caller.
	/// </summary>
	private enum InternalState
	{
	    Invalid = -1,
        Idle = 0,
        Move,
        Action,
        Loop
    }
    
    private enum ActionState
    {
        Started = 0,
        Progress,
        Done
    }
    
    [SerializeField] private BoneAnimation m_BoneAnimation;
    [SerializeField] private string m_IdleAnim = "idle";
    [SerializeField] private string m_MoveAnim = "walk";
    [SerializeField] private float m_MoveAnimSpeed = 8.0f;
	
	// Added to make foot steps audible
	public AudioClip leftFootStomp;
	public AudioClip rightFootStomp;
	public float footStompDelay = 0.9f;
	public float footstepSoundVariation = 0.4f;
	
    /// <summary>
    /// Starting as Invalid means the first PlayIdle or PlayMove always starts its clip, because
    /// SetState compares with the previous state.
    /// </summary>
    InternalState m_State = InternalState.Invalid;
    
    /// <summary>
    /// Set by UserTriggerListener, and cleared on every state change and by CheckAndClearTrigger.
    /// </summary>
    bool m_Trigger;
    
    string m_CurrentAnim;
    
    /// <summary>
    /// Only meaningful while m_State is Action; UpdateActionState advances it from Started to
    /// Progress to Done.
    /// </summary>
    ActionState m_ActionState;
	
	
	private bool isLeftNext;
	private float stompTime;
	private AudioSource leftFoot;
	private AudioSource rightFoot;
	
	/// <summary>
	/// The delegate registered here is removed in OnDestroy, so the two must stay paired.
	/// </summary>
	void Start() 
	{
		base.Start();
		
		// Hookup the user trigger
		m_BoneAnimation.RegisterUserTriggerDelegate(UserTriggerListener);
		
		// Create the footstep sources
		var leftSourcego = new GameObject("LeftSource");
		// Both sources sit at the character origin as children, so they move with it.
		leftSourcego.transform.parent = this.transform;
		leftSourcego.transform.localPosition = Vector3.zero;
		
		leftFoot = leftSourcego.AddComponent<AudioSource>();
		leftFoot.clip = leftFootStomp;
		leftFoot.playOnAwake = false;
		leftFoot.rolloffMode = AudioRolloffMode.Linear;

		var rightSourcego = new GameObject("RightSource");
		rightSourcego.transform.parent = this.transform;
		rightSourcego.transform.localPosition = Vector3.zero;
		
		rightFoot = rightSourcego.AddComponent<AudioSource>();
		rightFoot.clip = rightFootStomp;
		rightFoot.playOnAwake = false;
		rightFoot.rolloffMode = AudioRolloffMode.Linear;

		// Both are registered with AudioManager, which may adjust them along with other world
		// sound sources.
		AudioManager.RegisterWorldSFXSource(leftFoot);
		AudioManager.RegisterWorldSFXSource(rightFoot);
	}
	
	void Update()
	{
		float time_step = Time.deltaTime;
		
		UpdateFacing();
		
		UpdateState(time_step);
	}
    
    void OnDestroy()
    {
        m_BoneAnimation.UnregisterUserTriggerDelegate(UserTriggerListener);
        
        base.OnDestroy();
    }
    
    /// <summary>
    /// Idle and Move only restart when entering from a different state, so repeated PlayMove calls
    /// don't reset the walk cycle. Action always rewinds to time 0. Invalid plays nothing.
    /// </summary>
    void SetState(InternalState _state, string _anim)
    {
        InternalState prev = m_State;
        m_State = _state;
        m_Trigger = false;
        
        switch ( m_State )
        {
        case InternalState.Idle:
            if ( prev != InternalState.Idle )
            {
                AnimationStateSM anim_idle = PlayAnim(m_IdleAnim);
                // A random start phase keeps several idle characters from moving in step.
                anim_idle.normalizedTime = UnityEngine.Random.value;
            }
            break;
        case InternalState.Move:
            if ( prev != InternalState.Move )
            {
                AnimationStateSM anim_move = PlayAnim(m_MoveAnim);
                // 0.25 matches the lower clamp in UpdateState, which takes over on the next frame.
                anim_move.speed = 0.25f;  // Inital speed, tween over time
            }
            break;
        case InternalState.Action:
            AnimationStateSM animAction = PlayAnim(_anim);
            animAction.time = 0.0f;
            m_ActionState = ActionState.Started;
            break;
        case InternalState.Loop:
            PlayAnim(_anim);
            break;
        }
    }
    
    void UpdateState(float _time_step)
    {
        switch ( m_State )
        {
        case InternalState.Idle:
            break;
        case InternalState.Move:
        {
            Rigidbody2D body = rigidbody2D; 	// Accessing via this drops through the FacingManager base (which caches)
            Vector2 move_facing = transform.right * GetFacingSign();
            float walk_speed = Vector2.Dot(move_facing, body.velocity);
            // Walking at 4 with m_MoveAnimSpeed 8 gives 0.5. Moving backwards gives a negative
            // value, clamped to 0.25, and 20 gives 2.5, clamped to 2.
            float anim_speed = walk_speed / m_MoveAnimSpeed;
            anim_speed = Mathf.Clamp(anim_speed, 0.25f, 2.0f);
            AnimationStateSM anim = m_BoneAnimation[m_MoveAnim];
            anim.speed = anim_speed;
			
			// Footsteps - randomised volume and pitch
			stompTime += _time_step;
			// stompTime is not reset when entering Move, so the first step after a stop can come
			// sooner than footStompDelay.
			if (stompTime > footStompDelay) // Play and reset
			{
				// stomp sound...
				float volume = UnityEngine.Random.Range(-0.5f * footstepSoundVariation, 0.5f * footstepSoundVariation);
				// With variation 0.4, the random offset is in -0.2..0.2 around SFXVolume and is
				// clamped to 0..1; a zero SFXVolume stays silent.
				volume = AudioManager.SFXVolume > 0 ? Mathf.Clamp01(volume + AudioManager.SFXVolume) : 0;
				// Variation 0.4 gives a pitch between 0.8 and 1.2.
				float pitch = 1 + UnityEngine.Random.Range(-0.5f * footstepSoundVariation, 0.5f * footstepSoundVariation);
				if (isLeftNext) // Do left then right...
				{
					leftFoot.volume = volume;
					leftFoot.pitch = pitch;
					leftFoot.Play();
				}
				else 
				{
					rightFoot.volume = volume;
					rightFoot.pitch = pitch;
					rightFoot.Play();
				}
				isLeftNext = !isLeftNext;
				// clear time...
				stompTime = 0.0f;
			}
        }
        break;
        case InternalState.Action:
            UpdateActionState();
            break;
        case InternalState.Loop:
            break;
        }
    }
    
    /// <summary>
    /// Records m_CurrentAnim, which UpdateActionState and GetActionCompletion read back. Returns
    /// null when no BoneAnimation is set.
    /// </summary>
    AnimationStateSM PlayAnim(string _anim)
    {
		if ( m_BoneAnimation != null )
		{
	        m_CurrentAnim = _anim;
	        m_BoneAnimation.CrossFade(_anim);
	        
	        AnimationStateSM state = m_BoneAnimation[_anim];
	        return state;
		}
		return null;
    }
    
    /// <summary>
    /// Goes to Progress once the clip's time is above 0, then to Done when its time reads back at
    /// or below 0.
    /// </summary>
    void UpdateActionState()
    {
        // Get the animation
        AnimationStateSM state = m_BoneAnimation[m_CurrentAnim];
        
        // Check progress
        switch ( m_ActionState )
        {
        case ActionState.Started:
            if ( state.time > 0.0f )
            {
                m_ActionState = ActionState.Progress;
            }
            break;
        case ActionState.Progress:
            if ( state.time <= 0.0f )
            {
                m_ActionState = ActionState.Done;
            }
            break;
        }
    }
    
    /// <summary>
    /// Any user trigger event sets the flag; the event's contents are ignored.
    /// </summary>
    void UserTriggerListener(UserTriggerEvent _event)
    {
        m_Trigger = true;
    }
    
    public void SetBoneAnimation(BoneAnimation _bone_anim)
    {
        m_BoneAnimation = _bone_anim;
    }
    
    public void SetInvalid()
    {
        SetState(InternalState.Invalid, null);
    }

    public void PlayIdle()
    {
        SetState(InternalState.Idle, null);
    }
    
    public void PlayMove()
    {
        SetState(InternalState.Move, null);
    }
    
    public void PlayActionAnim(string _anim)
    {
        SetState(InternalState.Action, _anim);
    }
    
    public void PlayLoopAnim(string _anim)
    {
        SetState(InternalState.Loop, _anim);
    }
	
	/// <summary>
	/// Rewinds and plays the clip without changing m_State or m_CurrentAnim, so action tracking is
	/// untouched.
	/// </summary>
	public void PlayPartialAction(string _partial)
	{
		AnimationStateSM state = m_BoneAnimation[_partial];
		state.time = 0;
        m_BoneAnimation.Play(_partial);
	}
    
    /// <summary>
    /// Returns 1 outside an action or once it is Done; otherwise returns the current clip's
    /// normalizedTime.
    /// </summary>
    public float GetActionCompletion()
    {
        if ( m_State != InternalState.Action )
        {
            return 1.0f;
        }
        else if ( m_ActionState == ActionState.Done )
        {
            return 1.0f;
        }
        
        AnimationStateSM state = m_BoneAnimation[m_CurrentAnim];
        return state.normalizedTime;
    }
    
    /// <summary>
    /// Reading the flag also clears it, so each trigger is reported only once.
    /// </summary>
    public bool CheckAndClearTrigger()
    {
        bool ret = m_Trigger;
        m_Trigger = false;
        return ret;
    }
    
    public void SetIdleAnim(string _idle)
    {
        m_IdleAnim = _idle;
    }
    
    public void SetMoveAnim(string _move)
    {
        m_MoveAnim = _move;
    }
    
    /// <summary>
    /// updateColors is turned on before the color is set, in this method and in SetBoneColor.
    /// </summary>
    public void SetColor(Color _color)
    {
        m_BoneAnimation.updateColors = true;
        m_BoneAnimation.SetMeshColor(_color);
    }
    
    public void SetBoneColor(string _bone, Color _color)
    {
        m_BoneAnimation.updateColors = true;
        m_BoneAnimation.SetBoneColor(_bone, _color, 1.0f);
    }
    
    public Transform GetBoneTransform(string _name)
    {
        return m_BoneAnimation.GetBoneTransform(_name);
    }
}
