/*
 * A component that holds no data and reacts to no events.
 */
using UnityEngine;

namespace GAPI
{
	public class UserStorage : MonoBehaviour
	{
	}
}
