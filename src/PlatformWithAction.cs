/*
 * Base class for platforms driven by a list of PlatformCondition triggers. Each frame, Update
 * counts the conditions that are triggering. When the trigger rule becomes met (any one condition,
 * or all of them with requiresAllTriggers), it calls PerformWarning and starts an actionDelay
 * countdown that ends in PerformAction and the trigger sound. When the rule stops being met, it
 * calls StopAction. A RESET message clears the conditions and the triggered state.
 */
using UnityEngine;
using System.Collections.Generic;

abstract public class PlatformWithAction : MonoBehaviour
{
    // Resettable Delay Action (doors, etc.)
    public float actionDelay = 1.0f;
    /// <summary>
    /// A value of -1 or 0 means no countdown is running; a positive value counts down in seconds.
    /// </summary>
    private float currentActionDelay;
    public bool requiresAllTriggers;
    private bool isTriggering;
    public AudioClip triggerSound;

    public List<PlatformCondition> triggers;

	public abstract void PerformAction();
	public abstract void PerformWarning();
	public abstract void StopAction();

    void Start()
	{
	    currentActionDelay = -1.0f;
	}

    public virtual void OnAnyTriggerEntered()
	{
		PerformWarning();
	}

	public virtual void OnAllTriggerExited()
	{
		currentActionDelay = -1.0f;
		StopAction();
	}

	/// <summary>
	/// Called at the end of every Update so subclasses can do their own per-frame work.
	/// </summary>
	public virtual void PlatformUpdate(){}

	protected void Update()
	{
		// True when the trigger rule is met: every trigger with requiresAllTriggers, otherwise at
		// least one.
		bool allTriggersTriggering = false;
		int triggerCount = 0;
		foreach (PlatformCondition trigger in this.triggers)
		{
			if (trigger.IsTriggering()) triggerCount++;	
		}
		
		if (requiresAllTriggers)
		{
			if (triggerCount == triggers.Count)
			allTriggersTriggering = true;
		}
		else if (triggerCount > 0)
		{
			allTriggersTriggering = true;
		}
		
        // With no triggers the platform counts as triggered from its first frame, and again after
        // each reset; the exit branch below never runs for it.
        if (!isTriggering && (allTriggersTriggering || triggers.Count == 0))
        {
            OnAnyTriggerEntered();
            currentActionDelay = actionDelay;
            isTriggering = true;
        }

        if (triggers.Count > 0 && isTriggering && !allTriggersTriggering)
        {
            OnAllTriggerExited();
            isTriggering = false;
        }

        // With actionDelay 1.0, the action fires on the frame the countdown reaches 0 or below,
        // about one second after entry. An actionDelay of 0 or less never fires, because the
        // countdown never starts.
        if (currentActionDelay > 0 && isTriggering)
        {
            currentActionDelay -= Time.deltaTime;
            if (currentActionDelay <= 0)
            {
                PerformAction();
				AudioManager.PlayOneShot(triggerSound);
            }
        }

	    PlatformUpdate();
	}

	public virtual void OnEnable()
	{
		Messenger.AddListener( "RESET", OnPlatformWithActionReset );
	}

	public virtual void OnDisable()
	{
		Messenger.RemoveListener( "RESET", OnPlatformWithActionReset );
	}

	protected void OnPlatformWithActionReset()
	{
		// Setting the value to zero stops any countdown in progress, so a pending action does not
		// fire after a reset.
		currentActionDelay = 0.0f;
		
		foreach (PlatformCondition trigger in this.triggers)
		{
			trigger.ClearTriggering();
			
		}
		
		isTriggering = false;
	}
}
