using UnityEngine;

/// <summary>
/// A control's place in the keyboard and switch-access focus order (the accessibility mode); the TARDIS
/// challenge buttons get theirs when the pages are built.
/// </summary>
public class InputChild : MonoBehaviour {

	public int TabIndex;
}
