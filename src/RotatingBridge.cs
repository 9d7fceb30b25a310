/*
 * Turns the bridge about z toward targetRotation when the base class fires its action. When the
 * triggers release it turns back to the starting angle, unless staysOnFinalRotation is set. State
 * a means resting at the start and b means resting at the target; the other two states are the
 * turns. RESET snaps the rotation back and clears the base class state.
 */
using UnityEngine;

public class RotatingBridge : PlatformWithAction
{
	private enum eBridgeState
	{
		a,
		b,
		aTOb,
		bTOa
	}

    private eBridgeState currentState;
    public float rotationSpeed = 360;
    public float targetRotation;
    private Quaternion originalRotation;
    public bool staysOnFinalRotation = true;
    
    void Start()
	{
	    originalRotation = transform.rotation;
        currentState = eBridgeState.a;
	}

    void Update()
	{
	    // The base trigger logic runs first, so a PerformAction fired this frame starts the turn
	    // on the same frame.
	    base.Update();

        if (currentState == eBridgeState.aTOb)
        {
            Vector3 euler = transform.eulerAngles;
            float step = rotationSpeed * Time.deltaTime;
            euler.z = Mathf.MoveTowardsAngle(euler.z, targetRotation, step);
            transform.eulerAngles = euler;
            // MoveTowardsAngle returns the target exactly once it is within one step. At 360
            // degrees per second and 60 frames per second, a 90 degree turn ends after about 15
            // frames.
            if (euler.z == targetRotation) { currentState = eBridgeState.b; }
        }
        else if (currentState == eBridgeState.bTOa)
        {
            Vector3 euler = transform.eulerAngles;
            float step = rotationSpeed * Time.deltaTime;
            euler.z = Mathf.MoveTowardsAngle(euler.z, originalRotation.eulerAngles.z, step);
            transform.eulerAngles = euler;
            if (euler.z == originalRotation.eulerAngles.z) { currentState = eBridgeState.a; }
        }
	}
	
	public override void StopAction()
	{
		// Only a bridge that does not keep its final rotation turns back, and a bridge still
		// mid-turn reverses from its current angle.
		if (!staysOnFinalRotation) currentState = eBridgeState.bTOa;
	}
	
	public override void PerformWarning()
	{
		
	}
	
	public override void PerformAction() {	currentState = eBridgeState.aTOb;}

	void OnEnable()
	{
		Messenger.AddListener( "RESET", OnReset );
	}

	void OnDisable()
	{
		Messenger.RemoveListener( "RESET", OnReset );
	}

	void OnReset()
	{
		OnPlatformWithActionReset();
		// The rotation snaps back at once instead of turning.
		transform.rotation = originalRotation;
		currentState = eBridgeState.a;
	}

}
