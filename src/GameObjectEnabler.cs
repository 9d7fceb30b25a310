/*
 * Shows the objects in m_ObjectList the first time the player enters this trigger, and hides the
 * objects in m_DisableList at the same moment. The list is hidden at Start.
 */
using UnityEngine;

public class GameObjectEnabler : MonoBehaviour
{
    [SerializeField] GameObject[] m_ObjectList;
    [SerializeField] GameObject[] m_DisableList;

    bool m_Enabled;

    void Start()
    {
        m_Enabled = false;
        foreach(var obj in m_ObjectList)
        {
            obj.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        // The m_Enabled flag makes this a one-time switch, so later entries do nothing.
        if ((m_Enabled == false) && _other.gameObject.CompareTag("Player"))
        {
            foreach (var obj in m_ObjectList)
            {
                obj.SetActive(true);
            }

            foreach (var obj in m_DisableList)
            {
                obj.SetActive(false);
            }

            m_Enabled = true;
        }
    }


}
