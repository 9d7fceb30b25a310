/*
 * A trigger that, when an object tagged Player enters, hands the scene's DalekCheckpointController
 * a new checkpoint: this object's position, a configured facing, a section name and a list of
 * objects.
 */
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
    [SerializeField]
    GameObject[] m_DeleteList;

    [SerializeField]
    private float m_FacingDirection = 1.0f;


    /// <summary>
    /// Walks up from this transform through each parent and returns the first name starting with
    /// "section", ignoring case; if no ancestor matches, it returns "Unknown".
    /// </summary>
    private string findCheckpointName()
    {
        Transform transform_iter = transform;
        while( transform_iter != null )
        {
            if( transform_iter.name.StartsWith( "section", System.StringComparison.InvariantCultureIgnoreCase ) )
            {
                return transform_iter.name;
            }

            transform_iter = transform_iter.parent;
        }

        return "Unknown";
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.gameObject.CompareTag("Player"))
        {
            DalekCheckpointController controller = GameObject.FindObjectOfType<DalekCheckpointController>();
            controller.SetCheckpointPosition( transform.position, m_FacingDirection, findCheckpointName(), m_DeleteList );
        }
    }
}
