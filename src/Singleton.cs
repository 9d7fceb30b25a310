/*
 * A generic MonoBehaviour base whose only member is a protected constructor.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected Singleton()
	{
	}
}
