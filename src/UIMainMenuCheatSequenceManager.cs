using UnityEngine;

/// <summary>
/// One cheat code of the main menu: the numbers the cheat buttons send are kept, and when the last ones
/// entered equal the code, the cheat objects are switched on.
/// </summary>
public class UIMainMenuCheatSequenceManager : MonoBehaviour {

	public int[] sequence;
	public GameObject[] objectsToActivate;

	private int[] entered;
	private int enteredCount;

	public void AddNumberToSequence(int number)
	{
		if(sequence == null || sequence.Length == 0)
			return;

		if(entered == null || entered.Length != sequence.Length)
		{
			entered = new int[sequence.Length];
			enteredCount = 0;
		}

		// Keeps only the last sequence.Length numbers, oldest first.
		if(enteredCount == entered.Length)
		{
			for(int i = 1; i < entered.Length; i++)
			{
				entered[i - 1] = entered[i];
			}
			enteredCount--;
		}
		entered[enteredCount] = number;
		enteredCount++;

		if(enteredCount < sequence.Length)
			return;

		for(int i = 0; i < sequence.Length; i++)
		{
			if(entered[i] != sequence[i])
				return;
		}

		enteredCount = 0;
		foreach(GameObject obj in objectsToActivate)
		{
			obj.SetActive(true);
		}
	}
}
