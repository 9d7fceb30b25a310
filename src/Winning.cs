using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for a level's win logic; subclasses override CheckWinningCondition,
/// SetUpStartCommands and WinningSolution, and the subclass type name is what gets logged and used
/// as the level name.
/// </summary>
public class Winning : MonoBehaviour
{
	[SerializeField] protected GameObject target;
	
	[HideInInspector]
	public bool userPressedSolve;
	
	//LoadFunction for loading the answer function
	public LoadFunction LF;
	
	//Sound for when the player completes a level
	public AudioClip WinSound;
	
	//Commands you want to unlock for the player
	public List<CommandList.commands> commandsToAdd = new List<CommandList.commands>();
	
	//Gets the level instructions
	public List <string> instructionXML = new List<string>();
	
	public float puzzleStartTime = 0;
	
	//logs the start of the level
	public void Awake(){
		// Reset each load so a level only counts as solved by the player until the solve button
		// sets this.
		userPressedSolve = false;
		StatLogger.LogEvent("game_level", "started", "game_level_name", this.GetType().Name);		
		puzzleStartTime = Time.timeSinceLevelLoad;
	}

	void Start () {
		MenuMusic.DestroyMenuMusic();
	}
	
	public virtual void SetUpStartCommands(){
	}
	
	//logs how long the puzzle took and restarts the timer
	public void LogGameSessionTime () {
		StatLogger.LogGameSessionTime(Time.timeSinceLevelLoad - puzzleStartTime, this.GetType().Name);
		puzzleStartTime = Time.timeSinceLevelLoad;
	}
	
	//function for checking if they won the level
	public bool CheckLevelWon (GameObject popUp)
	{
		// Only a true win condition logs, plays the sound and records the completed level;
		// otherwise nothing changes.
		if (CheckWinningCondition())
		{
			// Command count is logged only when the player solved it without pressing solve.
			if (!userPressedSolve)
			{
				int commandsUsed = 0;
				RootSyntaxContainer RSC = GameObject.Find("RootScope").GetComponent<RootSyntaxContainer>();
				RSC.syntaxElement.Visit((v, x, y, attached) =>
				{
					// Counts only real commands: conditions, start/end markers, plain scope blocks
					// and the parentless root are skipped.
					if (!(v is Condition) && !(v is StartEndCommand) && v.parentScope != null && v.GetType() != typeof(ScopeBlock))
					{
						commandsUsed++;
					}
				}, 0, 0);
				StatLogger.LogEvent("game_level", "completed", 
					"game_level_name", this.GetType().Name, "commands_used", commandsUsed.ToString());
			}
            // Logs the elapsed time and restarts the timer, so a later win only counts time since
            // this one.
            LogGameSessionTime();
			
			// Restores normal speed in case play was slowed or paused.
			Time.timeScale = 1f;
			
			TransitionController.completedJunctionName = this.GetType().Name;
			AudioManager.PlayBlockedOneShot(WinSound, AudioManager.Channel.Player);
			return true;
		}
		return false;
	}
	
	//function for checking if the player won
	public virtual bool CheckWinningCondition()
	{
		// Default is never won; each level must override this.
		return false;
	}
	
	void Update () {
	}
	
	//shows the correct functions for winning
	public virtual void WinningSolution(SyntaxElement syntaxElement){
	}
}
