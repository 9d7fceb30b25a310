/*
 * A MonoBehaviour with no members, so adding it changes nothing.
 */
using UnityEngine;

namespace GAPI
{
	public class SendToAFriend : MonoBehaviour
	{
	}
}
