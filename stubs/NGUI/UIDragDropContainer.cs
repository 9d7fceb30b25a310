// Stand-in for NGUI: UIDragDropContainer, marks an object (and everything under it) as a place where a dragged
// UIDragDropItem can be dropped. The dropped item is put under reparentTarget, or under the container itself
// when that is not set (see UIDragDropItem).
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
