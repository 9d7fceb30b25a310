// Stand-in for NGUI: UIRoot, the top object of a UI. It marks the root for NGUITools.FindInParents; it does not
// rescale itself to the screen: the scene sets its transform's scale.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
