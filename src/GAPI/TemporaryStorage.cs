/*
 * An empty component: it declares no fields, methods or Unity messages.
 */
using UnityEngine;

namespace GAPI
{
	public class TemporaryStorage : MonoBehaviour
	{
	}
}
