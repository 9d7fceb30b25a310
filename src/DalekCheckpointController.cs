/*
 * Tracks the player's latest checkpoint and respawns the player there. SetCheckpointPosition
 * stores a position, facing, name and object list. RestartAtLastCheckpoint shows a full-screen
 * fade, stops the body and disables this component. After 0.4 s, SetPositionToLastCheckpoint
 * broadcasts RESET, moves the player, deactivates the stored objects and applies the facing. After
 * 0.65 s, RestoreInterpolation hides the fade and re-enables the component. The start position
 * serves as the first checkpoint, named "Start".
 */
using UnityEngine;

public class DalekCheckpointController : MonoBehaviour
{
    private Vector3 initialPosition;
    private Vector3 lastCheckpointPosition;
    private float lastCheckpointFacing;
    
    private string lastCheckpointName;
    private GameObject[] lastCheckpointDisableList;

    private float lastFailedLoggedTime = 0.0f;

    private Quaternion initialRotation;
    
    private void Start()
    {
        initialPosition = gameObject.transform.position;
        initialRotation = gameObject.transform.rotation;
        
        lastCheckpointPosition = initialPosition;

        lastCheckpointName = "Start";
    }
    
    public string getLastCheckpointName() { return lastCheckpointName; }
    
    public void RestartAtLastCheckpoint()
    {
        // Logs a failure at most once per second of level time, so a second restart 0.5 s after
        // the first is not logged.
        if( Time.timeSinceLevelLoad - lastFailedLoggedTime > 1.0f )
        {
            StatLogger.LogEvent( "game_level", "failed", "game_level_name", Application.loadedLevelName, "game_distance_completed", lastCheckpointName);
            lastFailedLoggedTime = Time.timeSinceLevelLoad;
        }

        FullScreenFade fullscreenfade = Camera.main.GetComponentInChildren<FullScreenFade>();
        fullscreenfade.SetFadeVisible( true );
        rigidbody2D.velocity = Vector2.zero;

        
        enabled = false;
        // These methods are called by name through Invoke, so renaming either one means updating
        // these strings.
        Invoke("SetPositionToLastCheckpoint", .4f);
        Invoke("RestoreInterpolation", .65f);
    }

    private void SetPositionToLastCheckpoint()
    {
        Messenger.Broadcast( "RESET", MessengerMode.DONT_REQUIRE_LISTENER );
        
        gameObject.transform.position = lastCheckpointPosition;
        // Rotation always returns to the rotation captured in Start, not to a rotation stored with
        // the checkpoint.
        gameObject.transform.rotation = initialRotation; 
        
        if (lastCheckpointDisableList != null)
        {
            foreach (GameObject element in lastCheckpointDisableList)
            {
                element.SetActive(false);
            }
        }

        FacingManager manager = GetComponent<FacingManager>();
        // Until a checkpoint has been reached, lastCheckpointFacing holds its default of 0.
        manager.SetFacingManual( lastCheckpointFacing );
    }
    
    /// <summary>
    /// Returns the player to the spawn pose captured in Start and ignores any checkpoint.
    /// </summary>
    private void ResetPosition()
    {
        gameObject.transform.position = initialPosition;
        gameObject.transform.rotation = initialRotation;
    }

    public void RestoreInterpolation()
    {
        FullScreenFade fullscreenfade = Camera.main.GetComponentInChildren<FullScreenFade>();
        fullscreenfade.SetFadeVisible( false );
        enabled = true;
    }
    
    /// <summary>
    /// Stores the caller's array reference as the list that the next respawn deactivates.
    /// </summary>
    public void SetCheckpointPosition(Vector3 p_position, float facing, string name, GameObject[] disable_list)
    {
        lastCheckpointPosition = p_position;
        lastCheckpointFacing = facing;
        lastCheckpointName = name;
        lastCheckpointDisableList = disable_list;
    }
}
