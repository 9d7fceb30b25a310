/*
 * Enables sectionObject while a collider tagged Player is inside this trigger, and disables it
 * when that collider leaves.
 */
using UnityEngine;

public class SectionDisabler : MonoBehaviour {

    public GameObject sectionObject;

    void OnTriggerEnter2D (Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            sectionObject.SetActive(true);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            sectionObject.SetActive(false);
        }
    }
}
