/*
 * An empty MonoBehaviour: it holds no fields and runs no code.
 */
using UnityEngine;

namespace GAPI
{
	public class Highscores : MonoBehaviour
	{
	}
}
