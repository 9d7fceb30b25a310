//Purpose of class: the names of the palette's commands and buttons, as the objects in CommandUnlocking.allCommands
//are named (case ignored); the lists of commands to unlock or to light up are made of these
public class CommandList
{
	public enum commands
	{
		MOVE,
		TURN_LEFT,
		TURN_RIGHT,
		WAIT,
		COLOR,
		SPEAK,
		BURN,
		HOVER,
		DROP,
		SHOOT,
		IF,
		REPEAT,
		REPEAT_FOREVER,
		REPEAT_UNTIL,
		AND,
		OR,
		NOT,
		THREAT,
		ENEMY,
		FACING,
		TOUCHING,
		FLOOR,
		NEXTTO,
		OPEN_DOOR,
		MOVEMENT_BUTTON,
		ACTION_BUTTON,
		LOGIC_BUTTON,
		CONDITION_BUTTON,
		SAVED_BUTTON,
		MY_COMMAND_1,
		MY_COMMAND_2,
		MY_COMMAND_3
	}

	public enum Buttons
	{
		PLAYBUTTON,
		HINTBUTTON
	}
}
