using UnityEngine;

//a script attached to a trays down in the palette panel,
//that will stretch their borders depeding on the number of availble commands for that category of commands
public class CommandTray : MonoBehaviour 
{
	[SerializeField]
	private GameObject commandTray;

	[SerializeField]
	private CommandUnlocking commandUnlocking;

	/// <summary>
	/// Static, so every tray shares the first tray's start position; 0 means not yet recorded, and
	/// a real position of exactly 0 would be recorded again by the next tray.
	/// </summary>
	private static float commandTrayStartPosX = 0;

	void Start()
	{
		commandUnlocking = GameObject.Find("CommandUnlocking").GetComponent<CommandUnlocking>();
		if(commandTrayStartPosX == 0f)
			commandTrayStartPosX = commandTray.transform.localPosition.x;
	}
	
	/// <summary>
	/// Tray widths come from CommandUnlocking and are matched by button name, so renaming a button
	/// leaves its tray unchanged.
	/// </summary>
	public void ChangeSize()
	{
		//depending on the name of the button asociated with the command tray update the tray;s width according to the availbe 
		//commands
		if(gameObject.name == "Movement_Button")
			commandTray.GetComponent<UI2DSprite>().width = commandUnlocking.commandTrayWidthMovement;
		if(gameObject.name == "Action_Button")
			commandTray.GetComponent<UI2DSprite>().width = commandUnlocking.commandTrayWidthAction;
		if(gameObject.name == "Logic_Button")
			commandTray.GetComponent<UI2DSprite>().width = commandUnlocking.commandTrayWidthLogic;
		if(gameObject.name == "Condition_Button")
			commandTray.GetComponent<UI2DSprite>().width = commandUnlocking.commandTrayWidthCondition;
		if(gameObject.name == "Saved_Button")
			commandTray.GetComponent<UI2DSprite>().width = commandUnlocking.commandTrayWidthFunction;
	}
}
